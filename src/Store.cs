/*
 * Closes the NPC item shop. It looks up one NPC when the scene starts, and CloseStore puts that
 * NPC back into its closed, non-shopping state.
 */
using UnityEngine;

public class Store : MonoBehaviour
{
    public bool _active = false;
    NPC  npc;
	bool isShow;
	// Use this for initialization
    void Start()
    {
        // FindObjectOfType returns a single NPC, or null if none exists; CloseStore guards against
        // null but RefreshItems does not.
        npc = GameObject.FindObjectOfType<NPC>();
    }

    public  void RefreshItems()
    {
		npc.drawItemShop ();
    }

    public void CloseStore()
    {
		if (npc == null)
			return;

		npc.npcState = (int)NPCState.Close;
		npc.itemRenderer.Show = false;
		npc.SetPrimaryActive(true);
		npc.playerManage=null;
		isShow = false;
		npc.itemRenderer.closeStore();
    }

}
