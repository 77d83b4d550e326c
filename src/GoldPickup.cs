/*
 * Lets a character collect gold by walking into this pickup's trigger. Start caches the UI centre
 * and money display from MainUI. Any character with a CharacterInventory other than the player's
 * own is paid Gold at once, and the pickup's parent object is destroyed. For the player's
 * character, BeginAnimation hides the pickup, stops its physics and tweens the parent from the UI
 * centre toward the money display. iTween then calls AnimationEnd, which pays the inventory stored
 * in ci and destroys the parent.
 */
using UnityEngine;
using System.Collections;

public class GoldPickup : MonoBehaviour
{
    public int Gold;
    public AudioClip SoundPickup;
    public Hashtable args;
    public Rigidbody rigi;
    public Collider parentCol;
    public Collider bodyCol;
    GameObject From;
    GameObject To;
    public MeshRenderer r;


    public GameObject ui;

    PlayerManager player;
    CharacterInventory ci;

    void Start()
    {

        From = MainUI.Instance.Center;

        To = MainUI.Instance.m_money.gameObject;

        player = MainUI.Instance.playerManager; ;


    }

    void OnTriggerEnter(Collider other)
    {
        CharacterInventory hitInventory = other.gameObject.GetComponent<CharacterInventory>();
        player = MainUI.Instance.playerManager;
        if (hitInventory)
        {
            ci = hitInventory;
            // Only the player's own character, matched by instance ID against MainUI's player
            // manager, gets the fly-to-UI animation.
            if (player != null && other.gameObject.GetInstanceID() == player.character.gameObject.GetInstanceID())
            {
                BeginAnimation();

            }
            else
            {
                if (SoundPickup)
                {
                    AudioSource.PlayClipAtPoint(SoundPickup, transform.position);

                }
                hitInventory.Money += Gold;
                GameObject.Destroy(gameObject.transform.parent.gameObject);

            }
        }
    }
    void BeginAnimation()
    {
        args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutQuad);
        args.Add("time", 1f);
        args.Add("delay", 0.1f);
        args.Add("looktarget", Vector3.zero);
        args.Add("loopType", "none");
        // When the move finishes, iTween calls AnimationEnd on this object with the string "end".
        args.Add("oncomplete", "AnimationEnd");
        args.Add("oncompleteparams", "end");
        args.Add("oncompletetarget", this.gameObject);



        args.Add("position", To.gameObject.transform.position);


        // The parent is moved to the UI centre first, so the tween always starts there rather than
        // at the world drop point.
        gameObject.transform.parent.position = From.transform.position;

        // Physics and both colliders are switched off so the flying pickup neither falls nor fires
        // OnTriggerEnter again during the tween.
        rigi.isKinematic = true;
        rigi.useGravity = false;
        bodyCol.enabled = false;
        parentCol.enabled = false;
        r.enabled = false;
        ui.SetActive(true);
        iTween.MoveTo(gameObject.transform.parent.gameObject, args);

    }
    public void AnimationEnd(string f)
    {
        if (SoundPickup)
        {
            AudioSource.PlayClipAtPoint(SoundPickup, transform.position);

        }
        // ci is set only in OnTriggerEnter, so the gold goes to the inventory that triggered the
        // animation.
        if (ci)
            ci.Money += Gold;
        ci = null;

        GameObject.Destroy(gameObject.transform.parent.gameObject);
    }

}
