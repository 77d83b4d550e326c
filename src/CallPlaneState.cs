/*
 * On entry, asks PlaneMgr for a plane when the character isn't already moving candy and its
 * inventory allows a call. The state then lasts while isMovingCandy stays true, ending early if
 * the character is dead or taking damage.
 */
using UnityEngine;

public class CallPlaneState : NewAIState {

  public CallPlaneState () {
  }

  public override void OnInitHook (TransferData tfData, TransitionOutData transData) {
  }

  public override bool CanMaintainHook () {
    NewAIStateMachine curSM = pp.sm;
    // Death or damage ends the state before the candy flag is consulted.
    if(curSM == null || this.BeAttacted()){
      return false;
    }
    CharacterStatus cStatus = curSM.GetComponent<CharacterStatus>();
    return cStatus.isMovingCandy;
  }

  private bool BeAttacted(){
    CharacterSystem cSystem = pp.sm.GetComponent<CharacterSystem>();
    if(cSystem.IsDead){
      return true;
    }
    CharacterStatus cStatus = pp.sm.GetComponent<CharacterStatus>();
    return cStatus.inDamage;
  }

  public override void OnEnterHook (TransferData tfData) {
    NewAIStateMachine curSM = pp.sm;
    if(curSM != null){
      CharacterStatus cStatus = curSM.GetComponent<CharacterStatus>();
      CharacterInventory cInventory = curSM.GetComponent<CharacterInventory>();
      if(cStatus != null && !cStatus.isMovingCandy && cInventory.ableCallPlane()){
        PlaneMgr.Inst.ReqestPlane(curSM.gameObject);
      }
    }
  }

  public override void OnUpdateHook () {
  }
}
