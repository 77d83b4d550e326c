using UnityEngine;

/// <summary>
/// The match: spawns the player's character at Start and again when a weapon is picked on the
/// death panel, keeps the score, and holds the item list, the level effects and the camera.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static LevelEffectConfig levelEffectConfig;
    public static OrbitGameObject orbit;

    public GameObject PlayerPrefab;
    public CharacterSpawner spawner;
    public ItemManager itemManager;
    public int Score;

    void Awake()
    {
        levelEffectConfig = FindObjectOfType<LevelEffectConfig>();
        orbit = FindObjectOfType<OrbitGameObject>();
        if (!itemManager)
            itemManager = FindObjectOfType<ItemManager>();
        if (!spawner)
            spawner = FindObjectOfType<CharacterSpawner>();
    }

    void Start()
    {
        foreach (UIButton button in MainUI.Instance.m_deadWeapons)
        {
            UIEventListener.Get(button.gameObject).onClick = OnDeadWeapon;
        }
        // A player kept from the last scene (AvatarBuild keeps the characters across loads) stays the player.
        SpawnPlayer(FindObjectOfType<PlayerManager>());
    }

    /// <summary>
    /// "endgame": the player's character is out, so its HUD is hidden (and the bleed overlay shown)
    /// until a weapon is picked on the death panel. HeroDie sends it for every character's death
    /// offline; a bot's leaves the HUD as it is.
    /// </summary>
    public void GameEvent(string eventName)
    {
        PlayerManager player = MainUI.Instance.playerManager;
        if (eventName == "endgame" && player && player.character.IsDead)
        {
            MainUI.Instance.Visible(false);
        }
    }

    /// <summary>
    /// Distinct random indices of the weapons in itemManager.Items that have level args (which
    /// InitDeadFace shows), one per gun slot of the death panel (fewer when there are fewer).
    /// </summary>
    public int[] GetRandomWeaponIndex()
    {
        var weapons = new System.Collections.Generic.List<int>();
        for (int i = 0; i < itemManager.Items.Length; i++)
        {
            if (itemManager.Items[i].ItemType == ItemType.Weapon && itemManager.Items[i].ItemPrefab.GetComponent<ItemInventory>().GetLevelArgs(1) != null)
                weapons.Add(i);
        }
        weapons.Shuffle();
        int count = Mathf.Min(weapons.Count, MainUI.Instance.m_gunItems.Count);
        return weapons.GetRange(0, count).ToArray();
    }

    // A weapon button of the death panel: the new character takes that weapon (CharacterInventory
    // reads PlayerSelectWeaponId) and the panel closes once it is spawned.
    void OnDeadWeapon(GameObject button)
    {
        MainUI ui = MainUI.Instance;
        int i = ui.m_deadWeapons.FindIndex(b => b.gameObject == button);
        PlayerPrefs.SetInt("PlayerSelectWeaponId", ui.m_gunItems[i].index);
        if (SpawnPlayer())
        {
            ui.m_deadFace.SetActive(false);
            ui.levelExp.SetActive(true);
            ui.Visible(true);
        }
    }

    GameObject SpawnPlayer(PlayerManager kept = null)
    {
        GameObject player = kept ? kept.gameObject : spawner.Spawn(PlayerPrefab);
        if (player == null)
            return null;
        MainUI ui = MainUI.Instance;
        ui.playerManager = player.GetComponent<PlayerManager>();
        ui.playerInstance = player.GetComponent<PlayerInstance>();
        PlayerCharacterController pcc = player.GetComponent<PlayerCharacterController>();
        ui.pcc = pcc ? pcc : FindObjectOfType<PlayerCharacterController>();
        if (orbit)
            orbit.Target = player;
        return player;
    }
}
