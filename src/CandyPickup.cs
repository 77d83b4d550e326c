/*
 * Moves a dropped candy's parent object in an arc and then lets a character collect it. The candy
 * rises at Speed with a random horizontal drift until its height passes TopPosition, then falls to
 * BottomPosition and is marked landed. After landing, a character whose trigger overlaps it adds
 * Value to its money and fury, and the candy returns to the object pool. OnDisable resets the
 * flight flags, and OnEnable picks a new drift, so a pooled candy starts a fresh arc each time it
 * is reused.
 */
using System;
using System.Linq;
using UnityEngine;
using NorriLia;
using System.Collections;

/// <summary>
/// A script that attacks to the Inventory class to pickup loot
/// </summary>
public class CandyPickup : MonoBehaviour
{
    public AudioClip SoundPickup;
    public bool CanPickByAI;
    public Hashtable args;

    public float Speed = 6;
    public float JumpRange = 2;
	public float TopPosition=5;
	public float BottomPosition=3.5f;
	private Vector3 OffsetSpeed=Vector3.zero;

	bool isUp=true;
	public int Value = 5;
	public bool DestroyWhenPickup = true;

    public Rigidbody rigi;
    public Collider parentCol;
    public Collider bodyCol;

    private GameObject From;
	private GameObject To;
	public GameObject r;
	public GameObject ui;
    private PlayerManager player;
	private float passTime=0;
	private CharacterInventory ci;
	private bool isOver=false;

	void OnEnable()
	{
		// Each horizontal component is picked between -JumpRange and JumpRange. It is scaled by
		// Speed every frame, so a drift of (2,0,-1) with Speed 6 moves the candy 12 units/s in x
		// and -6 in z while it flies.
		OffsetSpeed=new Vector3(UnityEngine.Random.Range(-JumpRange,JumpRange),0,UnityEngine.Random.Range(-JumpRange,JumpRange));
	}

	/// <summary>
	/// Moves the candy up and then down to the ground
	/// </summary>
	void Update()
    {
		if(isOver){
			return;
		}
		if(isUp){
			// Motion is applied to the parent transform, so the script expects to sit under a
			// parent. The rise keeps going while y is at or below TopPosition, so the last step
			// can overshoot the top by one frame's movement.
			if(transform.parent.position.y<=TopPosition){
				transform.parent.position=new Vector3(transform.parent.position.x,transform.parent.position.y+Time.deltaTime*Speed,transform.parent.position.z)+OffsetSpeed*Time.deltaTime*Speed;
			}else{
				isUp=false;
			}
		}
		else if(transform.parent.position.y>=BottomPosition){
			// Clamping stops the fall exactly at the ground. For example, y 3.6 with a step of 0.6
			// (deltaTime 0.1 × Speed 6) would give 3.0, which is raised to 3.5, and isOver is then
			// set.
			float temp=transform.parent.position.y-Time.deltaTime*Speed;              
			if(temp<=BottomPosition){
				temp=BottomPosition;
				isOver=true;
			}
			transform.parent.position=new Vector3(transform.parent.position.x,temp,transform.parent.position.z)+OffsetSpeed*Time.deltaTime*Speed;
		}
		passTime+=Time.deltaTime;
    }

    /// <summary>
    /// Releases the object when the object collides with a character
    /// </summary>
    /// <param name="other">The other object that collided with an object</param>
    void OnTriggerStay(Collider other)
    {
		// Nothing can be picked up while the candy is still in the air.
		if(!isOver){
			return;
		}
        CharacterInventory inventory = other.gameObject.GetComponent<CharacterInventory>();
        if (inventory != null && inventory.gameObject)
        {
            // Monsters and characters with HP at or below zero cannot collect candy.
            if (inventory.gameObject.CompareTag("Monster") || (inventory.characterSystem != null && inventory.characterSystem.characterStatus != null && inventory.characterSystem.characterStatus.HP <= 0))
            {
                return;
            }
        }
		if (inventory != null && !other.gameObject.CompareTag("NPC"))
		{
			ci = inventory;
			ci.Money +=Value;
			ci.characterSystem.characterStatus.PickUpCandy();
			if(ci!=null){
				// Fury grows by PerFuryValue per point of Value and is capped. For example,
				// furyValue 90, PerFuryValue 3, Value 5 and MaxFuryValue 100 gives min(105, 100) =
				// 100.
				ci.furyValue=Mathf.Min(ci.furyValue+ci.PerFuryValue*Value,ci.MaxFuryValue);
			}
			// The coin sound plays when the collector shares the local player character's tag.
			if (MainUI.Instance != null && MainUI.Instance.playerManager != null && ci.gameObject.CompareTag(MainUI.Instance.playerManager.character.gameObject.tag))
			{
				AudioController.Play("Coin",ci.transform.position,ci.transform);
			}
			if (DestroyWhenPickup)
			{
				// The parent is released when there is one, so the whole candy object goes back to
				// the pool instead of this child alone.
				if (gameObject.transform.parent)
				{
					ObjectPool.Instance.ReleaseGameObject(gameObject.transform.parent.gameObject, false);
				}
				else
				{
					ObjectPool.Instance.ReleaseGameObject(gameObject, false);
				}
			}
		}
    }

	void OnDisable()
	{
		// These resets let a pooled candy rise again from the start of its arc the next time it is
		// enabled.
		passTime=0;
		OffsetSpeed=Vector3.zero;
		isOver=false;
		isUp=true;
	}
}
