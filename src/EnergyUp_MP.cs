/*
 * A pickup that, while active, checks for characters within 1.9 units each frame. The first
 * non-monster character found gets an effect chosen by SpecialCharacter and full HP. The pickup
 * then goes back to the object pool, and the AutoEnergy counter drops by one.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnergyUp_MP : MonoBehaviour {

    public string SpecialCharacter = "lieren";
    bool m_active = true;

    void OnEnable()
    {
        m_active = true;
    }

    /// <summary>
    /// m_active stops repeat pickups after release back to the pool; OnEnable sets it again when
    /// the pool hands the pickup out anew.
    /// </summary>
    void Update()
    {
        if (m_active)
        {
            EnergyTest();
        }
    }

    public void EnergyTest()
    {
        System.Collections.Generic.List<CharacterCast> inRange = CharacterArray.GetRangeCharacters(this.gameObject, 1.9f);
        bool isCharacterTouched = false;

        for (int i = 0; i < inRange.Count; i++)
        {
            CharacterCast oc = inRange[i];
            GameObject avatarHolder = oc.m_object;

            CharacterSystem charActor = avatarHolder.gameObject.GetComponent<CharacterSystem>();

            // A monster found before any character ends the whole test for this frame, so
            // characters later in the list get nothing.
            if (avatarHolder.gameObject.CompareTag("Monster"))
            {
                // is monster
                return;
            }
            else
            {

                // The default value applies the energy effect and leaves any special avatar; any
                // other value is used as an avatar name to switch to.
                if (SpecialCharacter.Equals("lieren"))
                {
                    charActor.m_energy.OnEnergyUpEffect(true, false);
                    charActor.ExitSpecailAvatar();
                }
                else
                {
                    ZDebug.Log("SpecialAvatar:" + SpecialCharacter);
                    charActor.TryChangeAvatar(SpecialCharacter, false);

                }
                isCharacterTouched = true;
                charActor.characterStatus.HP = charActor.characterStatus.HPmax;//回血
                break;//有角色吃到只点击一下
            }

        }
        // Releasing, deactivating and decrementing happen together, only after a pickup.
        if (isCharacterTouched)
        {
            NorriLia.SingletonMonoBehavior<NorriLia.ObjectPool>.Instance.ReleaseGameObject(this.gameObject, false);
            m_active = false;
            AutoEnergy.m_Energy--;
        }


    }
}
