/*
 * Runs one pipeline of AI states as a stack whose top is crtState and whose bottom is the base
 * state. OnUpdate gives priority to an active global state, then to global conditions that may
 * start one, then to the current state while it can maintain. Otherwise it asks the machine for a
 * successor. A false return tells NewAIStateMachine to build a new pipe.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class Pipe {
    public NewAIStateMachine sm;
    public NewAIState crtState;
    public List<NewAIState> mStack = new List<NewAIState>();
    public string tag;
    private NewAIState globalState;
    private List<GlobalStateCondition> globalConditions = new List<GlobalStateCondition>();
    /// <summary>
    /// Returns false only when state is at the bottom of the stack, so the base state is paused
    /// under a successor rather than replaced.
    /// </summary>
    public bool IsStateChangeable(NewAIState state, NewAIState newState) {
        if (mStack.Count >= 1 && mStack[0] == state) {
            return false;
        }
        return true;
    }
    public void OnInit(NewAIState initState) {
        crtState = initState;
        crtState.pp = this;
        mStack.Add(crtState);
        initState.OnEnter(null);
		// Each call appends the three conditions again, so calling OnInit once per pipe keeps each
		// condition listed once; they are tested in this order.
		InitGlobalStates ();
    }
	void InitGlobalStates(){
		globalConditions.Add (NewAIDesc.Global_IntoFleeCheck);
		globalConditions.Add (NewAIDesc.Global_CheckAttackPlayer);
		globalConditions.Add (NewAIDesc.Global_IntoHitBubbleCheck);
	}
    public bool OnUpdate() {
        if (mStack == null || mStack.Count <= 0) {
            return false;
        }
        if (crtState == null)
            return false;
        if (crtState.bStopped) {
            crtState = null;
            return false;
        }
       
        // While a global state can maintain, only it is updated and the stack is left alone; once
        // it cannot, it exits and the conditions are tested again in this same tick.
        if(globalState != null){
            if (globalState.CanMaintain()){
                globalState.OnUpdate();
                return true;
            } else {
                globalState.OnExit();
                globalState = null;
            }
        }
        for (int i = 0; i < globalConditions.Count; ++i) {
            TransitionOutContext res = globalConditions[i](sm.gameObject);
            // The first condition whose flag is set wins, and its toTag selects the state type to
            // create.
            if(res != null && res.flag){
                globalState = Activator.CreateInstance(NewAIDesc.tag2Type[res.toTag]) as NewAIState;
                globalState.sm = sm;
                globalState.pp = this;
                globalState.tag = res.toTag;
                TransferData tData = new TransferData();
                tData._dict = res.data._dict;
                globalState.Init(tData,res.data);
                globalState.OnEnter(tData);
                return true;
            }
        }
        if (crtState.CanMaintain()) {
            crtState.OnUpdate();
            return true;
        }
        CheckForceMoveTo();
        NewAIState newState = sm.GetNewAIState(PipeTag, crtState);
        if (newState != null) {
            newState.pp = this;
            // Over a non-base state the top is swapped, and the old state's exit data goes to the
            // new state's OnEnter.
            if (IsStateChangeable(crtState, newState)) {
                NewAIState oldState = crtState;
                mStack.RemoveAt(mStack.Count - 1);
                mStack.Add(newState);
                crtState = mStack[mStack.Count - 1];
                crtState.OnEnter(oldState.OnExit());
            } else {
                // Over the base state the new state is pushed and the base is paused, so the base
                // can later resume with its successor's exit data.
                NewAIState oldState = crtState;
                mStack.Add(newState);
                crtState = mStack[mStack.Count - 1];
                crtState.OnEnter(oldState.OnPause());
            }
        } else {
            if(crtState.CanMaintain()){
                crtState.OnUpdate();
            }else if (crtState == mStack[0]) {
                crtState.OnExit();
                crtState = null;
            } else {
                // Otherwise the top is popped and the state below resumes with the exiting state's
                // data.
                NewAIState oldState = crtState;
                mStack.RemoveAt(mStack.Count - 1);
                crtState = mStack[mStack.Count - 1];
                crtState.OnResume(oldState.OnExit());
            }
        }
        return true;
    }

    public string PipeTag{
        get{
            return tag;
        }
    }

	/// <summary>
	/// When at least maxForceMoveToNumber characters are within maxForceMoveToDistance, flags
	/// random unflagged blackboards until forceMoveNumber carry forceMoveTo; otherwise it clears
	/// this character's own flag.
	/// </summary>
	private void CheckForceMoveTo(){
		var bb = sm.blackBoard;
		if (!bb) {
			return;
		}
		float distance = bb.maxForceMoveToDistance;
		var refList = CharacterArray.GetRangeCharacters (sm.gameObject, distance);
		if(refList.Count >= bb.maxForceMoveToNumber){
			int alreadyExistsForceNumber = bb.forceMoveTo ? 1 : 0;
			List<AIBlackBoard> notForcePlayers = new List<AIBlackBoard> ();
			if (!bb.forceMoveTo) {
				notForcePlayers.Add (bb);
			}

			for(int i = 0;i < refList.Count;++i){
				AIBlackBoard nbb = refList[i].m_object.GetComponent<AIBlackBoard>();
				if(nbb){
					if(nbb.forceMoveTo){
						alreadyExistsForceNumber++;
					}else{
						notForcePlayers.Add(nbb);
					}
				}
			}
			if (alreadyExistsForceNumber == bb.forceMoveNumber) {
				return;
			}
			if (notForcePlayers.Count < 1) {
				return;
			}
			// With forceMoveNumber 2 and 1 already flagged, one random candidate is flagged; if
			// more than forceMoveNumber are flagged, the bound is negative and nothing changes.
			for (int i = 0; i < bb.forceMoveNumber - alreadyExistsForceNumber && notForcePlayers.Count > 0; ++i) {
				int rand = UnityEngine.Random.Range (0, notForcePlayers.Count);
				notForcePlayers[rand].forceMoveTo = true;
				notForcePlayers.RemoveAt (rand);
			}
		}else{
			bb.forceMoveTo = false;
		}
	}
}
