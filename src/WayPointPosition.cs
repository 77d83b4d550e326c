/*
 * Walks the character back and forth along a waypoint list, counting each pass from one end to the
 * other as a round. Waypoints come from the transition data. They are turned into navmesh
 * positions, either as given or offset from the character's position, on enter and again on
 * resume. Update moves on to the next node within 0.1 units horizontally, reversing at each end,
 * and re-issues navigation every thinkInterval. The state lasts until endRound rounds are done, or
 * indefinitely when endRound is negative.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WayPointPosition : NewAIState {
  public List<Vector3> wpList = new List<Vector3>();
  public List<Vector3> navWpList = new List<Vector3>();
  public WayPointMode wpMode = WayPointMode.DELTA;
  public int endRound = -1;
  public int crtRound = -1;
  /// <summary>
  /// Index into navWpList of the node currently being walked to.
  /// </summary>
  public int nxtNodeRound = -1;
  public float thinkInterval = 0.5f;
  public float? nxtThinkTime = null;
  /// <summary>
  /// The character's position at the first node calculation, kept for FIRST_DELTA resumes.
  /// </summary>
  public Vector3? firstBasePos = null;

  public override void OnInitHook(TransferData tfData, TransitionOutData transData){
    if(transData != null && transData._dict.ContainsKey(NewAIDesc.TDC_WP)){
      this.wpList = (List<Vector3>)transData._dict[NewAIDesc.TDC_WP];
    }
    if(transData != null && transData._dict.ContainsKey(NewAIDesc.TDC_ROUND)){
      this.endRound = (int)transData._dict[NewAIDesc.TDC_ROUND];
    }
    if(transData != null && transData._dict.ContainsKey(NewAIDesc.TDC_DELTA_WP)){
      this.wpMode = (WayPointMode)transData._dict[NewAIDesc.TDC_DELTA_WP];
    }
    
    transData.GC();
  }

  public override bool CanMaintainHook(){
    return this.UnFinishRound();
  }

  public bool UnFinishRound(){
    if(this.endRound < 0){
      return true;
    }
    // With endRound 0 the state ends right after entering, since enter sets crtRound to 0.
    if(this.crtRound == this.endRound){
      return false;
    }
    return true;
  }

  private void CalNavPosList(bool useFirstBasePos = false){

    if(firstBasePos == null){
      // Set only once, so later FIRST_DELTA resumes reuse the starting position.
      firstBasePos = sm.transform.position; 
    }    

    Vector3 basePos = sm.transform.position;
    if(useFirstBasePos){
      basePos = firstBasePos.Value;
    }
    this.navWpList.Clear();
    foreach (Vector3 wp in this.wpList) {
      Vector3 deltaWp = wp;
      // Non-ABS waypoints are offsets. For example, (2,0,0) from a base at (10,0,5) targets
      // (12,0,5).
      if(wpMode != WayPointMode.ABS){
        deltaWp = deltaWp + basePos;
      }
      Vector3 nxtArrivePos = Vector3.zero;
      bool arrived = sm.GetComponent<NavCtrl>().GetPosInNav(deltaWp, out nxtArrivePos);
      // A failed lookup still adds whatever position it returned, keeping navWpList index-aligned
      // with wpList.
      if(!arrived){
        Debug.Log("WP OnEnterHook Arrive Fail!");
      }
      this.navWpList.Add(nxtArrivePos);
    }
  }

  public override void OnEnterHook(TransferData tfData){
    CalNavPosList(false);
    this.crtRound = 0; 
    this.nxtNodeRound = 0;
    if(this.UnFinishRound()){
      this.nxtThinkTime = Time.realtimeSinceStartup + thinkInterval;
      sm.GetComponent<NavCtrl>().BeginNav(this.navWpList[this.nxtNodeRound]);
    }
  }
  
  public override void OnResumeHook(TransferData tfData){
    // Only FIRST_DELTA reuses the first base; DELTA offsets from where the character now stands.
    // In both modes crtRound and nxtNodeRound carry over.
    CalNavPosList(this.wpMode == WayPointMode.FIRST_DELTA);
    if(this.UnFinishRound()){
      this.nxtThinkTime = Time.realtimeSinceStartup + thinkInterval;
      sm.GetComponent<NavCtrl>().BeginNav(this.navWpList[this.nxtNodeRound]);
    }
  }
  
  public override void OnUpdateHook(){
    if(!UnFinishRound()){
      return;
    }
    Vector3 target = this.navWpList[this.nxtNodeRound];
    Vector3 dist = target - sm.transform.position;
    dist.y = 0f;
    if(dist.magnitude < 0.1f){
      // Even rounds walk forward and odd rounds walk backward. For example, 3 nodes are visited
      // 0,1,2 then 2,1,0, and reaching each end bumps the round.
      if(this.crtRound % 2 == 0){
        if(this.nxtNodeRound == this.navWpList.Count - 1){
          this.crtRound = this.crtRound + 1;
          if(!this.UnFinishRound()){
            return;
          }
          // The end node stays the target. On the next frame, still in range, the reversed round
          // steps back from it.
          this.nxtNodeRound = this.navWpList.Count - 1;
          target = this.navWpList[this.nxtNodeRound];
        }else{
          this.nxtNodeRound = this.nxtNodeRound + 1;
          target = this.navWpList[this.nxtNodeRound];
        }
      }else{
        if(this.nxtNodeRound == 0){
          this.crtRound = this.crtRound + 1;
          if(!this.UnFinishRound()){
            return;
          }
          this.nxtNodeRound = 0;
          target = this.navWpList[this.nxtNodeRound];
        }else{
          this.nxtNodeRound = this.nxtNodeRound - 1;  
          target = this.navWpList[this.nxtNodeRound];
        }
      }
      this.nxtThinkTime = Time.realtimeSinceStartup + thinkInterval;
      sm.GetComponent<NavCtrl>().BeginNav(target);
    }
    // Periodically re-issuing the current node keeps navigation going even when no node was
    // reached.
    if(this.nxtThinkTime == null || Time.realtimeSinceStartup > this.nxtThinkTime){
      this.nxtThinkTime = Time.realtimeSinceStartup + thinkInterval;
      sm.GetComponent<NavCtrl>().BeginNav(this.navWpList[this.nxtNodeRound]);
    }
    sm.GetComponent<NavCtrl>().UpdateNav();
  }
}
