using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the character carries: candy (Money), fury, the held weapon (an instance of an item of
/// GameManager.itemManager.Items) and the items picked up, plus the supply plane's cost and
/// cool-down. It drives the held weapon every frame.
/// </summary>
public class CharacterInventory : MonoBehaviour
{
    public int Money = 0;

    public float furyValue = 0f;
    public float PerFuryValue = 1f;
    public float MaxFuryValue = 100f;
    public float delayFurryTime = 3f;
    // A bot's fury waits delayFurryTime during the first AIBeforTime seconds of the match.
    public int AIBeforTime = 60;

    // The weapon (item index) a character starts with when none was chosen or kept from its last life.
    public int defaultWeaponIndex = 0;
    public List<ItemSlot> Items = new List<ItemSlot>();

    public int MinCandyDropLimit = 3;
    public GameObject candyMP;

    public int planeConsume = 20;
    public float plane_cd = 30f;
    [HideInInspector]
    public float lastCallPlanTime = float.NegativeInfinity;

    [HideInInspector]
    public GameObject currentWeapon;
    [HideInInspector]
    public ItemInventory weapon;
    [HideInInspector]
    public int currentWeaponStars = 0;
    [HideInInspector]
    public CharacterSystem characterSystem;

    // The weapon put away while a special avatar holds its own.
    private GameObject normalWeapon;
    private bool inSpecialAvatar = false;
    private GameManager gameManager;

    void Awake()
    {
        characterSystem = GetComponent<CharacterSystem>();
    }

    /// <summary>
    /// Takes back the fury and weapon saved at the last death under this object's name; the
    /// player's weapon is the one chosen on the death panel.
    /// </summary>
    void Start()
    {
        furyValue = PlayerPrefs.GetFloat(gameObject.name + WeaponPrefsKey.LastFuryValue, furyValue);
        int idx = FindItem(PlayerPrefs.GetString(gameObject.name + WeaponPrefsKey.LastWeaponName));
        if (IsPlayer && PlayerPrefs.GetInt("PlayerSelectWeaponId", -1) >= 0)
        {
            idx = PlayerPrefs.GetInt("PlayerSelectWeaponId");
        }
        AddItem(idx >= 0 ? idx : defaultWeaponIndex, 1);
    }

    /// <summary>
    /// The player's fury fires as soon as it is full; bots fire theirs from their AI.
    /// </summary>
    void Update()
    {
        if (weapon)
        {
            weapon.LogicUpdate();
        }
        if (IsPlayer && ableToFurry())
        {
            OnFury();
        }
    }

    private bool IsPlayer
    {
        get { return characterSystem.cast && !characterSystem.cast.IsAI; }
    }

    private ItemCollector[] AllItems
    {
        get
        {
            if (!gameManager)
                gameManager = FindObjectOfType<GameManager>();
            return gameManager && gameManager.itemManager ? gameManager.itemManager.Items : new ItemCollector[0];
        }
    }

    private int FindItem(string prefabName)
    {
        ItemCollector[] items = AllItems;
        for (int i = 0; i < items.Length; i++)
        {
            if (!string.IsNullOrEmpty(prefabName) && items[i].ItemPrefab && items[i].ItemPrefab.name == prefabName)
                return i;
        }
        return -1;
    }

    #region 物品
    public void AddItem(int id, int n)
    {
        AddItemWithoutEquip(id, n);
        Equip(id, null);
    }

    public void AddItemWithoutEquip(int id, int n)
    {
        ItemSlot slot = Items.Find(s => s.Index == id);
        if (slot == null)
        {
            slot = new ItemSlot();
            slot.Index = id;
            Items.Add(slot);
        }
        slot.Num += n;
        slot.timestamp = Time.time;
    }

    /// <summary>
    /// Puts the weapon item in hand, on the given anchor or else on the character's embed slot
    /// that the weapon names; items that are no weapons are not held.
    /// </summary>
    private void Equip(int id, Transform anchor)
    {
        ItemCollector[] items = AllItems;
        if (id < 0 || id >= items.Length || !items[id].ItemPrefab || !items[id].ItemPrefab.GetComponent<ItemInventory>())
            return;
        GameObject prefab = items[id].ItemPrefab;

        if (currentWeapon && currentWeapon != normalWeapon)
            Destroy(currentWeapon);

        if (anchor == null)
        {
            anchor = transform;
            ItemEmbedSlot[] slots = GetComponentsInChildren<ItemEmbedSlot>();
            int slotIdx = prefab.GetComponent<ItemInventory>().ItemEmbedSlotIndex;
            if (slotIdx >= 0 && slotIdx < slots.Length)
                anchor = slots[slotIdx].transform;
        }

        currentWeapon = Instantiate(prefab, anchor.position, anchor.rotation);
        currentWeapon.name = prefab.name;
        currentWeapon.transform.parent = anchor;
        ItemEmbedSlot embed = anchor.GetComponent<ItemEmbedSlot>();
        if (embed)
        {
            embed.Item = currentWeapon;
            embed.Active = true;
        }

        weapon = currentWeapon.GetComponent<ItemInventory>();
        weapon.index = id;
        weapon.Owner = gameObject;
        currentWeaponStars = 0;
        characterSystem.OnChangeWeapon(weapon);
    }

    public void WeaponAttack()
    {
        if (weapon)
        {
            weapon.WeaponAttack(gameObject);
        }
    }

    public void ResetScale(int max, int min, int cur)
    {
        if (weapon)
        {
            weapon.ResetScale(max, min, cur);
        }
    }
    #endregion

    #region 特殊形态
    /// <summary>
    /// The special avatar holds the first of its weapons on its first anchor; the character's own
    /// weapon is put away until SwapOutSpecialAvatar.
    /// </summary>
    public void SwapIntoSpecialAvatar(GameObject[] archors, List<int> weaponIdx)
    {
        if (!inSpecialAvatar)
        {
            inSpecialAvatar = true;
            normalWeapon = currentWeapon;
            if (normalWeapon)
                normalWeapon.SetActive(false);
        }
        else if (currentWeapon && currentWeapon != normalWeapon)
        {
            Destroy(currentWeapon);
        }
        currentWeapon = null;
        weapon = null;

        if (weaponIdx != null && weaponIdx.Count > 0)
        {
            Equip(weaponIdx[0], archors != null && archors.Length > 0 && archors[0] ? archors[0].transform : transform);
        }
    }

    /// <summary>
    /// Drops the special avatar's weapon and, with bRestore, takes the character's own back in hand.
    /// </summary>
    public void SwapOutSpecialAvatar(bool bRestore)
    {
        if (!inSpecialAvatar)
            return;
        inSpecialAvatar = false;

        if (currentWeapon && currentWeapon != normalWeapon)
            Destroy(currentWeapon);
        currentWeapon = null;
        weapon = null;

        if (normalWeapon)
        {
            if (bRestore)
            {
                currentWeapon = normalWeapon;
                currentWeapon.SetActive(true);
                weapon = currentWeapon.GetComponent<ItemInventory>();
            }
            else
            {
                Destroy(normalWeapon);
            }
        }
        normalWeapon = null;
    }

    /// <summary>
    /// At death the character's own weapon is back in hand, so it is the one saved.
    /// </summary>
    public void OnRestoreItems()
    {
        SwapOutSpecialAvatar(true);
    }
    #endregion

    #region 怒气
    public bool ableToFurry()
    {
        return weapon && !weapon.bFury && furyValue >= MaxFuryValue;
    }

    public bool AIInBeforTime()
    {
        return TimeCountdown.Instance && TimeCountdown.Instance.m_passTime < AIBeforTime;
    }

    /// <summary>
    /// Spends the full fury on the held weapon's fury attack; the player's HUD shows furyBG with
    /// the fury's seconds in furyCount.
    /// </summary>
    public void OnFury()
    {
        if (!ableToFurry())
            return;
        furyValue = 0;
        weapon.OnFury();

        if (IsPlayer && MainUI.Instance)
        {
            MainUI.Instance.furyBG.SetActive(true);
            MainUI.Instance.furyCount.text = weapon.furyArgs.duration.ToString();
        }
    }
    #endregion

    #region 飞机
    public int Cal_Consume()
    {
        return planeConsume;
    }

    /// <summary>
    /// A plane can be called with more Money than its cost, when no plane is carrying this
    /// character's candy and plane_cd seconds have passed since the last one did.
    /// </summary>
    public bool ableCallPlane()
    {
        CharacterStatus status = characterSystem.characterStatus;
        return Money > Cal_Consume() && !(status && status.isMovingCandy)
            && Time.time - lastCallPlanTime >= plane_cd;
    }
    #endregion
}
