/*
 * Steers the character toward a goal point. On init the goal comes from the transition data (a
 * position or a target object), or from a random flee point when the state has the flee tag.
 * GetNavPos snaps the goal, or a live target's current position, onto the navmesh through NavCtrl.
 * Enter and resume start navigation there, and each update re-plans once per thinkInterval while
 * advancing NavCtrl every frame. CanMaintainHook ends the state when the goal has no navmesh
 * position, the target is gone, the blackboard's moveEndTime passes, or the character is within
 * 0.3 units horizontally.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrivePosition : NewAIState {
  public float thinkInterval = 0.5f;
  public Vector3 pos;
  public Vector3 posInNav;
  public bool hasGotTarget = false;
  /// <summary>
  /// Null until navigation first starts, which makes the first update re-plan at once.
  /// </summary>
  public float? nxtThinkTime = null;
  public Vector3? targetPos = null;
  private AIBlackBoard aiBlackBoard;
  private UnityEngine.AI.NavMeshPath nmPath = null;
  /// <summary>
  /// Grace time in seconds for the tree-pick case. It is reset to 1.5 on each enter and drained by
  /// frame time while the box can't be entered.
  /// </summary>
  private float stayTime = 1.5f;
  private CandyBox boxTree = null;

  public override void OnInitHook(TransferData tfData, TransitionOutData transData){
    // The flee tag takes its goal only from the blackboard's flee points and ignores the
    // transition data.
    if (this.tag == NewAIDesc.TAG_SM_MOVE_FLEE) {
      this.FindFleePos();
      return;
    }
    ChangeParams();
    // An explicit position wins over a target; with neither, pos keeps its earlier value.
    if(transData != null && transData._dict.ContainsKey(NewAIDesc.TDC_POSITION)){
      this.pos = (Vector3)transData._dict[NewAIDesc.TDC_POSITION];
    }else if(transData != null && transData._dict.ContainsKey(NewAIDesc.TDC_TARGET)){
      this.target = (GameObject)transData._dict[NewAIDesc.TDC_TARGET];
      this.pos = this.target.transform.position;
      this.pos.y = 2f;
      // Records that a target was given, so CanMaintainHook can end the state once that object is
      // destroyed.
      this.hasGotTarget = true;
    }
	
	if(tag == NewAIDesc.TAG_AI_TREE_PICK){
      if(transData != null && transData._dict.ContainsKey(NewAIDesc.TDC_CANDYBOX)){
        boxTree = (CandyBox)transData._dict[NewAIDesc.TDC_CANDYBOX];
      }
	}
  }
  
  public void FindFleePos(){
    List<FleePoint> lsPoints = sm.GetComponent<AIBlackBoard>().fleePoints;
    if (lsPoints.Count <= 0) {
      // With no flee points, a fixed position is used as the goal.
      this.pos = new Vector3(1.33f, 0.0399f, -0.81f);
      return;
    }
    // Random.Range with ints excludes the upper bound, so any flee point can be chosen; with one
    // point the index is always 0.
    int index = Random.Range(0, lsPoints.Count);
    FleePoint pt = lsPoints[index];
    this.pos = pt.Point;
  }

  public void ChangeParams(){
    if (tag == NewAIDesc.TAG_SM_MOVE_HITBUBBLE) {
      thinkInterval = sm.GetComponent<AIBlackBoard>().hitBubbleThinkInterval;
    }
  }

  public bool CheckFleeMaintain(){
    if (tag == NewAIDesc.TAG_SM_MOVE_FLEE) {
    }
    return true;
  }

  public override bool CanMaintainHook(){
  	// Tree-pick with a box skips every other check. For example, a 1.5 s grace at 60 fps lasts
  	// about 90 blocked frames before the state ends, and the grace is not refilled when the box
  	// frees again.
  	if(tag == NewAIDesc.TAG_AI_TREE_PICK && boxTree != null){
      string crtName = pp.sm.GetComponent<CharacterCast>().m_name;
  	  bool canEnter = boxTree.ableEnter() || boxTree.isOccupyByMe(crtName);
  	  if(!canEnter){
        stayTime -= Time.deltaTime;
        if(stayTime < 0.0f){
          return false;
  	    }
  	  }
  	  return true;
  	} 
    // The blackboard is fetched lazily here because the checks and ResetEndInfo below need it.
    if(!this.aiBlackBoard){
      aiBlackBoard = sm.GetComponent<AIBlackBoard>();
    }
    if(this.hasGotTarget && this.target == null){
      return false;
    }
    Vector3? nxtArrivePos = GetNavPos();
    if(nxtArrivePos != null){
      this.posInNav = nxtArrivePos.Value;
    }else if (nxtArrivePos == null){
      return false;
    }
    
    // moveEndTime is compared against Time.realtimeSinceStartup, so whoever sets it must use that
    // clock.
    if(this.aiBlackBoard.moveEndTime != null && 
       Time.realtimeSinceStartup > this.aiBlackBoard.moveEndTime.Value){
      ResetEndInfo();
      return false;
    }
    
    // Height is dropped so a goal at a different y still counts as reached.
    Vector3 distance = (this.posInNav - sm.transform.position);
    distance.y = 0f;
    if(distance.magnitude < 0.3f){
      ResetEndInfo();
      return false;
    }
    return true;
  }
  
  private void ResetEndInfo(){
    this.aiBlackBoard.lastAttackObj = null;
    this.aiBlackBoard.moveEndTime = null;
  }
  
  public Vector3? GetNavPos(){
    Vector3 destination = pos;
    // A live target overrides pos, so a moving target is followed each time this is called.
    if(this.target != null){
      destination = this.target.transform.position;
    }
    Vector3 nxtArrivePos = Vector3.zero;
    if(sm.GetComponent<NavCtrl>().GetPosInNav(destination, out nxtArrivePos)){
      return nxtArrivePos;
    }
    return null;
  }
  
  public override void OnEnterHook(TransferData tfData){
    Vector3? nxtArrivePos = GetNavPos();
    if(nxtArrivePos != null){
      this.posInNav = nxtArrivePos.Value;
      sm.GetComponent<NavCtrl>().BeginNav(nxtArrivePos.Value);
      this.nxtThinkTime = Time.realtimeSinceStartup + thinkInterval;
    }
    stayTime = 1.5f;
  }
  
  public override void OnResumeHook(TransferData tfData){
    Vector3? nxtArrivePos = GetNavPos();
    if(nxtArrivePos != null){
      this.posInNav = nxtArrivePos.Value;
      sm.GetComponent<NavCtrl>().BeginNav(nxtArrivePos.Value);
      this.nxtThinkTime = Time.realtimeSinceStartup + thinkInterval;
    }
  }
  
  public override void OnUpdateHook(){
    // Re-plans when no plan exists yet or the interval has passed. A failed navmesh lookup leaves
    // nxtThinkTime unchanged, so the lookup is retried on the next frame.
    if(this.nxtThinkTime == null || this.nxtThinkTime != null && Time.realtimeSinceStartup > this.nxtThinkTime){
      this.targetPos = GetNavPos();
      if(this.targetPos != null){
        this.posInNav = this.targetPos.Value;
        sm.GetComponent<NavCtrl>().BeginNav(this.targetPos.Value);
        this.nxtThinkTime = Time.realtimeSinceStartup + thinkInterval;
      }
    }
    if (attachMentEvade != null) {
      // Records the current pose on the evade attachment every frame.
      this.attachMentEvade.oldRot = sm.gameObject.transform.rotation;
      this.attachMentEvade.oldPos = sm.gameObject.transform.position;

    }
    // NavCtrl is advanced every frame, whether or not a re-plan happened.
    sm.GetComponent<NavCtrl>().UpdateNav();
  }
    
}
