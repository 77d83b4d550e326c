using UnityEngine;


/// <summary>
/// Base of every state a Pipe stacks. Init runs once, then OnEnter, OnUpdate on each tick, OnPause
/// and OnResume around a push, and OnExit when popped. Subclasses override only the Hook methods.
/// </summary>
public abstract class NewAIState
{
	/// <summary>
	/// 标记自己处于何种状态,eg:chase,flee,move,etc...
	/// </summary>
	public string tag;
	/// <summary>
	/// 小状态机中每一种状态当有多种实例时的tag,默认情况同上tag
	/// </summary>
	public string tagInstance;//实例tag
	/// <summary>
	/// 该状态所属的pipeline
	/// </summary>
	public Pipe pp;
	/// <summary>
	/// 唯一标识自己的id
	/// </summary>
	public long id;
	/// <summary>
	/// 当后续加入多个pipeline且这些pipeline之间有优先级时使用
	/// </summary>
	public int priority = 0;
	/// <summary>
	/// 全局唯一id
	/// </summary>
	public static long nxtId = 0L;
	/// <summary>
	/// 该状态在小状态机栈中init时的时间,进过删除,推入,暂停,继续后这个变量不变
	/// 用于表示该状态状态机中有多长时间未改变栈中该实例了
	/// </summary>
	public float? startTime;
	/// <summary>
	/// 该状态进入栈中最近的时间,进过 推入 暂停,退出时会改变
	/// </summary>
	public float? enterTime;
	/// <summary>
	/// 该实例最近改变的总共时间,进过删除,推入,暂停,继续后这个变量会被改变
	/// 用于表示该状态工作了多长时间了
	/// </summary>
	public float? runningTime = 0f;
	/// <summary>
	/// 是否被暂停,当暂停的时候该实例的active属性为false
	/// </summary>
	public bool bPaused;
	/// <summary>
	/// 是否被删除,当被删除的时候该实例的该状态从栈中移除
	/// </summary>
	public bool bStopped;
	/// <summary>
	/// 指向状态栈中的状态机数据元
	/// 通过PipeData可以访问行为树的小状态机数据
	/// </summary>
	public NewAIStateMachine sm;
	public EvadeAttachMent attachMentEvade;
	/// <summary>
	/// 当前状态选择的对象
	/// </summary>
	public GameObject target;

	/// <summary>
	/// 检查该实例是否能继续下去
	/// Warning:该函数每帧都检查,ex:ifInRange ,若需要递增的计数应该在OnUpdate中进行,参见SearchTarget
	/// </summary>
	/// <returns>是否能继续存在</returns>
	public bool CanMaintain(){
		// A stopped state can never maintain again, whatever the hook says.
		if(bStopped)
			return false;
		return CanMaintainHook ();
	}
	public virtual bool CanMaintainHook(){
		return true;
	}
	/// <summary>
	/// 唯一一次创建该实例,接受前后状态的数据
	/// </summary>
	/// <param name="tfData">Tf data.</param>
	/// <param name="transData">Trans data.</param>
	public  void Init(TransferData tfData,TransitionOutData transData){
		// nxtId is static and shared by every state type, so ids are unique across all pipes in a
		// run.
		id = nxtId++;
		startTime = Time.realtimeSinceStartup;
		OnInitHook (tfData,transData);
		// This runs after OnInitHook, so the hook cannot rely on attachMentEvade yet.
		attachMentEvade = NewAIDesc.GetEvadeAttachMent (this);
	}
	/// <summary>
	/// 被压入栈时
	/// </summary>
	/// <param name="tfData">Tf data.</param>
	public void OnEnter(TransferData tfData){
		enterTime = Time.realtimeSinceStartup;
		OnEnterHook (tfData);
	}
	/// <summary>
	/// 被弹出栈时
	/// </summary>
	public TransferData OnExit(){
		runningTime += (Time.realtimeSinceStartup - enterTime);
		// From here CanMaintain returns false and OnUpdate does nothing.
		bStopped = true;
		return OnExitHook ();
	}
	/// <summary>
	/// 行为树每次滴答时进行
	/// </summary>
	public void OnUpdate(){
		// Paused or stopped states skip both the AIStateInfo refresh and the hook.
		if(bPaused || bStopped)
			return;
		Pipe pipe = pp;
		if(pipe != null){
			// The local sm shadows the field and is the owning pipe's machine.
			NewAIStateMachine sm = pipe.sm;
			if(sm != null){
				AIStateInfo info = sm.GetComponent<AIStateInfo>();
				if(info != null)
					info.UpdateInfo(this);
			}
		}
		OnUpdateHook();
	}
	/// <summary>
	/// 在暂停以后恢复时
	/// </summary>
	/// <param name="tfData">Tf data.</param>
	public void OnResume(TransferData tfData){
		bPaused = false;
		// enterTime restarts here, so the next pause or exit measures only the time since
		// resuming.
		enterTime = Time.realtimeSinceStartup;
		OnResumeHook (tfData);
	}
	/// <summary>
	/// 被暂停时
	/// </summary>
	public TransferData OnPause(){
		bPaused = true;
		runningTime += (Time.realtimeSinceStartup - enterTime);
		return OnPauseHook ();
	}
	/// <summary>
	/// 用于覆盖OnInit函数
	/// </summary>
	/// <param name="tfData">Tf data.</param>
	/// <param name="transData">Trans data.</param>
	public virtual void OnInitHook(TransferData tfData,TransitionOutData transData){}
	/// <summary>
	/// 用于覆盖OnEnter函数
	/// </summary>
	/// <param name="tfData">Tf data.</param>
	public virtual void OnEnterHook(TransferData tfData){}
	/// <summary>
	/// 用于覆盖OnExit函数
	/// </summary>
	public virtual TransferData OnExitHook(){
		// The default hands the next state an empty TransferData rather than null.
		return new TransferData ();
	}
	/// <summary>
	/// 用于覆盖OnUpdate函数
	/// </summary>
	public virtual void OnUpdateHook(){}
	/// <summary>
	/// 用于覆盖OnResume函数
	/// </summary>
	/// <param name="tfData">Tf data.</param>
	public virtual void OnResumeHook(TransferData tfData){}
	/// <summary>
	/// 用于覆盖OnPause函数
	/// </summary>
	public virtual TransferData OnPauseHook(){
		return new TransferData ();
	}
}
