/*
 * Runs an NPC's targeting and patrol loop with path-finding handed to a NavMeshAgent. On the
 * server or in single-player, each frame spends a status point and turns toward PositionTarget. It
 * then chases or attacks the nearest eligible character, or wanders near its spawn point, and
 * gives the agent a new destination only when the target has moved far enough. Networked play
 * broadcasts PositionTarget by RPC, while single-player moves the CharacterSystem along the
 * agent's desired velocity.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(CharacterSystem))]
[RequireComponent(typeof(NavMeshAgent))]
public class AINavAgentCharacterController : MonoBehaviour
{
    /// <summary>
    /// Last point passed to the agent; starts at the zero vector.
    /// </summary>
    Vector3 lastDestination;
    public string[] TargetTag;
    NavMeshAgent agent;

    // current obj is attacking, or item is empty
    public GameObject ObjectTarget;

    [HideInInspector]
    public float DistanceAttack = 2;
    public float DistanceMoveTo = 5;
    public float TurnSpeed = 10;
    public float PatrolRange = 10;
    /// <summary>
    /// Minimum drift of PositionTarget, in units, before the agent is given a new path.
    /// </summary>
    public float targetChangeTolerance = 1f;
    [HideInInspector]
    public Vector3 PositionTarget;
    private CharacterSystem character;
    public bool BrutalMode = false;
    public bool RushMode = false;
    private Vector3 patrolAnchor;
    private int aiTime;
    private int aiState;
    void Start()
    {
        // Searches this object and its children for the agent.
        agent = GetComponentInChildren<NavMeshAgent>();
        character = gameObject.GetComponent<CharacterSystem>();
        if (TargetTag.Length > 0) character.TargetTag = TargetTag;
        // Patrol points are drawn around the spawn position, with no ground raycast.
        patrolAnchor = transform.position;
        aiState = 0;
    }

    // Update is called once per frame
    void Update()
    {
        bool isSingleMode = !Network.isServer && !Network.isClient;
        if (Network.isServer || isSingleMode)
        {

            if (character.characterStatus.StatusPoint > 0)
            {

                // One status point per frame goes to STR or AGI at even odds.
                switch (Random.Range(0, 2))
                {

                    case 0:
                        character.characterStatus.STR += 1;
                        break;

                    case 1:
                        character.characterStatus.AGI += 1;
                        break;
                }

                character.characterStatus.StatusPoint -= 1;
            }

            // Overwritten every frame from the weapon range, so the inspector value only matters
            // before the first Update.
            DistanceAttack = character.characterStatus.PrimaryWeaponDistance;

            // The distance to ObjectTarget while one is held, else to last frame's PositionTarget.
            float distance = Vector3.Distance(ObjectTarget != null ? ObjectTarget.transform.position : PositionTarget, gameObject.transform.position);

            // Zeroing x and z keeps roughly the yaw part, and Quaternion.Lerp normalizes its
            // result. The factor is TurnSpeed times frame time: 10 × 0.02 = 0.2 of the remaining
            // turn per frame, capped at 1.
            Quaternion q = Quaternion.LookRotation(PositionTarget - transform.position);
            q.x = 0;
            q.z = 0;
            float lerp = TurnSpeed * Time.deltaTime;
            transform.rotation = Quaternion.Lerp(transform.rotation, q, lerp);


            if (ObjectTarget != null)
            {

                PositionTarget = ObjectTarget.transform.position;


                // Here the timer runs before the range checks and draws states 0 to 3 for 10 to 99
                // frames.
                if (aiTime <= 0)
                {

                    aiState = Random.Range(0, 4);
                    aiTime = Random.Range(10, 100);
                }
                else
                {
                    aiTime--;
                }

                if (distance <= DistanceAttack)
                {

                    if (aiState == 0 || BrutalMode)
                    {

                        character.Attack();
                        // The integer range is 0 to 99, so only 81 to 99 pass: about a 19% chance
                        // per attack frame to also deploy a skill, if that component exists.
                        if (Random.Range(0, 100) > 80 && gameObject.GetComponent<CharacterSkillBase>() != null)
                        {
                            gameObject.GetComponent<CharacterSkillBase>().DeployWithAttacking();

                        }
                    }
                }
                else if (distance <= DistanceMoveTo)
                {

                    // Turns a second time this frame, roughly doubling the turn rate while closing
                    // in.
                    transform.rotation = Quaternion.Lerp(transform.rotation, q, lerp);

                }
                else
                {

                    ObjectTarget = null;

                    if (aiState == 0)
                    {

                        aiState = 1;

                        // After losing a target, the patrol stretch lasts 10 to 499 frames.
                        aiTime = Random.Range(10, 500);

                        PositionTarget = patrolAnchor + new Vector3(Random.Range(-PatrolRange, PatrolRange), 0, Random.Range(-PatrolRange, PatrolRange));

                    }

                }
            }
            else
            {


                float minDistance = float.MaxValue;

                // Keeps the nearest character in the range-20 query, skipping itself; those beyond
                // both distances count only in RushMode.
                for (int j = 0; j < character.TargetTag.Length; j++)
                {

                    GameObject[] nearby = CharacterArray.GetRangeCharactersGameObject(this.gameObject, 20, false);
                    for (int i = 0; i < nearby.Length; i++)
                    {
                        if (nearby[i].gameObject.GetInstanceID() == gameObject.GetInstanceID()) continue;

                        float distaceWithItem = Vector3.Distance(nearby[i].gameObject.transform.position, gameObject.transform.position);

                        if (distaceWithItem <= minDistance)
                        {

                            if (distaceWithItem <= DistanceMoveTo || distaceWithItem <= DistanceAttack || RushMode)
                            {

                                if (ObjectTarget != nearby[i].gameObject)
                                {

                                    minDistance = distaceWithItem;

                                    ObjectTarget = nearby[i].gameObject;
                                }
                            }
                        }
                    }

                }
                if (aiState == 0)
                {

                    aiState = 1;

                    aiTime = Random.Range(10, 200);

                    PositionTarget = patrolAnchor + new Vector3(Random.Range(-PatrolRange, PatrolRange), 0, Random.Range(-PatrolRange, PatrolRange));

                }

                if (aiTime <= 0)
                {

                    aiState = Random.Range(0, 4);
                    aiTime = Random.Range(10, 200);
                }
                else
                {
                    aiTime--;
                }

            }


            // Avoids replanning on small moves: with tolerance 1, a target shift of 0.5 keeps the
            // old path.
            if ((PositionTarget - lastDestination).magnitude > targetChangeTolerance)
            {
                lastDestination = PositionTarget;
                agent.SetDestination(PositionTarget);
            }
            if (!isSingleMode)
                character.GetComponent<NetworkView>().RPC("MoveToPosition", RPCMode.All, PositionTarget, 1f, character.motor.controller.velocity.magnitude);
            else
            {
                // Steps toward the agent's desired velocity, so the agent plans the path and the
                // character's motor does the moving.
                character.MoveToPosition(transform.position + agent.desiredVelocity, 1f, character.motor.controller.velocity.magnitude);
            }



        }

    }
}
