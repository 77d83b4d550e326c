/*
 * On start, deactivates the game object of every active EnemySpawner found in the scene.
 */
using UnityEngine;

public class DisableSpawner : MonoBehaviour {
	
	void ActiveEnemySpawner(bool eneble) {
		EnemySpawner[] enemySpawner = (EnemySpawner[])FindObjectsOfType(typeof(EnemySpawner));
		for(int i=0; i < enemySpawner.Length; i++) {
			enemySpawner[i].gameObject.SetActive(eneble);
		}
	}
	
	void Start(){
		ActiveEnemySpawner(false);
	}
}
