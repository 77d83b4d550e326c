/*
 * Handles a pooled pickup that hops its parent up to TopPosition and back down to BottomPosition
 * with a random sideways drift. While a qualifying character overlaps it, the pickup raises that
 * character's HPmax and HP, or its Damage, by energyValue. The pickup is released to the object
 * pool after 20 seconds of movement, or on pickup when DestroyWhenPickup is set. OnDisable resets
 * the timer and motion flags so a reused instance starts fresh, and OnEnable picks a new drift.
 */
using UnityEngine;
using System.Collections;
using System;

public class EnergyUpPickUp : MonoBehaviour {
    public EnergyType energyType = EnergyType.HPMax;
	public float Speed = 6;
	public float JumpRange = 2;
	public float TopPosition = 5;
	public float BottomPosition = 3.5f;

    public int energyValue = 5;
    public bool DestroyWhenPickup = true;
    private Vector3 OffsetSpeed = Vector3.zero;
    private bool isUp = true;
    
    public AudioClip SoundPickup = null;
    public bool CanPickByAI = false;

    public Hashtable args;
    public Rigidbody rigi;

    public Collider parentCol;
    public Collider bodyCol;
    
    GameObject From, To;
    public GameObject r = null, ui;
	PlayerManager player;
	float passTime = 0;
	CharacterInventory ci;
    bool isOver = false;
    void Start()
    {
		From = MainUI.Instance.Center;
		player = MainUI.Instance.playerManager;
        // Each horizontal drift component lies between -JumpRange and JumpRange. With JumpRange 2,
        // for example, x could be 1.3.
        OffsetSpeed = new Vector3(UnityEngine.Random.Range(-JumpRange, JumpRange), 0, UnityEngine.Random.Range(-JumpRange, JumpRange));
    }

	void OnEnable()
	{
		OffsetSpeed = new Vector3(UnityEngine.Random.Range(-JumpRange, JumpRange), 0, UnityEngine.Random.Range(-JumpRange, JumpRange));
	}

    /// <summary>
    /// All motion is applied to the parent transform, so the pickup expects to sit under a parent.
    /// </summary>
    void Update()
	{
		if(isOver)
		{
			return;
		}
        if (isUp)
        {
            if (transform.parent.position.y <= TopPosition)
            {
                // Rises at Speed units per second plus drift scaled the same way. With Speed 6 at
                // 60 fps, that is 0.1 units per frame.
                var position = transform.parent.position.y + Time.deltaTime * Speed;
                transform.parent.position = new Vector3(transform.parent.position.x, position, transform.parent.position.z) + OffsetSpeed * Time.deltaTime * Speed;
            }
            else
            {
                // The peak is reached once the parent passes TopPosition, and from then on the
                // pickup falls.
                isUp = false;
            }
        }
        else
        {
            if (transform.parent.position.y >= BottomPosition)
            {
                var position = transform.parent.position.y - Time.deltaTime * Speed;
                // The pickup snaps to BottomPosition on landing and sets isOver. After that,
                // Update returns at its first check, so the 20-second timer below advances only
                // while the pickup is still moving.
                if (position <= BottomPosition)
                {
                    position = BottomPosition;
                    isOver = true;
                }
                transform.parent.position = new Vector3(transform.parent.position.x, position, transform.parent.position.z) + OffsetSpeed * Time.deltaTime * Speed;
            }
        }
		passTime += Time.deltaTime;
		if (passTime >= 20) {
            
            // The parent is the pooled object when there is one, and otherwise this object is
            // released.
            if (gameObject.transform.parent)
            {
                NorriLia.ObjectPool.Instance.ReleaseGameObject(gameObject.transform.parent.gameObject, false);
            }
            else
            {
                NorriLia.ObjectPool.Instance.ReleaseGameObject(gameObject, false);
            }
		}
	}


    void OnTriggerStay(Collider other)
    {
        CharacterInventory tempCi = other.gameObject.GetComponent<CharacterInventory>();
        // The collector must have a CharacterInventory and must not be tagged NPC. AI characters
        // qualify only when CanPickByAI is set.
        if (tempCi && !other.gameObject.CompareTag("NPC") && (CanPickByAI || !tempCi.characterSystem.cast.IsAI))
        {
            ci = tempCi;
			{
				// Any energyType other than HPMax adds to Damage.
				switch (energyType)
				{
				case EnergyType.HPMax:
					ci.characterSystem.characterStatus.HPmax += energyValue;
                    ci.characterSystem.characterStatus.HP += energyValue;
					break;
				default:
					ci.characterSystem.characterStatus.Damage += energyValue;
					break;
				}
                // The sound plays only when the collector shares the tag of the player's
                // character.
                if (MainUI.Instance && MainUI.Instance.playerManager && ci.gameObject.CompareTag(MainUI.Instance.playerManager.character.gameObject.tag))
                {
                    AudioController.Play("EnergyUp", ci.transform.position, ci.transform);
                }

                // With DestroyWhenPickup off, OnTriggerStay applies the bonus again on every
                // physics step while the character overlaps the pickup.
                if (DestroyWhenPickup)
                {
                    if (gameObject.transform.parent)
                    {
                        NorriLia.ObjectPool.Instance.ReleaseGameObject(gameObject.transform.parent.gameObject, false);
                    }
                    else
                    {
                        NorriLia.ObjectPool.Instance.ReleaseGameObject(gameObject, false);
                    }

                }
			}

        }
    }

    /// <summary>
    /// Clears the timer, drift and motion flags so the next use from the pool starts a fresh hop.
    /// </summary>
    void OnDisable()
    {
        passTime = 0;
		OffsetSpeed = Vector3.zero;
        isOver = false;
        isUp = true;
    }
}
