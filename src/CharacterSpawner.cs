/*
 * Instantiates the chosen character prefab, attaches a PlayerManager when missing, may restore
 * saved data, then places the player at a random respawn point or at the ghost's position if one
 * exists. Nothing spawns while any PlayerManager is already in the scene; null is returned then.
 */
using UnityEngine;

public class CharacterSpawner : MonoBehaviour {
	
	public GameObject Spawn(GameObject CharacterSlected) {
		if( CharacterSlected!= null && FindObjectsOfType(typeof(PlayerManager)).Length <= 0 ) {
			string reset = PlayerPrefs.GetString("ResetEveryRound");
			string saveTemp = PlayerPrefs.GetString(PlayerSave.SaveKey);
			GameObject player = null;
			player = Instantiate(CharacterSlected, transform.position, Quaternion.identity);

            CharacterRank rank = CharacterArray.GetRankInfo(GlobalInfoManager.defaultAvatarName);
            if (rank != null)
            {
                player.GetComponent<CharacterCast>().m_killCount = rank.m_killCount;
            }

            if (player != null) {

                if (!player.GetComponent<PlayerManager>()) {
                    CharacterArray.playermanager = player.AddComponent<PlayerManager>();
                }
                // Load is skipped only when the reset flag reads exactly "True" and the saved
                // string is empty; any other combination restores the save.
                if(reset != "True" ||  saveTemp != string.Empty) {
					if(player.GetComponent<PlayerSave>()) {
                        player.GetComponent<PlayerSave>().Load();
					}
				}

                if (player.GetComponent<CharacterStatus>())
                    player.GetComponent<CharacterStatus>().UpdateCharacterStatus(RPCMode.AllBuffered);
				
			}

			// The respawn point replaces the spawner position used at instantiation.
			Resurgent respawnPoint = ResurgentManager.GetRandomResurgent();
			player.transform.position = respawnPoint.m_position;
			player.transform.localRotation = respawnPoint.transform.localRotation;

			// A leftover ghost wins: the player takes its position, the ghost goes back to the
			// pool, and the orbit camera loses its target and image effect.
			if(MainUI.Instance.pcc && MainUI.Instance.pcc.Ghost) {
				player.transform.position = MainUI.Instance.pcc.Ghost.transform.position;
                NorriLia.ObjectPool.Instance.ReleaseGameObject(MainUI.Instance.pcc.Ghost.gameObject);
			    MainUI.Instance.pcc.Ghost = null;
			    MainUI.Instance.pcc.orbit.Target = null;
				MainUI.Instance.pcc.orbit.imageEffect.enabled = false;
			}

			return player;
		}

		return null;
	}
}
