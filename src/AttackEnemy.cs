/*
 * Chases a target given in the transition data, heading to random navmesh spots near it and
 * attacking in bursts once close. Init copies tuning values from the character's AIBlackBoard.
 * Enter, resume and each update past thinkInterval pick a new spot within attackRange of the
 * target, with up to three random tries per pick. Updates also drive the inventory's fury trigger
 * and run attack bursts of attackLasting frames, each started by a random roll against attackive.
 * CanMaintainHook ends the state when the target is lost, either side is in a safe area or
 * fatting, or the target is beyond moveRange.
 */
using UnityEngine;

public class AttackEnemy : NewAIState {
  public Vector3 pos;
  public Vector3 posInNav;
  public float attackive;
  public float moveRange;
  public float attackRange;
  public bool gotTarget = false;

  /// <summary>
  /// Null until the first successful pick, so the first update picks at once.
  /// </summary>
  public float? nextCkTime = null;
  public float thinkInterval = 0.1f;
  public int attackLasting;
  /// <summary>
  /// Frames left in the current attack burst; zero means a new roll is needed.
  /// </summary>
  public int crtAttackRemain = 0;
  private AIBlackBoard aiBoard;

  #region FirthBoss Skill
  /// <summary>
  /// Zero means no fury countdown is running.
  /// </summary>
  public float nextFurryTime;
  #endregion
  
  public override void OnInitHook(TransferData tfData, TransitionOutData transData){
    if(transData != null && transData._dict.ContainsKey(NewAIDesc.TDC_TARGET)){
      this.target = (GameObject)transData._dict[NewAIDesc.TDC_TARGET];
      this.pos = target.transform.position;
      gotTarget = true;
    }
    
    aiBoard = sm.GetComponent<AIBlackBoard>();
    attackive = aiBoard.attackive;
    moveRange = aiBoard.moveRange;
    attackLasting = aiBoard.attackLasting;
    attackRange = aiBoard.attackRange;
    // transData may be null, as the test above allows.
    if(transData != null){
      transData.GC();
    }
  }

  public override bool CanMaintainHook(){
    if(!this.gotTarget || this.target == null){
      return false;
    }
    // These checks dereference target, so a state entered without a target, or whose target is
    // gone, ends above.
    if(target.GetComponent<AICharacterController>() != null && 
       target.GetComponent<AICharacterController>().AtSafeArea){
      return false;
    }

    if(target.GetComponent<AIBlackBoard>()!= null && 
       target.GetComponent<AIBlackBoard>().AtSafeArea){
      return false;
    }
    
    if (target.GetComponent<CharacterStatus>().fatSwitch.isFatting) {
      return false;
    }
    if(pp.sm.GetComponent<CharacterStatus> ().fatSwitch.isFatting){
      return false;
    }
    // Distance is measured horizontally only. For example, a target 7 along x and 3 up with
    // moveRange 6 measures 7 and ends the state.
    Vector3 offsetDir = (this.target.transform.position - sm.transform.position);
    offsetDir.y = 0f;
    if(offsetDir.magnitude > this.moveRange){
      return false;
    }
    return true;
  }

  public Vector3? GetAttackPos(){
    if(this.target == null){
      return null;
    }
    Vector3 rndPos = this.target.transform.position;
    // Each axis is offset by up to half of attackRange. With attackRange 4, the spot lies in a 4
    // by 4 square centred on the target before it is snapped to the navmesh.
    rndPos.x = rndPos.x + UnityEngine.Random.Range(-(this.attackRange/2.0f), (this.attackRange/2.0f));
    rndPos.z = rndPos.z + UnityEngine.Random.Range(-(this.attackRange/2.0f), (this.attackRange/2.0f));
    Vector3 nxtArrivePos;
    if(sm.GetComponent<NavCtrl>().GetPosInNav(rndPos, out nxtArrivePos)){
      return nxtArrivePos;
    }
    return null;
  }

  public override void OnEnterHook(TransferData tfData){
    int cnt = 0;
    // Up to three random spots are tried. If all three fail, no navigation starts and nextCkTime
    // stays unchanged.
    while(cnt < 3){
      Vector3? nxtArrivePos = GetAttackPos();
      if(nxtArrivePos != null){
        this.posInNav = nxtArrivePos.Value;
        sm.GetComponent<NavCtrl>().BeginNav(this.posInNav);
        this.nextCkTime = Time.realtimeSinceStartup + thinkInterval;
        break;
      }
      cnt = cnt + 1;
    }
  }

  public override void OnResumeHook(TransferData tfData){
    int cnt = 0;
    while(cnt < 3){
      Vector3? nxtArrivePos = GetAttackPos();
      if(nxtArrivePos != null){
        this.posInNav = nxtArrivePos.Value;
        sm.GetComponent<NavCtrl>().BeginNav(this.posInNav);
        this.nextCkTime = Time.realtimeSinceStartup + thinkInterval;
        break;
      }
      cnt = cnt + 1;
    }
  }

  public override void OnUpdateHook(){
    CharacterInventory inventory = pp.sm.GetComponent<CharacterInventory>();
    if (inventory != null && inventory.ableToFurry()) {
      // When fury becomes possible, a delay is armed first. On a later frame, fury fires once that
      // delay passes if AIInBeforTime holds, or at once otherwise, and then the countdown is
      // cleared.
      if (nextFurryTime == 0f) {
        nextFurryTime = Time.time + inventory.delayFurryTime;
      } else {
        if (inventory.AIInBeforTime()) {
          if (Time.time > nextFurryTime) {
            inventory.OnFury();
            nextFurryTime = 0f;
          }
        } else {
          inventory.OnFury();
          nextFurryTime = 0f;
        }
      }
    } else {
      // Losing fury availability cancels any pending countdown.
      nextFurryTime = 0f;
    }

    if (attachMentEvade != null) {
      this.attachMentEvade.OnUpdate();
    }
    // Re-picks every thinkInterval (0.1 s by default). A frame where all three tries fail retries
    // on the next frame.
    if(this.nextCkTime == null || Time.realtimeSinceStartup > this.nextCkTime){
      int cnt = 0;
      while(cnt < 3){
        Vector3? nxtArrivePos = GetAttackPos();
        if(nxtArrivePos != null){
          this.posInNav = nxtArrivePos.Value;
          sm.GetComponent<NavCtrl>().BeginNav(this.posInNav);
          this.nextCkTime = Time.realtimeSinceStartup + thinkInterval;
          break;
        }
        cnt = cnt + 1;
      }
    };
    sm.GetComponent<NavCtrl>().UpdateNav();
    if (target != null) {
      Vector3 dist = target.transform.position - sm.transform.position;
      dist.y = 0;
      // Attack logic only runs inside attackRange, measured horizontally.
      if (dist.magnitude < attackRange) {
        if (crtAttackRemain <= 0) {
          // With attackive 0.3, about 30% of rolls start a burst. With attackLasting 5, Attack is
          // then called on five consecutive in-range frames.
          float rnd = Random.Range(0f, 1f);
          if (rnd <= attackive) {
            crtAttackRemain = attackLasting;
          }
        }
        if (crtAttackRemain >0) {
          crtAttackRemain--;
          sm.GetComponent<CharacterSystem>().Attack();
        }
      } else {
        // Leaving range cancels any burst, so coming back into range needs a new roll.
        crtAttackRemain = 0;
      }
    }
  }
}
