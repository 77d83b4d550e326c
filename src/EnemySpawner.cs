using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns a random prefab of Enemies within Radius every SpawnTime while fewer than MaxEnemy of
/// its spawns live; switching its object off stops it.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
    public GameObject[] Enemies;
    public float SpawnTime = 5f;
    public int MaxEnemy = 3;
    public float Radius = 3f;
    private List<GameObject> spawned = new List<GameObject>();
    private float m_passTime;

    void Update()
    {
        spawned.RemoveAll(g => g == null);
        if (Enemies.Length == 0 || spawned.Count >= MaxEnemy)
            return;
        m_passTime += Time.deltaTime;
        if (m_passTime < SpawnTime)
            return;
        m_passTime = 0;
        Vector3 pos = transform.position + new Vector3(Random.Range(-Radius, Radius), 0, Random.Range(-Radius, Radius));
        spawned.Add(Instantiate(Enemies[Random.Range(0, Enemies.Length)], pos, Quaternion.identity));
    }
}
