/*
 * Gives a non-NPC character an item when its inventory collider stays inside this trigger. Start
 * caches MainUI's Center and primary-weapon objects and its PlayerManager. When the collider is
 * the player's character, the item is not given at once: BeginAnimation turns off the pickup's
 * physics, snaps its parent to Center and tweens it to the weapon slot. iTween then calls
 * AnimationEnd, which gives the item without equipping, plays the sound and destroys the pickup.
 * Any other inventory holder gets AddItem at once, with no sound.
 */
using UnityEngine;
using System.Collections;

public class AliveItemPickUp : MonoBehaviour
{
    public AudioClip SoundPickup;
	public int IndexItem;
    public bool CanPickByAI;
    public bool DestroyWhenPickup=true;
    public int Num=1;
    
    public Hashtable args;

    public Rigidbody rigi;
    public Collider parentCol;
    public Collider bodyCol;

    GameObject From;
    GameObject To;

    public GameObject r;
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
            // Kept in a field so AnimationEnd, which runs about a second later through iTween,
            // knows which inventory receives the item.
            ci = inventory;
            if (player != null)
            {
                // Instance IDs identify the player's own character; only that character goes
                // through the animated path.
                if (other.gameObject.GetInstanceID() == player.character.gameObject.GetInstanceID())
                {
                    this.BeginAnimation();
                    // Returning here skips the immediate AddItem, so the player gets the item only
                    // once, in AnimationEnd.
                    return;
                }
            }
            ci.AddItem(this.IndexItem,Num);
            if (DestroyWhenPickup)
            {
                // When the pickup has a parent, the parent is destroyed as well. That parent is
                // the object BeginAnimation moves.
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
        // A new table is built on each call. The tween eases over 1 s after a 0.1 s delay toward
        // To's position as it is at this moment, then calls AnimationEnd("end") on this object.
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
        // Needs a parent transform. The parent jumps to Center first, so the tween always starts
        // from the same place.
        this.gameObject.transform.parent.position = From.transform.position;
        // Stops gravity and the rigidbody from moving the parent while iTween drives it, and turns
        // both colliders off.
        rigi.isKinematic = true;
        rigi.useGravity = false;
        bodyCol.enabled = false;
        parentCol.enabled = false;

        r.SetActive(false);
        ui.SetActive(true);

        iTween.MoveTo(this.gameObject.transform.parent.gameObject, this.args);
    }

    public void AnimationEnd(string f)
    {
        // Unity's bool test is also false for an inventory whose object was destroyed during the
        // tween.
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
