using UnityEngine;

/// <summary>
/// Keeps one bot named AIName alive at this spot: RespawnTime after the last one is gone it
/// instantiates Prefab here and binds it, so its CharacterCast keeps m_exist up to date.
/// </summary>
public class AICreator : MonoBehaviour
{
    public GameObject Prefab;
    public string AIName = "AI";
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
        go.GetComponent<CharacterStatus>().Name = AIName;
        go.GetComponent<CharacterCast>().BindCreator(this, AIName);
        m_exist = true;
    }
}
