/*
 * Spawns a bot every DeltaTime seconds while CharacterArray.count() is below MaxLimit. Each bot
 * comes from mps[0] and is placed at a random ResurgentManager point. Each bot gets a random name,
 * also copied into its CharacterCast, and a random NavMesh avoidance priority, which AIBlackBoard
 * keeps as its original value. Its HP is then reset. When the round is over, the timer and level
 * fields reset and nothing spawns.
 */
using UnityEngine;
using System.Collections.Generic;
public class AutoMP : MonoBehaviour
{
    public List<GameObject> mps = new List<GameObject>();

    public float DeltaTime = 10f;
    public float m_passTime = 0;

    public int MaxLimit = 20;

    int m_passCount;
    public int m_increaseCount = 5;
    public int m_increaseLevel = 2;
    public int m_MaxLevel = 33;
    int m_levelIncrease = 1;
    bool spawnAI = false;

    bool debugMode = true;
    void Update()
    {
        if (TimeCountdown.Instance.isOver)
        {
            m_increaseLevel = 1;
            m_levelIncrease = 1;
            m_passTime = 0;
            return;
        }

        // The cap is the count CharacterArray reports, not a counter kept here.
        if (MaxLimit > CharacterArray.count())
        {
            m_passTime += Time.deltaTime;
            if (m_passTime > DeltaTime)
            {
                m_passTime = 0;
                // Always 0, so only the first prefab in mps is spawned.
                int prefabIndex = 0;

                if (TimeCountdown.Instance.m_passTime >= 200)
                {
                    m_levelIncrease = 2;                    
                }
                
                GameObject bot = GameObject.Instantiate(mps[prefabIndex]);
                

                bot.transform.position = ResurgentManager.GetRandomResurgent().m_position;

                CharacterStatus status = bot.GetComponent<CharacterStatus>();
                
                //prefab NPC have a random name
                status.Name = "Alex" + Random.Range(1,99);

                //re-randomize navmesh priority in action function... so each new node will not always be at high priority order
                bot.GetComponent<UnityEngine.AI.NavMeshAgent>().avoidancePriority = Random.Range(20, 80);
                // Must run after the random priority is set, so AIBlackBoard records that value.
                bot.GetComponent<AIBlackBoard>().oriAvoPriority = bot.GetComponent<UnityEngine.AI.NavMeshAgent>().avoidancePriority;

                CharacterCast cast = bot.GetComponent<CharacterCast>();
                cast.m_name = status.Name;
                
                m_passCount++;
                status.ResetHP();
            }
        }
    }
}
