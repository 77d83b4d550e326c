/*
 * Holds the AI transition rules for a Unity character state machine. A static constructor loads
 * the transition and trigger tables from Resources, binds each row's condition name to a static
 * method here, and sorts the rows by priority. Each condition method looks at the owner's
 * components and the nearby world, then returns a pooled TransitionOutContext. Its flag says
 * whether to switch states, and its data dictionary carries the chosen target or position.
 * TryGetNextType walks the sorted rows for one state and event, creates the first state whose
 * condition passes, and hands the context data to it. The Global_ variants also set toTag, so
 * their caller can choose the next state without a table row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewAIDesc
{
    /// <summary>
    /// The name of each member, taken through ToString, is the key GetTTrigger looks up in the
    /// TransitionTrigger table, so renaming a member breaks that lookup.
    /// </summary>
    public enum ActionType
    {
        Attack,
        HitBubble,
        Flee,
        GetGold,
        GetMorph,
    }
    /// <summary>
    /// TDC_ keys name entries in the data dictionaries that conditions fill and new states receive.
    /// The condition methods store a GameObject under TARGET and a Vector3 under POSITION.
    /// </summary>
    [Contractor(typeof(Vector3), "")]
    public static string TDC_POSITION = "POSITION";

    [Contractor(typeof(GameObject), "")]
    public static string TDC_TARGET = "TARGET";

    [Contractor(typeof(List<Vector3>), "")]
    public static string TDC_WP = "WP";
    [Contractor(typeof(int), "")]
    public static string TDC_ROUND = "ROUND";

    [Contractor(typeof(bool), "")]
    public static string TDC_DELTA_WP = "DELTA_WP";

    /// <summary>
    /// Carries the CandyBox found by IntoTreePick, next to its centre under TDC_POSITION.
    /// </summary>
    public static string TDC_CANDYBOX = "TDC_CANDYBOX";

    /// <summary>
    /// TAG_SM_ and TAG_AI_ values are state tags: they match fromTag and toTag in the transition
    /// table and are the keys of tag2Type.
    /// </summary>
    public static string TAG_SM_ENTRY = "TAG_SM_ENTRY";

    public static string TAG_SM_MOVE_ATTACK = "TAG_SM_MOVE_ATTACK";

    public static string TAG_SM_MOVE_HITBUBBLE = "TAG_SM_MOVE_HITBUBBLE";


    public static string TAG_SM_MOVE_PATROL = "TAG_SM_MOVE_PATROL";


    public static string TAG_SM_MOVE_MOVETO = "TAG_SM_MOVE_MOVETO";


    public static string TAG_SM_MOVE_GETCOIN = "TAG_SM_MOVE_GETCOIN";

    public static string TAG_SM_MOVE_MORPH = "TAG_SM_MOVE_MORPH";

    public static string TAG_SM_MOVE_FLEE = "TAG_SM_MOVE_FLEE";



    /// <summary>
    /// Attachment tag looked up in saList by GetEvadeAttachMent.
    /// </summary>
    public static string TAG_AM_EVADE = "TAG_AM_EVADE";

    public static string TAG_AI_CALLPLANE = "TAG_AI_CALLPLANE";
    public static string TAG_AI_TREE_PICK = "TAG_AI_TREE_PICK";


    public static string TAG_AI_ATTACK_PLAYER = "TAG_AI_ATTACK_PLAYER";

    /// <summary>
    /// Maps a state tag to the NewAIState subclass created for it. FillTag2Type fills it once from
    /// the static constructor, and a tag missing here makes GenNextType and TryGetNextType throw
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, Type> tag2Type = new Dictionary<string, Type>();

    /// <summary>
    /// The five move states listed here, and only they, get an evade attachment from
    /// GetEvadeAttachMent. PATROL, MORPH and HITBUBBLE states not listed get none.
    /// </summary>
    public static List<StateAttachmentDesc> saList = new List<StateAttachmentDesc>()
    {
        new StateAttachmentDesc() { stateName= TAG_SM_MOVE_MOVETO, attachmentNames = new List<string>(){ TAG_AM_EVADE } },
         new StateAttachmentDesc()
        {
            stateName=TAG_SM_MOVE_PATROL,
            attachmentNames = new List<string>(){ TAG_AM_EVADE }
        },
          new StateAttachmentDesc(){
            stateName=TAG_SM_MOVE_ATTACK,
            attachmentNames = new List<string>(){ TAG_AM_EVADE }
        },
           new StateAttachmentDesc(){
            stateName=TAG_SM_MOVE_FLEE,
            attachmentNames = new List<string>(){ TAG_AM_EVADE }
        },
            new StateAttachmentDesc(){
            stateName=TAG_SM_MOVE_GETCOIN,
            attachmentNames = new List<string>(){ TAG_AM_EVADE }
        }
    };

    /// <summary>
    /// Filled once by the static constructor and sorted by ascending priority. TryGetNextType
    /// relies on that order.
    /// </summary>
    public static List<TransitionDesc> tranditionDesc = new List<TransitionDesc>(20);

    /// <summary>
    /// Runs before any static member of the class is first used. If a Resources asset is missing,
    /// Load returns null, the .text access throws, and the type fails to initialize.
    /// </summary>
    static NewAIDesc()
    {
        // Runs first, so tag2Type is complete before any transition can be tried.
        FillTag2Type();

        TextAsset tAsset = Resources.Load("Excel/Client/TransitionConfig") as TextAsset;
        AttributeManager.Instance.AddTemplate<TransitionConfig>(tAsset.text);

        var tConfig = AttributeManager.Instance.GetTemplate<TransitionConfig>();

        foreach (var kv in tConfig.map)
        {
            tranditionDesc.Add(
                new TransitionDesc()
                {
                    fromTag = kv.Value.FromTag,
                    toTag = kv.Value.ToTag,
                    priority = kv.Value.Priority,
                    eventTrigger = kv.Value.EventTrigger,
                    condition = Delegate.CreateDelegate(typeof(Func<TransitionInData, TransitionOutContext>), typeof(NewAIDesc), kv.Value.Condition) as Func<TransitionInData, TransitionOutContext>
                });

        }

        // Ascending sort: a row with priority 1 is tried before one with priority 5. List.Sort is
        // not stable, so rows with equal priority keep no guaranteed order.
        tranditionDesc.Sort((TransitionDesc x, TransitionDesc y) =>
        {
            if (x.priority < y.priority)
            {
                return -1;
            }
            else if (x.priority > y.priority)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        });

        for (int i = 0; i < tranditionDesc.Count; i++)
        {
            UnityEngine.Debug.Log(i + " : " + tranditionDesc[i].toTag);
        }


        // The trigger table is loaded last. Distances and HP thresholds read through GetTTrigger
        // come from it.
        tAsset = Resources.Load("Excel/Client/TransitionTrigger") as TextAsset;
        AttributeManager.Instance.AddTemplate<TransitionTrigger>(tAsset.text);
    }

    /// <summary>
    /// Looks up the trigger row keyed by the action's enum name, for example "Flee" for
    /// ActionType.Flee.
    /// </summary>
    public static TransitionTrigger GetTTrigger(ActionType aType)
    {
        var key = aType.ToString();
        return AttributeManager.Instance.GetValue<TransitionTrigger>(key);
    }

    /// <summary>
    /// Returns the nearest character within the trigger's Distance that passes fCheck and whose
    /// position is on the nav mesh, or null. fAllTarget picks between all characters and players
    /// only in range. Because of short-circuiting, fCheck and canArrive run only for a candidate
    /// closer than the best so far. With candidates at 5, 3 and 4 where the one at 3 fails fCheck,
    /// 5 is taken first and then 4 replaces it.
    /// </summary>
    private static GameObject GetTarget(GameObject owner, ActionType aType, Predicate<GameObject> fCheck, bool fAllTarget = true)
    {
        var transitTrigger = GetTTrigger(aType);
        List<CharacterCast> cs = null;
        if(fAllTarget)
        {
            cs = CharacterArray.GetRangeCharacters(owner, transitTrigger.Distance);
        }
        else
        {
            cs = CharacterArray.GetRangePlayers(owner,transitTrigger.Distance);
        }

        GameObject TargetObject = null;
        float tempDist = float.MaxValue;

        for (int i = 0; i < cs.Count; i++)
        {
            var ObjDist = Vector3.Distance(owner.transform.position, cs[i].transform.position);

            if (ObjDist < tempDist && fCheck(cs[i].m_object) && canArrive(owner, cs[i].transform.position))
            {
                tempDist = ObjDist;
                TargetObject = cs[i].m_object;
            }
        }

        return TargetObject;
    }

    /// <summary>
    /// Attack entry condition. It picks a visible, vulnerable enemy and passes only while
    /// bb.attackNumber is below bb.maxAttackNumber.
    /// </summary>
    public static TransitionOutContext IntoAttackCheck(TransitionInData inData)
    {
        AIBlackBoard bb = inData.target.GetComponent<AIBlackBoard>();
        // Captured before the filter runs, so the filter sees the values from the start of this
        // check.
        GameObject lastAttackObj = bb.lastAttackObj;
        float? moveEndTime = bb.moveEndTime;
        GameObject targetObject = GetTarget(inData.target, ActionType.Attack, (GameObject candidate) =>
        {
            // While a flee or break-away window set through moveEndTime is still running, the last
            // attacked object is skipped, so the AI does not turn straight back on it.
            if(moveEndTime.HasValue)
            {
                if(moveEndTime.HasValue && Time.realtimeSinceStartup < moveEndTime.Value && lastAttackObj && lastAttackObj == candidate)
                {
                    return false;
                }
            }

            // Both ends of the sight ray are raised 0.5 units. The ray has no length limit, so the
            // first collider along the direction decides, and a first hit tagged Obstacle rejects
            // the candidate.
            Vector3 inPos = new Vector3(inData.target.transform.position.x, inData.target.transform.position.y + 0.5f, inData.target.transform.position.z);

            Vector3 outPos = new Vector3(candidate.transform.position.x, candidate.transform.position.y + 0.5f,candidate.transform.position.z);

            Vector3 dir = outPos - inPos;

      
            RaycastHit raycastHit;
 
            if (Physics.Raycast(inPos, dir.normalized, out raycastHit))
            {
                if (raycastHit.transform.gameObject.tag == "Obstacle")
                {
                    return false;
                }
            }
            

            // A candidate counts as invincible if its DamageManager says so, if it stands in a
            // safe area by either its AICharacterController or its AIBlackBoard, or while it is
            // fatting. Only candidates that are not invincible are accepted.
            bool invincible = candidate.GetComponent<DamageManager>().bInvincible;
            if (candidate.GetComponent<AICharacterController>() != null && invincible == false && candidate.GetComponent<AICharacterController>().AtSafeArea)
            {
                invincible = true;
            }

            var ai = candidate.GetComponent<AIBlackBoard>();
            if(ai != null && invincible == false && ai.AtSafeArea)
            {
                invincible = true;
            }
            if (candidate.GetComponent<CharacterStatus>().fatSwitch.isFatting == true)
            {
                invincible = true;
            }
            return !invincible;
        },false);

        // lastAttackObj is updated whenever a target is found, even when the flag below comes out
        // false because the attack budget is spent.
        if(targetObject != null)
        {
            bb.lastAttackObj = targetObject;
        }

        TransitionOutContext outContext = RecycleObj<TransitionOutContext>.New();

        outContext.flag = targetObject != null && bb.attackNumber < bb.maxAttackNumber && canArrive(inData.target, targetObject.transform.position);
        // TARGET is stored even when targetObject is null.
        outContext.data._dict.Add(TDC_TARGET, targetObject);
      
        return outContext;
    }

    /// <summary>
    /// Passes when the nearest reachable player in HitBubble range is fatting.
    /// </summary>
    public static TransitionOutContext IntoHitBubbleCheck(TransitionInData inData)
    {
        GameObject targetObject = GetTarget(inData.target, ActionType.HitBubble, (GameObject candidate) =>
        {
            return candidate.GetComponent<CharacterStatus>().fatSwitch.isFatting == true;
        },false);

        TransitionOutContext outContext = RecycleObj<TransitionOutContext>.New();

        outContext.flag = targetObject != null && canArrive(inData.target, targetObject.transform.position);
        outContext.data._dict.Add(TDC_TARGET, targetObject);

        return outContext;
    }

    /// <summary>
    /// Flee entry condition. It passes when the owner's HP is below SelfHpUnder of its max and its
    /// current attacker's HP is above TargetHpAbove of the attacker's max. For example, with
    /// SelfHpUnder 0.3 and HPmax 100, an HP of 29 qualifies and 30 does not.
    /// </summary>
    public static TransitionOutContext IntoFleeCheck(TransitionInData inData)
    {
        TransitionOutContext outContext = new TransitionOutContext();
        CharacterSystem cSystem = inData.target.GetComponent<CharacterSystem>();
        if(cSystem.IsDead)
        {
            outContext.flag = false;
            return outContext;
        }
        var transitTrigger = GetTTrigger(ActionType.Flee);
        CharacterStatus status = inData.target.GetComponent<CharacterStatus>();
        // With no current attacker there is nothing to flee from, so the check fails.
        if(!status.ObjectOfAttack)
        {
            outContext.flag = false;
            return outContext;
        }
        CharacterStatus atttackStatus = status.ObjectOfAttack.GetComponent<CharacterStatus>();
        if (status.HP < status.HPmax * transitTrigger.SelfHpUnder && atttackStatus.HP > (transitTrigger.TargetHpAbove * atttackStatus.HPmax))
        {
            outContext.flag = true;
        }

        if (outContext.flag)
        {
            // Starts a window of 1.5 to 2.5 seconds. During it the attack filters refuse to pick
            // lastAttackObj again.
            inData.target.GetComponent<AIBlackBoard>().moveEndTime = UnityEngine.Random.Range(1.5f, 2.5f) + Time.realtimeSinceStartup;
        }
        return outContext;
    }

    public static TransitionOutContext IntoGetGoldCheck(TransitionInData inData)
    {
        var pos = inData.target.transform.position;
        var transitTrigger = GetTTrigger(ActionType.GetGold);
        // Keeps only active objects strictly closer than the GetGold trigger Distance.
        Predicate<GameObject> fCheck = (GameObject obj) =>
        {
            if(obj == null || !(obj.activeSelf))
            {
                return false;
            }

            float dist = Vector3.Distance(pos, obj.transform.position);

            if (obj.activeSelf && dist < transitTrigger.Distance)
            {
                return true;
            }
            return false;
        };

        var goldObjs = SingletonBehaviour<ComestibleManager>.GetInst().GetConditionObject(fCheck, pos);

        GameObject tObj = null;
        Vector3 tVect = Vector3.zero;

        float distScore = float.MaxValue;
        for (int i = 0; i < goldObjs.Count; i++)
        {
            var obj = goldObjs[i];
            var postion = goldObjs[i].transform.position;
            // Each candidate's height is forced to 2.0 before the nav mesh check, and the score
            // distance below is also measured from that adjusted point.
            postion.y = 2.0f;
            bool fAtReach = inData.target.GetComponent<NavCtrl>().GetPosInNav(postion,out tVect);
            if(!fAtReach)
            {
                Debug.Log(goldObjs[i].transform.name);
            }
            if (fAtReach)
            {
                float dis = Vector3.Distance(postion, pos);

                // Distance is divided by the pickup's Gold value, so richer gold looks nearer. For
                // example, 10 units with Gold 5 scores 2 and beats plain pickup at 3 units, which
                // scores 3. Without a GoldPickup, the raw distance is used.
                if(obj.GetComponent<GoldPickup>() != null)
                { 
                    dis = dis / obj.GetComponent<GoldPickup>().Gold;
                }
                // Strict comparison, so on equal scores the first object in goldObjs stays chosen.
                if (dis < distScore)
                {
                    distScore = dis;
                    tObj = goldObjs[i];
                }
            }
        }

        TransitionOutContext outContext = RecycleObj<TransitionOutContext>.New();
  
        // TARGET is stored even when the flag is false and tObj is null.
        outContext.flag = tObj != null;
        outContext.data._dict.Add(TDC_TARGET, tObj);

        return outContext;
    }

    /// <summary>
    /// Checks pos against the nav mesh through the owner's NavCtrl.
    /// </summary>
    static bool canArrive(GameObject target,Vector3 pos)
    {
        Vector3 tempVect = Vector3.zero;

        return target.GetComponent<NavCtrl>().GetPosInNav(pos, out tempVect);
    }

    /// <summary>
    /// Fires only once the attack budget is used up. It then picks a random point among the nearest
    /// flee points and, when that point can be reached, resets attackNumber to break away to it.
    /// </summary>
    public static TransitionOutContext IntoMoveToCheck(TransitionInData inData)
    {
        AIBlackBoard bb = inData.target.GetComponent<AIBlackBoard>();

        // Fires only when attackNumber has reached maxAttackNumber exactly.
        bool speedUpFlag = bb.attackNumber == bb.maxAttackNumber;

        Vector3 outTargetV = Vector3.zero;

        if (speedUpFlag)
        {
            // Sorts a copy by distance from the owner, so bb.fleePoints keeps its own order.
            List<FleePoint> lWp = new List<FleePoint>(bb.fleePoints.ToArray());
            lWp.Sort((FleePoint x, FleePoint y) => 
            {
                float aDist = Vector3.Distance(inData.target.transform.position, x.Point);
                float bDist = Vector3.Distance(inData.target.transform.position, y.Point);
                if(aDist < bDist)
                {
                    return -1;
                }
                else if(aDist > bDist)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });
            int teleMax = Mathf.Min(9, lWp.Count);
            // Random.Range with int arguments excludes the upper bound, so the index falls in [0,
            // teleMax - 1]: with 9 or more flee points any of the 9 nearest can be picked, and with
            // 5 points it is 0..4. If lWp is empty, the index lookup throws.
            int rPointNumber = UnityEngine.Random.Range(0, teleMax);
            outTargetV = lWp[rPointNumber].Point;
            if (canArrive(inData.target, outTargetV))
            {
                bb.forceMoveTo = false;

                bb.attackNumber = 0;

                // Opens the same 1.5 to 2.5 second window used by IntoFleeCheck. The attack checks
                // then skip lastAttackObj until it ends.
                bb.moveEndTime = UnityEngine.Random.Range(1.5f,2.5f) + Time.realtimeSinceStartup;
            }
        }

        TransitionOutContext outContext = RecycleObj<TransitionOutContext>.New();

        // The reachability test is repeated here. When speedUpFlag is false, short-circuiting
        // skips it, and POSITION stays Vector3.zero.
        outContext.flag = speedUpFlag && canArrive(inData.target, outTargetV);
        outContext.data._dict.Add(TDC_POSITION, outTargetV);

        return outContext;
    }

    /// <summary>
    /// Passes when the inventory allows a plane call and at most bb.minEnemyCount characters are
    /// within bb.PlaneDist. With minEnemyCount 2, two nearby characters pass and three fail.
    /// </summary>
    public static TransitionOutContext IntoCallPlane(TransitionInData inData)
    {
        AIBlackBoard bb = inData.target.GetComponent<AIBlackBoard>();
        TransitionOutContext outContext = RecycleObj<TransitionOutContext>.New();


        if (inData.target == null)
        {
            outContext.flag = false;
            return outContext;
        }


        CharacterInventory ci = inData.target.GetComponent<CharacterInventory>();

        if(!ci.ableCallPlane())
        {
            outContext.flag = false;
            return outContext;
        }
        List<CharacterCast> lcs = CharacterArray.GetRangeCharacters(inData.target, bb.PlaneDist);

        if (lcs.Count > bb.minEnemyCount)
        {
            outContext.flag = false;
            return outContext;
        }

        outContext.flag = true;

        return outContext;
    }

    /// <summary>
    /// Passes when a candy tree lies within bb.candyTreeDist, allows entry and is not occupied.
    /// POSITION and TDC_CANDYBOX are filled only in that case.
    /// </summary>
    public static TransitionOutContext IntoTreePick(TransitionInData inData)
    {
        AIBlackBoard bb = inData.target.GetComponent<AIBlackBoard>();


        TransitionOutContext outContext = RecycleObj<TransitionOutContext>.New();
        outContext.flag = false;
        if (inData.target == null)
        {
            outContext.flag = false;
            return outContext;
        }

        CandyBox candyBox = SingletonBehaviour<ComestibleManager>.GetInst().GetRangeTree(inData.target.transform.position, bb.candyTreeDist);

        if (candyBox != null && candyBox.ableEnter() && !candyBox.isOccupyed())
        {
            outContext.data._dict.Add(TDC_POSITION, candyBox.center.position);
            outContext.data._dict.Add(TDC_CANDYBOX, candyBox);
            outContext.flag = true;
        }

        return outContext;
    }

    /// <summary>
    /// Returns null when nothing calls for a reaction. Otherwise it returns a context aimed at the
    /// player, with toTag set. Being hit or dead comes first and leads to an attack move. Otherwise
    /// a pursuit starts only if the player is moving candy within bb.attackPlayerDist and is not
    /// fatting.
    /// </summary>
    public static TransitionOutContext Global_CheckAttackPlayer(GameObject target)
    {
        if(target == null || MainUI.Instance.playerManager == null)
        {
            return null;
        }

        AIBlackBoard bb = target.GetComponent<AIBlackBoard>();

        PlayerManager pManager = MainUI.Instance.playerManager;
        if(BeAttacted(target))
        {
            TransitionOutContext attackMoveToContext = RecycleObj<TransitionOutContext>.New();
            // The flag depends only on whether the player's position is on the nav mesh.
            attackMoveToContext.flag = canArrive(target,pManager.gameObject.transform.position);
            attackMoveToContext.toTag = TAG_SM_MOVE_ATTACK;
            attackMoveToContext.data._dict.Add(TDC_TARGET, pManager.gameObject);
            return attackMoveToContext;
        }

        bool isMovingCandy = pManager.GetComponent<CharacterStatus>().isMovingCandy;
        if(isMovingCandy == false)
        {
            return null;
        }

        // The distance is inclusive: a player exactly attackPlayerDist away still triggers the
        // pursuit.
        bool bPanic = Vector3.Distance(pManager.transform.position, target.transform.position) <= bb.attackPlayerDist;
        if(bPanic == false)
        {
            return null;
        }

        TransitionOutContext pursueContext = RecycleObj<TransitionOutContext>.New();
        pursueContext.flag = canArrive(target, pManager.gameObject.transform.position) && pManager.gameObject.GetComponent<CharacterStatus>().fatSwitch.isFatting == false;
        pursueContext.toTag = TAG_AI_ATTACK_PLAYER;
        pursueContext.data._dict.Add(TDC_TARGET, pManager.gameObject);
        return pursueContext;
    }

    /// <summary>
    /// A dead character counts as attacked. Otherwise CharacterStatus.inDamage decides.
    /// </summary>
    static bool BeAttacted(GameObject target)
    {
        CharacterSystem cSystem = target.GetComponent<CharacterSystem>();
        if(cSystem.IsDead)
        {
            return true;
        }
        CharacterStatus status = target.GetComponent<CharacterStatus>();
        return status.inDamage;
    }

    /// <summary>
    /// Same test as IntoHitBubbleCheck, with toTag set so the caller knows which state to enter.
    /// </summary>
    public static TransitionOutContext Global_IntoHitBubbleCheck(GameObject target)
    {
        GameObject targetObject = GetTarget(target, ActionType.HitBubble, (GameObject candidate) =>
        {
            return candidate.GetComponent<CharacterStatus>().fatSwitch.isFatting == true;
        }, false);

        TransitionOutContext outContext = RecycleObj<TransitionOutContext>.New();


        outContext.flag = targetObject != null && canArrive(target,targetObject.transform.position);
        outContext.toTag = TAG_SM_MOVE_HITBUBBLE;
        outContext.data._dict.Add(TDC_TARGET, targetObject);

        return outContext;
    }

    /// <summary>
    /// Same HP rule as IntoFleeCheck, but with a pooled context and toTag set. It returns null
    /// instead of a context when the nav check fails. Otherwise it returns a context with toTag set
    /// even when the flag is false.
    /// </summary>
    public static TransitionOutContext Global_IntoFleeCheck(GameObject target)
    {
        TransitionOutContext outContext = RecycleObj<TransitionOutContext>.New();
        CharacterSystem cSystem = target.GetComponent<CharacterSystem>();
        if (cSystem.IsDead)
        {
            outContext.flag = false;
            return outContext;
        }
        var transitTrigger = GetTTrigger(ActionType.Flee);
        CharacterStatus status = target.GetComponent<CharacterStatus>();
        if (!status.ObjectOfAttack)
        {
            outContext.flag = false;
            return outContext;
        }
        CharacterStatus atttackStatus = status.ObjectOfAttack.GetComponent<CharacterStatus>();
        if (status.HP < status.HPmax * transitTrigger.SelfHpUnder && atttackStatus.HP > (transitTrigger.TargetHpAbove * atttackStatus.HPmax))
        {
            outContext.flag = true;
        }

        if (!canArrive(target, status.transform.position))
        {
            return null;
        }

        if (outContext.flag && canArrive(target, status.transform.position))
        {
            target.GetComponent<AIBlackBoard>().moveEndTime = UnityEngine.Random.Range(1.5f, 2.5f) + Time.realtimeSinceStartup;
        }
        outContext.toTag = TAG_SM_MOVE_FLEE;
        return outContext;
    }

    /// <summary>
    /// Same target filter and attack budget rule as IntoAttackCheck, with toTag set to the attack
    /// move state.
    /// </summary>
    public static TransitionOutContext Global_IntoAttackCheck(GameObject target)
    {
        AIBlackBoard bb = target.GetComponent<AIBlackBoard>();
        GameObject lastAttackObj = bb.lastAttackObj;
        float? moveEndTime = bb.moveEndTime;
        GameObject targetObject = GetTarget(target, ActionType.Attack, (GameObject candidate) =>
        {
            if (moveEndTime.HasValue)
            {
                if (moveEndTime.HasValue && Time.realtimeSinceStartup < moveEndTime.Value && lastAttackObj && lastAttackObj == candidate)
                {
                    return false;
                }
            }

            Vector3 inPos = new Vector3(target.transform.position.x, target.transform.position.y + 0.5f, target.transform.position.z);

            Vector3 outPos = new Vector3(candidate.transform.position.x, candidate.transform.position.y + 0.5f, candidate.transform.position.z);

            Vector3 dir = outPos - inPos;


            RaycastHit raycastHit;

            if (Physics.Raycast(inPos, dir.normalized, out raycastHit))
            {
                if (raycastHit.transform.gameObject.tag == "Obstacle")
                {
                    return false;
                }
            }


            bool invincible = candidate.GetComponent<DamageManager>().bInvincible;
            if (candidate.GetComponent<AICharacterController>() != null && invincible == false && candidate.GetComponent<AICharacterController>().AtSafeArea)
            {
                invincible = true;
            }

            var ai = candidate.GetComponent<AIBlackBoard>();
            if (ai != null && invincible == false && ai.AtSafeArea)
            {
                invincible = true;
            }
            if (candidate.GetComponent<CharacterStatus>().fatSwitch.isFatting == true)
            {
                invincible = true;
            }
            return !invincible;
        }, false);

        if (targetObject != null)
        {
            bb.lastAttackObj = targetObject;
        }

        TransitionOutContext outContext = RecycleObj<TransitionOutContext>.New();

        outContext.flag = targetObject != null && bb.attackNumber < bb.maxAttackNumber && canArrive(target, targetObject.transform.position);
        outContext.toTag = TAG_SM_MOVE_ATTACK;
        outContext.data._dict.Add(TDC_TARGET, targetObject);

        return outContext;
    }

    public static TransitionOutContext IntoGetMorphCheck(TransitionInData inData)
    {
        return new TransitionOutContext();
    }

    public static bool MaintainPatrolCheck(GameObject owner)
    {
        return false;
    }

    public static bool MaintainMoveToCheck(GameObject owner)
    {
        return false;
    }

    public static bool MaintainAttackCheck(GameObject owner)
    {
        return false;
    }

    public static bool MaintainHitBubbleCheck(GameObject owner)
    {
        return false;
    }

    public static bool MaintainFleeCheck(GameObject owner)
    {
        return false;
    }

    public static bool MaintainGetGoldCheck(GameObject owner)
    {
        return false;
    }
    public static bool MaintainGetMorphCheck(GameObject owner)
    {
        return false;
    }

    public static bool HealPred(GameObject owner)
    {
        return false;
    }

    public static void Heal(GameObject owner)
    {

    }

    public static bool SpellSkillPred(GameObject owner)
    {
        return false;
    }

    public static void SpellSkill(GameObject owner)
    {

    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this can run only once per domain. The static
    /// constructor is that one call. Several tags share ArrivePosition, which moves to the point
    /// passed under POSITION or TARGET.
    /// </summary>
    public static void FillTag2Type()
    {
        tag2Type.Add(TAG_SM_MOVE_MOVETO, typeof(ArrivePosition));
        tag2Type.Add(TAG_SM_MOVE_MORPH, typeof(ArrivePosition));
        tag2Type.Add(TAG_SM_MOVE_FLEE, typeof(ArrivePosition));
        tag2Type.Add(TAG_SM_MOVE_GETCOIN, typeof(ArrivePosition));
        tag2Type.Add(TAG_SM_MOVE_PATROL, typeof(WayPointPosition));
        tag2Type.Add(TAG_SM_MOVE_ATTACK, typeof(AttackEnemy));
        tag2Type.Add(TAG_SM_MOVE_HITBUBBLE, typeof(ArrivePosition));
        tag2Type.Add(TAG_AI_CALLPLANE, typeof(CallPlaneState));
        tag2Type.Add(TAG_AI_TREE_PICK, typeof(ArrivePosition));
        tag2Type.Add(TAG_AI_ATTACK_PLAYER, typeof(AttackEnemy));
    }

    /// <summary>
    /// Creates the state type mapped to stateTag through its public parameterless constructor and
    /// stamps it with the machine and tag. It does not call Init, unlike TryGetNextType.
    /// </summary>
    public static NewAIState GenNextType(string stateTag, NewAIStateMachine sm)
    {
        NewAIState newState = Activator.CreateInstance(tag2Type[stateTag]) as NewAIState;

        newState.sm = sm;
        newState.tag = stateTag;
        return newState;
    }

    /// <summary>
    /// Only the transitions configured from fromStateTag on etType are tried. Each condition gets a
    /// new TransitionInData that shares the caller's data dictionary. Every failing context is
    /// handed back through GC before the next transition is tried.
    /// </summary>
    public static NewAIState TryGetNextType(string tag, EventTriggerType etType, string fromStateTag, NewAIStateMachine sm, Dictionary<string, object> data)
    {
        for (int i = 0; i < tranditionDesc.Count; i++)
        {
            TransitionDesc transition = tranditionDesc[i];
            // Rows for other states or other events are skipped. Since the list is
            // priority-sorted, the first passing row wins.
            if (transition.fromTag != fromStateTag || transition.eventTrigger != etType)
            {
                continue;
            }

            TransitionInData inData = new TransitionInData() { target = sm.gameObject };

            if (data != null)
            {
                // When data is null, m_dict stays null, and conditions that read it must allow for
                // that.
                inData.m_dict = data;
            }



            TransitionOutContext TOC = transition.condition(inData);

            if (TOC.flag == false)
            {
                TOC.GC();
                continue;
            }

            NewAIState newState = Activator.CreateInstance(tag2Type[transition.toTag]) as NewAIState;

            newState.sm = sm;
            newState.tag = transition.toTag;
            // The new state keeps the winning row's priority.
            newState.priority = transition.priority;

            TransferData transferData = new TransferData();
            // The state gets the caller's dictionary itself, so changes it makes are visible to
            // the caller.
            transferData._dict = data;
            newState.Init(transferData, TOC.data);
              
            // TOC.data is passed to Init before the context is handed back here.
            TOC.GC();

            return newState;
        }

        return null;
    }

    /// <summary>
    /// Returns a new, initialized evade attachment when saList lists TAG_AM_EVADE for the state's
    /// tag, or null otherwise. Each call builds a fresh instance.
    /// </summary>
    public static EvadeAttachMent GetEvadeAttachMent(NewAIState state)
    {
        foreach (StateAttachmentDesc ssd in saList)
        {

            if (ssd.stateName == state.tag && ssd.attachmentNames.Contains(NewAIDesc.TAG_AM_EVADE))
            {
                EvadeAttachMent evadeAttachMent = new EvadeAttachMent();
                evadeAttachMent.aiState = state;
                evadeAttachMent.Init();
                return evadeAttachMent;
            }

        }

        return null;
    }
}

/// <summary>
/// Result of a transition condition. flag decides the switch, toTag is set only by the Global_
/// checks, and data carries the payload keyed by TDC_ names.
/// </summary>
public class TransitionOutContext : RecycleObj<TransitionOutContext>
{
    public bool flag;
    public string fromTag;
    public string toTag;
    public TransitionOutData data;
    public override void Init()
    {
        // Each pooled context gets its own pooled data object. Rest hands that data back through
        // GC.
        data = RecycleObj<TransitionOutData>.New();
    }

    public override void Rest()
    {
        if (data != null)
        {
            data.GC();
        }
    }
}

public class TransitionOutData : RecycleObj<TransitionOutData>
{
    public Dictionary<string, object> _dict = new Dictionary<string, object>();

    public override void Init()
    {
        base.Init();
    }

    public override void Rest()
    {
        base.Rest();
        // Clearing on Rest keeps a reused instance from leaking a previous transition's entries.
        _dict.Clear();
    }
}

public class RList : RecycleObj<RList>
{
    /// <summary>
    /// The list is cleared both when taken and when returned, so a reused instance starts empty.
    /// </summary>
    public List<CharacterCast> cList = new List<CharacterCast>();

    public override void Init()
    {
        cList.Clear();
    }

    public override void Rest()
    {
        base.Rest();
        cList.Clear();
    }
}

public class TransitionInData
{
    /// <summary>
    /// TryGetNextType sets target to the state machine's GameObject. m_dict is the caller's
    /// dictionary, shared rather than copied.
    /// </summary>
    public GameObject target;
    public Dictionary<string, object> m_dict;
}

public class TransitionDesc
{
   public string fromTag;
   public string toTag;
   public EventTriggerType eventTrigger;
   public bool? remainOldState;
   public float? newStateTime;
   /// <summary>
   /// Bound to a static method of NewAIDesc by name in the static constructor.
   /// </summary>
   public Func<TransitionInData, TransitionOutContext> condition;
   /// <summary>
   /// Lower values are tried first.
   /// </summary>
   public int priority;
}

public class AttachMentDesc
{
    public Predicate<GameObject> pred;
    public Action<GameObject> action;
    public float radio;
}

public class PipeLineDesc
{
    public float lasting;
}

public class PipeLineMoveToDesc : PipeLineDesc
{
    public UnityEngine.Vector3 target;
}

public class PipeLinePatrolDesc : PipeLineDesc
{

}

public class StateAttachmentDesc
{
    public string stateName;
    /// <summary>
    /// Tag names checked by GetEvadeAttachMent. Only TAG_AM_EVADE is looked for there.
    /// </summary>
    public List<string> attachmentNames = new List<string>();
}

public class TransferData
{
    /// <summary>
    /// TryGetNextType puts the caller's data dictionary here and leaves target unset.
    /// </summary>
    public Dictionary<string, object> _dict;
    public GameObject target;
}
