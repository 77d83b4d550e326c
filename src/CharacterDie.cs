/*
 * Drops candy pickups and a burst effect when a character dies, and saves the local player's
 * figure on death. RandomDropCandys reads this object's CharacterInventory Money and loops over
 * InitCandyModel. Each pass picks one prefab tier and a piece count, shrinks the remaining amount,
 * and spawns that many pieces from the ObjectPool.
 */
using UnityEngine;
using NorriLia;
using System.Collections.Generic;


public class CharacterDie : MonoBehaviour {

    public List<GameObject> candys;
    public GameObject candyExplodePrefab;
    private GameObject genGo;
    private int curCandys = 0;
    private int genCount = 0;
    public int MaxDropCount = 15;

    /// <summary>
    /// Saves through the PlayerSave on the local player's object, whichever character died; it does
    /// nothing without a player or a PlayerSave.
    /// </summary>
    public virtual void OnDead() {
        PlayerManager player = MainUI.Instance.playerManager;
        if (player && player.gameObject.GetComponent<PlayerSave>()) {
            player.gameObject.GetComponent<PlayerSave>().SaveFigure();
        }
    }

    void Start() {

    }

    protected void PlayCandyBloodExplode() {
        if(candyExplodePrefab != null) {
            GameObject go = GameObject.Instantiate(candyExplodePrefab);
            if(go != null) {
                go.transform.position = this.transform.position;
                // The effect appears at this character's position and is destroyed after two
                // seconds.
                Destroy(go, 2);
            }
        }
    }

    protected void RandomDropCandys() {
        if(candys == null || candys.Count <= 0) {
            return;
        }

        curCandys = GetPlayerCandyAmount();
        genCount = 0;
        genGo = null;
        if(curCandys <= 0) {
            return;
        }

        // Larger tiers go first. With MaxDropCount 15, 37 candy gives 7 of candys[1] (37/5),
        // leaving 2, then 2 of candys[0]. The break ends the loop when a pass yields no pieces.
        while(curCandys > 0) {
            InitCandyModel();
            if(genGo == null || genCount <= 0) {
                break;
            }
            for(int i = 0; i < genCount; ++i) {
                InitCandy(genGo);
            }
        }
    }

    //根据糖果数量来随机掉落糖果
    private void InitCandyModel() {
        // Tiers are worth 1, 5, 10 and 20. With MaxDropCount 15, amounts over 15 need candys[1],
        // and 160 or more reach candys[3].
        if(curCandys <= MaxDropCount) {
            genCount = curCandys;
            curCandys = 0;
            genGo = candys[0];
        } else if(curCandys / 5 <= MaxDropCount) {
            genCount = curCandys / 5;
            curCandys = curCandys % 5;
            genGo = candys[1];
        } else if(curCandys / 10 <= MaxDropCount) {
            genCount = curCandys / 10;
            curCandys = curCandys % 10;
            genGo = candys[2];
        } else {
            genCount = curCandys / 20;
            curCandys = curCandys % 20;
            genGo = candys[3];
        }
    }

    private int GetPlayerCandyAmount() {
        CharacterInventory inventory = this.GetComponent<CharacterInventory>();
        if(inventory == null) {
            return 0;
        }

        return inventory.Money;
    }

    private void InitCandy(GameObject prefab) {
        // All pieces of a pass spawn 4 units above the character with its rotation.
        Vector3 genPos = new Vector3(this.transform.position.x, this.transform.position.y + 4, this.transform.position.z);
        SingletonMonoBehavior<ObjectPool>.Instance.GetGameObject(prefab, genPos, this.transform.rotation, false);
    }

    #region For Editoor test
    [ContextMenu("TestDrop")]
    public void TestDrop() {
        RandomDropCandys();
    }

    #endregion
}
