/*
 * When the boss dies, it draws drop items from the object pool, adds its score to the game
 * manager, runs the base death handling and plays the candy blood effect. The pooled drops are
 * kept in a list, which releaseObject hands back to the pool.
 */
using UnityEngine;
using NorriLia;

public class EnemyBossDie : CharacterDie
{
	public GameObject[] ItemDropAfterDead;
	public int score = 1;
    BetterList<GameObject> items = new BetterList<GameObject>();


    public override void OnDead()
	{
		DropItem ();
		GameManager gm = MainUI.Instance.gameManager;
		if(gm){
			gm.Score += score;
		}
		base.OnDead();
        PlayCandyBloodExplode();
	}

    void DropItem()
    {
        if (ItemDropAfterDead.Length > 0)
        {
                // Makes one draw per slot, with replacement. Example: with 3 prefabs, 3 draws may
                // repeat one prefab and skip others, and a null slot drops nothing.
                for(int j=0;j<ItemDropAfterDead.Length; j++)
                {
                    int i = Random.Range(0, ItemDropAfterDead.Length);
                    if (ItemDropAfterDead[i] != null)
                    {
                        GameObject gameObj = ObjectPool.Instance.GetGameObject(ItemDropAfterDead[i], gameObject.transform.position + Vector3.up * 2, gameObject.transform.rotation, false);
                        items.Add(gameObj);
                    }
                }

        }
    }
    void releaseObject()
    {
        // Returns each pooled drop and empties the list, so a second call releases nothing.
        for (int i = 0; i < items.size;i++ )
        {
            GameObject go = items[i];
                ObjectPool.Instance.ReleaseGameObject(go, false);
        }
        items.Clear();
    }
}
