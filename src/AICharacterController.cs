/*
 * Drives a non-player character each frame. On the server or in single-player, it spends status
 * points and chases and attacks the nearest eligible character; without a target, it wanders
 * around a patrol anchor. It then sends the resulting PositionTarget to all peers as a
 * MoveToPosition RPC, or to NavCtrl for pathing. Characters with a CharacterSystemAvatar first
 * walk, after a random delay, to one of preDefinedPosList and re-anchor their patrol there before
 * normal behaviour starts. aiState and aiTime form a timer counted in frames: only state 0 lets an
 * attack fire (unless BrutalMode) and leads to a new patrol point.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CharacterSystem))]
public class AICharacterController : MonoBehaviour
{

    /// <summary>
    /// When non-empty, replaces the CharacterSystem's TargetTag in Start; the target scan in Update
    /// runs once per entry, so an empty tag list means no target is ever picked.
    /// </summary>
    public string[] TargetTag;

    // current obj is attacking, or item is empty
    public GameObject ObjectTarget;

    [HideInInspector]
    public Vector3 PositionTarget;

    /// <summary>
    /// Distance bands from this object: within DistanceAttack it attacks, up to DistanceMoveTo it
    /// keeps a target, and beyond that it drops it; both also decide which nearby characters can be
    /// picked.
    /// </summary>
    public float DistanceAttack=2;
    public float DistanceMoveTo = 5;
    public float TurnSpeed = 10;
    public float PatrolRange = 10;
    private CharacterSystem character;
    public bool BrutalMode = false;
    public bool RushMode = false;
    /// <summary>
    /// Centre of the random patrol square; grounded by a raycast in Start and moved by GoToCenter.
    /// </summary>
    Vector3 patrolAnchor;
    private int aiTime;
    /// <summary>
    /// 0 lets the AI attack and pick a fresh patrol point; any other value only suppresses those.
    /// </summary>
    private int aiState;
    public float nxtPlanTimeInterval = 0.2f;
    void Start()
    {

        GetComponent<NavCtrl>().canUpdateNav = true;

        character = gameObject.GetComponent<CharacterSystem>();
        if (TargetTag.Length > 0) character.TargetTag = TargetTag;

        patrolAnchor = transform.position;
        if (GetComponent<Collider>())
        {

            RaycastHit hit;
            // Casts down up to 100 units from the collider's centre so the anchor sits on the
            // ground; on a miss it stays at the transform position.
            if (Physics.Raycast(GetComponent<Collider>().bounds.center, -Vector3.up, out hit, 100))
            {
                patrolAnchor = hit.point;
            }
        }
        aiState = 0;

        if (this.GetComponent<CharacterSystemAvatar>() != null)
        {

            // The centre walk starts after a random delay in [0, randomTimeGotoCenter) seconds;
            // with an empty list, preDefinedPos keeps its inspector value.
            timeGotoCenter = Time.realtimeSinceStartup + UnityEngine.Random.Range(0, randomTimeGotoCenter);
            goToCenter = true;
            if (preDefinedPosList.Length > 0)
            {
                preDefinedPos = preDefinedPosList[UnityEngine.Random.Range(0, preDefinedPosList.Length)];
            }

            attackPro = UnityEngine.Random.Range(0,180);
            
        }
    }
    public bool AtSafeArea = false;

    /// <summary>
    /// Shared by GoToCenter and the single-player branch of Update, so one throttle governs both
    /// kinds of replanning; null means plan now.
    /// </summary>
    public float? nxtPlanTime;

    public bool goToCenter = false;
    public Vector3[] preDefinedPosList;
    public Vector3 preDefinedPos;
    /// <summary>
    /// Stays null for characters without an avatar, in which case GoToCenter does nothing.
    /// </summary>
    private float? timeGotoCenter;
    public float randomTimeGotoCenter;
    public float centerRandomRange;
    public float attackPro;
    void GoToCenter()
    {
        if (timeGotoCenter != null && Time.realtimeSinceStartup > timeGotoCenter.Value)
        {
            if (nxtPlanTime == null || nxtPlanTime < Time.realtimeSinceStartup)
            {
                nxtPlanTime = Time.realtimeSinceStartup + nxtPlanTimeInterval;
                Vector3 PosToGo;

                if (GetComponent<NavCtrl>().GetPosInNav(preDefinedPos, out PosToGo)) GetComponent<NavCtrl>().BeginNav(PosToGo);
            }

            // Within 5 units of the goal the walk ends: a new anchor is drawn up to
            // centerRandomRange away on X and Z (range 3 gives a 6 by 6 square), dropped to the
            // ground and made the current PositionTarget.
            if ((transform.position - preDefinedPos).magnitude < 5)
            {
                patrolAnchor = (preDefinedPos
                    + new Vector3(UnityEngine.Random.Range(-centerRandomRange, centerRandomRange),
                    0,
                    UnityEngine.Random.Range(-centerRandomRange, centerRandomRange)));

                RaycastHit hit;
                if (GetComponent<Collider>() && Physics.Raycast(patrolAnchor, -Vector3.up, out hit, 100))
                {
                    patrolAnchor = hit.point;
                }
                PositionTarget = patrolAnchor;
                goToCenter = false;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {

        if (TimeCountdown.Instance && TimeCountdown.Instance.isOver) return;
        if (character && character.IsDead) return;

        if (goToCenter)
        {
            GoToCenter();
        }
        // Checked again because GoToCenter may have just cleared the flag, which lets the normal
        // AI run in the same frame.
        if (goToCenter) return;


        // Neither server nor client means single-player; clients run none of the logic below.
        bool isSingleMode = !Network.isServer && !Network.isClient;
        if (Network.isServer || isSingleMode)
        {

            // One point per frame goes to STR or AGI at even odds (the integer Random.Range
            // excludes 2), so 3 points take 3 frames.
            if (character.characterStatus.StatusPoint > 0)
            {

                switch (UnityEngine.Random.Range(0, 2))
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

            // The distance to ObjectTarget while one is held, else to last frame's PositionTarget.
            float distance = Vector3.Distance(ObjectTarget != null ? ObjectTarget.transform.position : PositionTarget, gameObject.transform.position);



            if (ObjectTarget != null)
            {

                PositionTarget = ObjectTarget.transform.position;

                if (distance <= DistanceAttack)
                {

                    // A nonzero aiState pauses attacks; BrutalMode attacks whenever the target is
                    // in range.
                    if (aiState == 0 || BrutalMode)
                    {
                        character.Attack();
                    }
                }
                else if (distance <= DistanceMoveTo)
                {
                }
                else
                {

                    // Beyond DistanceMoveTo the target is dropped; in state 0 a patrol point
                    // within ±PatrolRange of the anchor is chosen for 10 to 199 frames.
                    ObjectTarget = null;

                    if (aiState == 0)
                    {

                        aiState = 1;

                        aiTime = UnityEngine.Random.Range(10, 200);

                        PositionTarget = patrolAnchor + new Vector3(UnityEngine.Random.Range(-PatrolRange, PatrolRange), 0, UnityEngine.Random.Range(-PatrolRange, PatrolRange));
                    }
                }

                // When the timer runs out, a state from 0 to 2 is drawn for 10 to 99 frames, so
                // attacks resume with odds of one in three.
                if (aiTime <= 0)
                {

                    aiState = UnityEngine.Random.Range(0, 3);
                    aiTime = UnityEngine.Random.Range(10, 100);
                }
                else
                {
                    aiTime--;
                }

            }
            else
            {


                float minDistance = float.MaxValue;

                // Picks the nearest character in the range-20 query, skipping itself; one beyond
                // both distances qualifies only in RushMode.
                for (int j = 0; j < character.TargetTag.Length; j++)
                {

                    GameObject[] nearby = CharacterArray.GetRangeCharactersGameObject(this.gameObject, 20, false);
                    for (int i = 0; i < nearby.Length; i++)
                    {

                        float distaceWithItem = Vector3.Distance(nearby[i].gameObject.transform.position, gameObject.transform.position);

                        if (nearby[i].gameObject.GetInstanceID() == gameObject.GetInstanceID()) continue;

                        if (distaceWithItem <= minDistance)
                        {

                            if (distaceWithItem <= DistanceMoveTo || distaceWithItem <= DistanceAttack || RushMode)
                            {

                                if (ObjectTarget != nearby[i].gameObject)
                                {

                                    minDistance = distaceWithItem;

                                    ObjectTarget = nearby[i].gameObject;

                                    // In a safe area each pick is undone at once, so the scan ends
                                    // with no target.
                                    if (AtSafeArea) ObjectTarget = null;
                                }
                            }
                        }
                    }
                }

                if (aiState == 0)
                {

                    aiState = 1;

                    aiTime = UnityEngine.Random.Range(10, 200);

                    PositionTarget = patrolAnchor + new Vector3(UnityEngine.Random.Range(-PatrolRange, PatrolRange), 0, UnityEngine.Random.Range(-PatrolRange, PatrolRange));

                }

                if (aiTime <= 0)
                {

                    // States 0 to 3 here, so after each stretch of 10 to 199 frames there is a
                    // one-in-four chance that the next frame picks a new patrol point.
                    aiState = UnityEngine.Random.Range(0, 4);
                    aiTime = UnityEngine.Random.Range(10, 200);
                }
                else
                {
                    aiTime--;
                }

            }



            if (character.characterStatus.fatSwitch.isFatting)
            {
                // While fatting, the destination is negated, which reflects it through the world
                // origin.
                PositionTarget = -PositionTarget;
            }




            // Networked play broadcasts the target and current speed; single-player paths locally,
            // replanning at most every nxtPlanTimeInterval seconds (every 0.2 s by default) and
            // only when the point projects onto the nav area.
            if (!isSingleMode)
                character.GetComponent<NetworkView>().RPC("MoveToPosition", RPCMode.All, PositionTarget, 1f, character.motor.controller.velocity.magnitude);
            else
            {


                if (nxtPlanTime == null || nxtPlanTime < Time.realtimeSinceStartup)
                {
                    nxtPlanTime = Time.realtimeSinceStartup + nxtPlanTimeInterval;
                    Vector3 PosToGo;
                    if (GetComponent<NavCtrl>().GetPosInNav(PositionTarget, out PosToGo)) GetComponent<NavCtrl>().BeginNav(PosToGo);
                }
            }



        }
    }
    /// <summary>
    /// Editor view: a black box on the held target, a green cube on PositionTarget and a white box
    /// on the patrol anchor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        if (ObjectTarget != null)
            Gizmos.DrawCube(ObjectTarget.transform.position, new Vector3(2, 1, 1));
        Gizmos.color = Color.green;
        Gizmos.DrawCube(PositionTarget, Vector3.one * 1);
        Gizmos.color = Color.white;
        Gizmos.DrawCube(patrolAnchor, new Vector3(1, 1, 2));
    }

}
