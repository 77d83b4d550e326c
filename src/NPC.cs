using UnityEngine;

/// <summary>
/// Shop keeper: the player walking into its trigger opens the store (primary HUD hidden, the items
/// of ItemShop drawn into MainUI's store list); Store.CloseStore shuts it again.
/// </summary>
public class NPC : MonoBehaviour
{
    /// <summary>
    /// The store panel of MainUI as this NPC shows it.
    /// </summary>
    [System.Serializable]
    public class ItemRenderer
    {
        public bool Show;

        public void closeStore()
        {
            SetPanel(false);
        }

        public void SetPanel(bool active)
        {
            MainUI ui = MainUI.Instance;
            if (ui.m_storeBg)
                ui.m_storeBg.SetActive(active);
            if (ui.m_storeSV)
                ui.m_storeSV.gameObject.SetActive(active);
        }
    }

    // indices in GameManager.itemManager.Items on sale here
    public int[] ItemShop = new int[0];
    [HideInInspector]
    public int npcState = (int)NPCState.Close;
    public ItemRenderer itemRenderer = new ItemRenderer();
    [HideInInspector]
    public PlayerManager playerManage;

    void OnTriggerEnter(Collider other)
    {
        PlayerManager player = other.GetComponent<PlayerManager>();
        if (player == null || npcState == (int)NPCState.Open)
            return;
        npcState = (int)NPCState.Open;
        playerManage = player;
        SetPrimaryActive(false);
        itemRenderer.Show = true;
        drawItemShop();
    }

    /// <summary>
    /// Fills the store rows with the name and price of each item on sale; rows beyond them hide.
    /// </summary>
    public void drawItemShop()
    {
        itemRenderer.SetPanel(itemRenderer.Show);
        ItemCollector[] items = FindObjectOfType<GameManager>().itemManager.Items;
        var rows = MainUI.Instance.m_storeItems;
        for (int i = 0; i < rows.Count; i++)
        {
            bool onSale = i < ItemShop.Length;
            rows[i].m_item.SetActive(onSale);
            if (!onSale)
                continue;
            rows[i].m_itemCollector = items[ItemShop[i]];
            rows[i].m_name.text = rows[i].m_itemCollector.Name;
            rows[i].m_price.text = rows[i].m_itemCollector.Price.ToString();
        }
    }

    /// <summary>
    /// Shows or hides MainUI's primary widgets (skill, weapon, info, fury) while the store is shut
    /// or open.
    /// </summary>
    public void SetPrimaryActive(bool active)
    {
        MainUI.isHideItemByNPC = !active;
        MainUI.Instance.Visible(active);
    }
}
