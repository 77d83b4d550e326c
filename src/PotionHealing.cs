/*
 * On Start, heals a CharacterStatus on the parent by HPheal, capped at HPmax, refreshes its
 * display and plays a sound. The object then destroys itself after 3 seconds.
 */
using UnityEngine;

public class PotionHealing : MonoBehaviour
{
    public int HPheal = 10;
    public AudioClip Sounds;

    void Start()
    {
        if (gameObject.transform.parent)
        {
            CharacterStatus character = gameObject.transform.parent.gameObject.GetComponent<CharacterStatus>();
            if (character)
            {
                // The cap keeps HP at HPmax; HP 95, HPmax 100 and HPheal 10 give 100, not 105.
                if (character.HP + HPheal >= character.HPmax)
                {
                    character.HP = character.HPmax;
                }
                else
                {
                    character.HP += HPheal;
                }
                //刷新头顶血条
                character.OnChangeStep();
            }
            // The sound plays whenever there is a parent, even one without a CharacterStatus.
            if (Sounds)
            {
                AudioSource.PlayClipAtPoint(Sounds, transform.position);
            }
        }
        Destroy(gameObject, 3);
    }
}
