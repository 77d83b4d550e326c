/*
 * A pickup, registered with the ComestibleManager while it exists, that adds one energy point to
 * the weapon of a character touching it. Without a current weapon it stays and does nothing; with
 * a max-level weapon it turns into Energy2Star money and is destroyed. For the player it tweens
 * from the screen centre to the next weapon star slot, and AnimationEnd, called on completion,
 * lights that star and applies any level-up; other characters get the level-up at once.
 * UpdateWeaponStars sets bLevelup, which both paths read afterwards.
 */
using System.Collections;
using UnityEngine;

public class PickupWeaponStar : MonoBehaviour
{
    private bool animating;
    private GameObject star;
    private ItemInventory weapon;
    private CharacterInventory inventory;
    private bool bLevelup;
    public int Energy2Star = 10;

    void Start()
    {
        SingletonBehaviour<ComestibleManager>.GetInst().AddObject(gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        // Blocks a second collection while the flight toward the star slot is still running.
        if (animating)
            return;

        CharacterSystem characterSystem = other.gameObject.GetComponent<CharacterSystem>();
        // Dead characters cannot collect the pickup.
        if (characterSystem && characterSystem.IsDead)
        {
            return;
        }

        inventory = other.gameObject.GetComponent<CharacterInventory>();
        if (!inventory) return;

        PlayerManager playerManager = MainUI.Instance.playerManager;
        bool isPlayer = playerManager && playerManager.Player.GetInstanceID() == other.gameObject.GetInstanceID();

        weapon = inventory.currentWeapon ? inventory.currentWeapon.GetComponent<ItemInventory>() : null;
        if (!weapon || weapon.IsMaxLevel())
        {
            if (weapon && weapon.IsMaxLevel())
            {
                if (isPlayer && !Const.Inst.showEnergy2Star)
                {
                    Const.Inst.showEnergy2Star = true;
                    playerManager.character.GetComponent<CharacterHUD>().SetBubbleInfo("武器满级了，升级道具转化为糖果");
                }

                other.gameObject.GetComponent<CharacterInventory>().Money += Energy2Star;
                Destroy(this.gameObject);
            }
            return;
        }

        if (isPlayer)
        {
            if (!Const.Inst.showWeaponStart)
            {
                playerManager.character.GetComponent<CharacterHUD>().SetBubbleInfo("玩家掉落的武器能量可以升级武器");
                Const.Inst.showWeaponStart = true;
            }

            if (animating)
                return;

            // Read before UpdateWeaponStars increments the count, so it indexes the slot being
            // filled; with 2 stars held, slot 2 lights as the third.
            int idx = inventory.currentWeaponStars;
            UpdateWeaponStars();

            animating = true;
            star = MainUI.Instance.m_weaponStars[idx].gameObject;

            Hashtable ht = new Hashtable();
            ht.Add("easeType", iTween.EaseType.easeOutQuad);
            ht.Add("time", 2f);
            ht.Add("delay", 0.1f);
            ht.Add("looktarget", Vector3.zero);
            ht.Add("loopType", "none");
            ht.Add("oncomplete", "AnimationEnd");
            ht.Add("oncompletetarget", gameObject);
            ht.Add("position", star.transform.position);
            // The pickup jumps to the Center object first, then tweens to the star over 2 seconds
            // after a 0.1 second delay.
            transform.position = MainUI.Instance.Center.transform.position;
			iTween.MoveTo(gameObject, ht);
            AudioController.Play("Coin");
        }
        else
        {
            UpdateWeaponStars();

            if (bLevelup)
                weapon.WeaponLevelUp();

            Destroy(this.gameObject);
        }

        // Spawns a level-up effect on the collecting character, removed after 3 seconds.
        if (bLevelup)
        {
            GameObject levelupEff = SingletonBehaviour<CommonParam>.GetInst().GenEff("武器升级角色特效", other.gameObject.transform, true);
            Destroy(levelupEff, 3);
        }
    }

    public void AnimationEnd()
    {
        star.SetActive(true);
        if (bLevelup)
        {
            if (weapon)
            {
                weapon.WeaponLevelUp();
            }

            if (!weapon.IsMaxLevel())
            {
                // Below max level every star slot is hidden after 0.1 seconds, since the count
                // restarted at zero; the coroutine then destroys the pickup.
                StartCoroutine(HideStars(0.1f));
            }
            else
            {
                Destroy(this.gameObject);
            }

            ParticleSystem lvup = MainUI.Instance.m_weaponLvUpPS;
            if (lvup)
            {
                lvup.gameObject.SetActive(true);
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    IEnumerator HideStars(float delay)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < MainUI.Instance.m_weaponStars.Count; i++)
        {
            MainUI.Instance.m_weaponStars[i].gameObject.SetActive(false);
        }

        Destroy(this.gameObject);
    }

    private void UpdateWeaponStars()
    {
        // Cap used when the current level has no level args.
        int maxEnergyPoint = 5;
        WeaponLevelArgs args = weapon.GetLevelArgs(weapon.Level);
        if (args != null)
            maxEnergyPoint = args.nextEnergyPoint;

        inventory.currentWeaponStars += 1;
        // Clamps the count to the cap; reaching it flags a level-up and resets the count, so with
        // cap 5 and 4 stored, 5 sets bLevelup and the count becomes 0.
        inventory.currentWeaponStars = Mathf.Min(inventory.currentWeaponStars, maxEnergyPoint);

        if (inventory.currentWeaponStars == maxEnergyPoint)
        {
            bLevelup = true;
            inventory.currentWeaponStars = 0;
        }
    }

    void OnDestroy()
    {
        // Unregisters from the ComestibleManager, matching the registration in Start.
        SingletonBehaviour<ComestibleManager>.GetInst().RemoveObject(gameObject);
    }
}
