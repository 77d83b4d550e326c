/*
 * Drives the main in-game HUD built with NGUI widgets. Awake publishes the static Instance first.
 * InzSV then looks up the bottom-right toolbox scroll view, wraps each grid child in an SVItem and
 * hides it, reads the two gun slots of the death panel, and shows or hides the rank panel. Awake
 * also finds scene managers and instantiates a hidden weapon hint. Visible toggles the four
 * primary panels together and sets the global bleed amounts. Each frame Update refreshes the five
 * leaderboard rows and the player's own rank line, and on its first frame it starts a timed
 * show-and-hide of the target tween.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainUI : MonoBehaviour
{
    public UILabel furyCount;
    public GameObject furyBG;
    public GameObject furrySFX;

    /// <summary>
    /// Widget references for one toolbox grid entry; InzSV fills only the GameObject, button, icon,
    /// new, name, count and progress bar fields, leaving the rest null.
    /// </summary>
    public class SVItem
    {
        public GameObject m_item;
        public UIButton m_itemButton;
        public UITexture m_icon;
        public UILabel m_new;
        public UILabel m_name;
        public UILabel m_count;
        public UISlider m_progressbar;
        public UISprite m_weaponForbidden;
        //
        public ItemCollector m_itemCollector;
        public ItemInventory m_itemInventory;
        public ItemSlot m_itemSlot;
        public CharacterInventory m_characterInventory;
    }

    public class StoreItem
    {
        public GameObject m_item;
        public UIButton m_buyButton;
        public UITexture m_icon;
        public UILabel m_name;
        public UILabel m_count;
        public UILabel m_skill;
        public UILabel m_price;
        public UIButton m_bgButton;
        //
        public ItemCollector m_itemCollector;
        public ItemInventory m_itemInventory;
        public ItemSlot m_itemSlot;
        public CharacterInventory m_characterInventory;
        public SkillData m_skillData;
        public bool m_isSkill;
        public int indexSkill;
    }

    public TweenPosition planeTween;
    public TweenPosition targetTween;
    public UISprite ExpValue;
    public GameObject ExitGame;

    public GameObject RankParticle;

    public Renderer RankParticleRenderer;

    public HUDText m_hud;

    public HUDText m_hudTitle;

    public UILabel m_money;

    public UITexture m_medal;

    public UILabel m_level;


    public GameObject m_primarySkill;
    public UIButton m_skillButton;
    public UISprite m_skillCD;
    public UITexture m_skillIcon;
    public GameObject m_primaryWeapon;
    public UnityEngine.BoxCollider m_primaryWeaponButton;
    public UIButton m_weaponButton;
    public UILabel m_weaponName;
    public UISprite m_weaponIconBg;
    public UISprite m_weaponIconFg;
    public UISlider m_weaponProgressBar;
    public UISprite m_weaponForbidden;
    public UILabel m_weaponLevel;
    public List<UISprite> m_weaponStars;
    public ParticleSystem m_weaponLvUpPS;
    public UISprite m_furyCD;
    public GameObject m_PrimaryFury;    
    public UIButton m_itemButton;
    public GameObject m_rank;
    //
    private float[] starStartX = new float[4];
    private List<UISprite>[] m_stars = new List<UISprite>[] {
            new List<UISprite>(3),
            new List<UISprite>(3),
            new List<UISprite>(3),
            new List<UISprite>(3)
        };

    /// <summary>
    /// One gun slot of the death panel; InzSV sets name, level and image but not index.
    /// </summary>
    public class GunItem
    {
        public int index;
        public UILabel name;
        public UILabel level;
        public UISprite image;
    }

    /// <summary>
    /// InzSV appends Gun1 then Gun2, so index 0 is the first slot.
    /// </summary>
    public List<GunItem> m_gunItems = new List<GunItem>(2);

    public static MainUI Instance;

    public GameObject m_primaryInfo;

    public BtnPlaneController btnPlane;
    public bool isShowRank = true;
    public UILabel rName1;
    public UILabel rCount1;
    public GameObject rBg1;


    public UILabel rName2;
    public UILabel rCount2;
    public GameObject rBg2;

    public UILabel rName3;
    public UILabel rCount3;
    public GameObject rBg3;

    public UILabel rName4;
    public UILabel rCount4;
    public GameObject rBg4;

    public UILabel rName5;
    public UILabel rCount5;
    public GameObject rBg5;

    public UILabel pName;
    public UILabel pCount;

    public GameObject Center;

    public PlayerManager playerManager;
    public PlayerInstance playerInstance;
    public PlayerCharacterController pcc;
    public GameManager gameManager;
    public SkillManager skillManage;
    public GameObject PlanePrefab;
    public GameObject candy_prefab;

    public UILabel m_respawnTimer;
    public GameObject m_deadFace;

    void Awake()
    {
        // Instance is set before InzSV, which reads Instance.m_rank; if several MainUI objects
        // wake, the last one assigned wins.
        Instance = this;
        InzSV();
        // GameObject.Find only sees active objects and yields null when none is named Center.
        Center = GameObject.Find("Center");

        gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
        skillManage = (SkillManager)FindObjectOfType(typeof(SkillManager));

        // m_weaponHintPrefab must be assigned in the inspector; the instance is created without a
        // parent and made inactive here.
        GameObject weaponHint = GameObject.Instantiate(m_weaponHintPrefab);
        m_weaponHint = weaponHint.GetComponent<WeaponHint>();
        weaponHint.SetActive(false);
    }

    public List<UIButton> m_deadWeapons;
    public List<GameObject> m_deadSelects;
    public GameObject levelExp;

    public GameObject m_weaponHintPrefab;
    [HideInInspector]
    public WeaponHint m_weaponHint;

    public GameObject m_svBg;
    public UIScrollView m_sv;
    public UIGrid m_grid;
    public List<SVItem> m_svItems = new List<SVItem>();
    public List<Transform> m_gridItems = new List<Transform>();

    public PlayerManager player;
    public GameObject m_storeBg;
    public UIScrollView m_storeSV;
    public UIGrid m_storeGrid;
    public List<StoreItem> m_storeItems = new List<StoreItem>();
    public List<Transform> m_storeGridItems = new List<Transform>();

    // Use this for initialization
    void InzSV()
    {
        // Relies on exact hierarchy names; any missing path makes Find return null, and the
        // following .gameObject or GetComponent call then throws.
        GameObject root = GameObject.Find("BottomRight");
        m_svBg = root.transform.Find("PrimaryToolbox/PT_Bg").gameObject;
        m_sv = (UIScrollView)root.transform.Find("PrimaryToolbox/PT_SV").gameObject.GetComponent(typeof(UIScrollView));
        m_grid = (UIGrid)m_sv.transform.Find("PT_Grid").gameObject.GetComponent(typeof(UIGrid));

        // Clearing first keeps these two lists from growing if InzSV runs again.
        m_gridItems.Clear();
        m_svItems.Clear();

        // Children are taken in sibling order, so m_svItems[i] wraps the i-th grid child.
        foreach (Transform child in m_grid.transform)
        {
            m_gridItems.Add(child);
        }

        for (int i = 0; i < m_gridItems.Count; i++)
        {
            SVItem si = new SVItem();
            si.m_item = m_gridItems[i].gameObject;
            si.m_itemButton = si.m_item.GetComponent<UIButton>();
            si.m_icon = (UITexture)si.m_item.transform.Find("PT_Item_Icon").GetComponent(typeof(UITexture));
            si.m_new = (UILabel)si.m_item.transform.Find("PT_Item_New").GetComponent(typeof(UILabel));
            si.m_name = (UILabel)si.m_item.transform.Find("PT_Item_Name").GetComponent(typeof(UILabel));
            si.m_count = (UILabel)si.m_item.transform.Find("PT_Item_Count").GetComponent(typeof(UILabel));
            si.m_progressbar = (UISlider)si.m_item.transform.Find("PT_Item_ProgressBar").GetComponent(typeof(UISlider));
            // Every item starts hidden, and so do the scroll view and its background.
            si.m_item.SetActive(false);
            m_svItems.Add(si);
        }
        m_sv.gameObject.SetActive(false);
        m_svBg.gameObject.SetActive(false);

        for (int i = 1; i <= 2; i++)
        {
            // The loop builds the paths BGFrame/Gun1 and BGFrame/Gun2 under m_deadFace, which must
            // be assigned in the inspector before Awake.
            Transform t = m_deadFace.transform.Find("BGFrame/Gun" + i);

            GunItem gi = new GunItem();
            gi.name = (UILabel)t.Find("name").GetComponent(typeof(UILabel));
            gi.level = (UILabel)t.Find("level").GetComponent(typeof(UILabel));
            gi.image = (UISprite)t.Find("imggun").GetComponent(typeof(UISprite));

            m_gunItems.Add(gi);
        }

        // true && isShowRank equals isShowRank, so the rank panel is shown only when that
        // inspector flag is set.
        Instance.m_rank.SetActive(true && isShowRank);
        

    }

    /// <summary>
    /// Shows or hides the skill, weapon, info and fury panels as one group. Each SetActive runs
    /// only when activeInHierarchy differs from the target, so a panel under an inactive parent
    /// still receives SetActive(true).
    /// </summary>
    public void Visible(bool isShow)
    {
        if (isShow)
        {
            if (!m_primarySkill.activeInHierarchy)
                m_primarySkill.SetActive(isShow);
            if (!m_primaryWeapon.activeInHierarchy)
                m_primaryWeapon.SetActive(isShow);
            if (!m_primaryInfo.activeInHierarchy)
                m_primaryInfo.SetActive(isShow);

            if (!m_PrimaryFury.activeInHierarchy)
                m_PrimaryFury.SetActive(isShow);


        }
        else
        {
            if (m_primarySkill.activeInHierarchy)
                m_primarySkill.SetActive(isShow);
            if (m_primaryWeapon.activeInHierarchy)
                m_primaryWeapon.SetActive(isShow);
            if (m_primaryInfo.activeInHierarchy)
                m_primaryInfo.SetActive(isShow);

            if (m_PrimaryFury.activeInHierarchy)
                m_PrimaryFury.SetActive(isShow);

        }

        // These are static fields, so the change affects every BleedBehavior: a shown HUD sets
        // both amounts to 0, and a hidden HUD sets 0.5 with a floor of 0.1.
        if (isShow)
        {
            BleedBehavior.BloodAmount = 0f;
            BleedBehavior.minBloodAmount = 0f;
        }
        else
        {
            BleedBehavior.BloodAmount = 0.5f;
            BleedBehavior.minBloodAmount = 0.1f;
        }
    }

    /// <summary>
    /// One-shot flag: Update starts ShowTarget on its first frame and then clears it.
    /// </summary>
    bool showTarget = true;
    /// <summary>
    /// Timeline from start: at 3 s the tween plays forward, and at 8 s it plays in reverse.
    /// </summary>
    System.Collections.IEnumerator ShowTarget()
    {
        yield return new WaitForSeconds(3f);

        targetTween.Play(true);

        yield return new WaitForSeconds(5f);

        targetTween.Play(false);
    }

    public static bool isHideItemByNPC = false;

    // Update is called once per frame
    void Update()
    {
        if (showTarget)
        {
            // Started by name, which lets StopCoroutine("ShowTarget") halt it; renaming the method
            // breaks this string.
            StartCoroutine("ShowTarget");
            showTarget = false;
        }
        //刷新排行信息
        List<CharacterRank> m_rankLst = CharacterArray.GetPrefixRankCast(5);
        CharacterCast m_player = CharacterArray.GetPlayer();
        // These arrays are rebuilt every frame, pairing each name label with the count label of
        // the same row.
        UILabel[] names = { rName1, rName2, rName3, rName4, rName5 };
        UILabel[] counts = { rCount1, rCount2, rCount3, rCount4, rCount5 };
        // Asks for up to five entries and blanks rows beyond the returned count; for example, with
        // 3 entries rows 4 and 5 show empty text.
        for (int i = 0; i < names.Length; i++)
        {
            names[i].text = i < m_rankLst.Count ? m_rankLst[i].m_name : string.Empty;
            counts[i].text = i < m_rankLst.Count ? m_rankLst[i].Score.ToString() : string.Empty;
        }
        // When there is no player or no rank entry, pName and pCount keep whatever text they had.
        CharacterRank me = m_player != null ? CharacterArray._GetRankInfo(m_player.m_name) : null;
        if (me != null)
        {
            // rank is shown one-based: a rank of 0 displays as "1. " followed by the name.
            pName.text = (me.rank + 1) + ". " + me.m_name;
            pCount.text = me.Score.ToString();
        }
    }
}
