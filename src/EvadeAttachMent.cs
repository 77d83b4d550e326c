/*
 * Holds evade data for a state: the pose the state last recorded, and a move flag that
 * ConsumeMoveTrigger reads and clears so each setting is seen once.
 */
using UnityEngine;

public class EvadeAttachMent {
  public NewAIState aiState;
  public bool hasMove = false;
  public Quaternion  oldRot;
  public Vector3  oldPos;
  public void Init() {
  }
  public void OnUpdate() {
  }
  public bool ConsumeMoveTrigger() {
    bool result = this.hasMove;
    this.hasMove = false;
    return result;
  }
}
