/*
 * Gives a weapon item to a non-NPC character whose inventory collider stays inside this trigger.
 * Start caches MainUI's Center, its primary-weapon object and its PlayerManager. For the player's
 * own character, BeginAnimation freezes the rigidbody, turns off the body collider and mesh
 * renderer, shows the ui object and tweens the parent from Center to the weapon slot. iTween then
 * calls AnimationEnd, which adds the item without equipping, plays the pickup sound and destroys
 * the object. Any other inventory holder gets AddItem at once, along with the sound.
 */
using UnityEngine;
using System.Collections;

public class AliveWeaponPickUp : MonoBehaviour
{
    public AudioClip SoundPickup;
	public int IndexItem;
    public bool CanPickByAI;
    public bool DestroyWhenPickup = true;
    public int Num = 1;

    public Hashtable args;

    public Rigidbody rigi;
    public Collider bodyCol;

    GameObject From;
    GameObject To;

    public MeshRenderer r;
    public GameObject ui;
    PlayerManager player;

    #region class function
    void Start()
    {
        From = MainUI.Instance.Center;
        To = MainUI.Instance.m_primaryWeapon;
        player = MainUI.Instance.playerManager;
    }

    CharacterInventory ci;

    void OnTriggerStay(Collider other)
    {
        CharacterInventory inventory = other.gameObject.GetComponent<CharacterInventory>();

        if (inventory && !other.gameObject.CompareTag("NPC"))
        {
            // Stored for AnimationEnd, which runs after the tween and must still know the
            // receiving inventory.
            ci = inventory;
            if (player != null)
            {
                if (other.gameObject.GetInstanceID() == player.character.gameObject.GetInstanceID())
                {
                    this.BeginAnimation();
                    // Skips the immediate grant, so the player gets the weapon once, in
                    // AnimationEnd.
                    return;
                }
            }
            ci.AddItem(this.IndexItem,Num);
            // Only this immediate path plays the sound here. The animated path plays it in
            // AnimationEnd.
            if (SoundPickup)
            {
                AudioSource.PlayClipAtPoint(SoundPickup,
                Camera.main.gameObject.transform.position);
            }
            if (DestroyWhenPickup)
            {
                // If there is a parent, it is what gets destroyed, together with this child.
                if (this.gameObject.transform.parent)
                {
                    GameObject.Destroy(this.gameObject.transform.parent.gameObject);
                }
                else
                {
                    GameObject.Destroy(this.gameObject);
                }
            }
        }
    }

    #endregion

    #region customer function

    void BeginAnimation()
    {
        // The tween runs 1 s with a 0.1 s delay and eases out to To's current position. On
        // completion it calls AnimationEnd on this gameObject with the argument "end".
        this.args = new Hashtable();
        this.args.Add("easeType", iTween.EaseType.easeOutQuad);
        this.args.Add("time", 1f);
        this.args.Add("delay", 0.1f);
        this.args.Add("looktarget", Vector3.zero);
        this.args.Add("loopType", "none");
        this.args.Add("oncomplete", "AnimationEnd");
        this.args.Add("oncompleteparams", "end");
        this.args.Add("oncompletetarget", this.gameObject);
        this.args.Add("position", To.gameObject.transform.position);
        // Requires a parent. The parent is placed at Center before iTween starts moving it.
        this.gameObject.transform.parent.position = From.transform.position;
        rigi.isKinematic = true;
        rigi.useGravity = false;
        bodyCol.enabled = false;
        // Only the renderer component is turned off, not its object, so the mesh stays hidden
        // while the ui object is shown.
        r.enabled=false;
        ui.SetActive(true);
        iTween.MoveTo(this.gameObject.transform.parent.gameObject, this.args);
    }

    public void AnimationEnd(string f)
    {
        // Null here, or destroyed during the tween, means nobody receives the weapon. The object
        // is still destroyed.
        if (ci)
        {
            ci.AddItemWithoutEquip(this.IndexItem, Num);
        }
        ci = null;
        if (SoundPickup)
        {
            AudioSource.PlayClipAtPoint(SoundPickup,
            Camera.main.gameObject.transform.position);
        }

        if (DestroyWhenPickup)
        {
            if (this.gameObject.transform.parent)
            {
                GameObject.Destroy(this.gameObject.transform.parent.gameObject);
            }
            else
            {
                GameObject.Destroy(this.gameObject);
            }
        }
    }

    #endregion

}
