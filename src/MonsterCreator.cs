using UnityEngine;

/// <summary>
/// Keeps one monster alive at this spot: RespawnTime after the last one is gone it instantiates
/// Prefab here and binds it, so its MonsterCast keeps m_exist up to date.
/// </summary>
public class MonsterCreator : MonoBehaviour
{
    public GameObject Prefab;
    public float RespawnTime = 5f;
    [HideInInspector]
    public bool m_exist;
    private float m_passTime;

    void Update()
    {
        if (m_exist || Prefab == null)
            return;
        m_passTime += Time.deltaTime;
        if (m_passTime < RespawnTime)
            return;
        m_passTime = 0;
        GameObject go = Instantiate(Prefab, transform.position, transform.rotation);
        go.GetComponent<MonsterCast>().BindCreator(this);
        // Set now rather than at the monster's Start, so no second one spawns in between.
        m_exist = true;
    }
}
