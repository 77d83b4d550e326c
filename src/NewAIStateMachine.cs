/*
 * Drives the state pipeline for one character. On each Update it ticks the current Pipe; when
 * there is none, or the pipe reports it has ended, it builds a new one from the first
 * PipeLineMetaData entry. That entry's position is aimed at a random flee point from the
 * AIBlackBoard, and its base state is created through NewAIDesc. PickleTag and GetNewAIState form
 * the key NewAIDesc uses to choose a state's successor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
[Serializable]
public class PipeLineMetaData{
	/// <summary>
	/// 该pipeline的标记
	/// </summary>
	public string tag;
	/// <summary>
	/// 基础状态的标志类型
	/// </summary>
	public string baseStateTag;
	/// <summary>
	/// 状态机的自由输入参数1:巡逻路径
	/// </summary>
	public List<Vector3> wps = new List<Vector3>();
	/// <summary>
	/// 状态机的自由输入参数2:位置
	/// </summary>
	public Vector3 pos = Vector3.zero;
	/// <summary>
	/// 状态机的自由输入参数3:参数
	/// </summary>
	public int round = -1;
	/// <summary>
	/// 状态机的自由输入参数4:计数类
	/// </summary>
	public WayPointMode deltaMode = WayPointMode.FIRST_DELTA;
	/// <summary>
	/// Packs the four inputs under NewAIDesc's key constants; the result is handed to the base
	/// state's Init.
	/// </summary>
	public TransitionOutData GetTOD(){
		TransitionOutData tod = new TransitionOutData ();
		tod._dict.Add (NewAIDesc.TDC_POSITION, pos);
		tod._dict.Add (NewAIDesc.TDC_WP, wps);
		tod._dict.Add (NewAIDesc.TDC_ROUND,round);
		tod._dict.Add (NewAIDesc.TDC_DELTA_WP,deltaMode);
		return tod;
	}
}
public class NewAIStateMachine : MonoBehaviour {
	[HideInInspector]
	public AIBlackBoard blackBoard;
	[HideInInspector]
	public CharacterHUD cHud;
	public int index;
	public Pipe crtPipe;
	public string AvatarTag{
		get{
			return "AvatarTag";
		}
	}
	public string StageTag{
		get{
			return "StageTag";
		}
	}
	/// <summary>
	/// Both tags are constant, so "patrol" gives "AvatarTag_StageTag_patrol".
	/// </summary>
	public string PickleTag(string pipeLineTag){
		return AvatarTag + "_" + StageTag + "_" +pipeLineTag;
	}
	public NewAIState GetNewAIState(string pipeLineTag,NewAIState state,EventTriggerType etType = EventTriggerType.ET_UPDATE,Dictionary<string,object> data = null)
	{
		return NewAIDesc.TryGetNextType (PickleTag(pipeLineTag), etType, state.tag,this,data);
	}
	/// <summary>
	/// 该行为树的schema
	/// </summary>
	public List<PipeLineMetaData> mPipeLineData = new List<PipeLineMetaData>();

	void Awake ()
	{
		// A pre-increment of the shared static counter: the first machine to wake gets 1, the next
		// gets 2.
		index = ++counter;
		FillPipieLine ();
	}
	private void FillPipieLine(){

	}
	void Update () {
		// The component references are looked up whenever they are still missing.
		if (!cHud)
			cHud = GetComponent<CharacterHUD>();
		if (!blackBoard)
			blackBoard = GetComponent<AIBlackBoard> ();


		bool pipeRunning = true;
		// A new pipe is built when there is none or the current one reports it ended. pipeRunning is
		// assigned only by the second test.
		if (crtPipe == null || (pipeRunning = crtPipe.OnUpdate ()) == false) {
			if (mPipeLineData.Count > 0) {
				// The int overload excludes the upper bound, so rand indexes a valid flee point
				// whenever the list is non-empty.
				int rand = UnityEngine.Random.Range (0, blackBoard.fleePoints.Count);
				mPipeLineData[0].pos = blackBoard.fleePoints[rand].Point;


				// The pipe needs sm set before OnInit, because its OnUpdate reads sm's gameObject
				// and blackBoard.
				crtPipe = new Pipe ();
				crtPipe.tag = mPipeLineData[0].tag;
				crtPipe.sm = this;
				NewAIState state = NewAIDesc.GenNextType (mPipeLineData [0].baseStateTag, this);
				state.Init (null, mPipeLineData [0].GetTOD ());
				crtPipe.OnInit (state);
			}
		}
	}
	public static int counter = 0;
	void OnDrawGizmos(){


	}
}
