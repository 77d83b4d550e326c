/*
 * Supplies fixed AI tuning numbers through getter-only properties, a few inspector-editable
 * values, and fields for per-agent runtime state. On Start it gathers every FleePoint in the scene
 * into fleePoints and starts a repeating timer that lowers attackNumber by one every 1.5 seconds,
 * never below zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIBlackBoard : MonoBehaviour
{

	/// <summary>
	/// This is the only tunable source for agentPriorityForNormal; the other avoidance priorities
	/// are fixed constants (chase 99, bubble 0).
	/// </summary>
	public int oriAvoPriority = 50;
	public int maxAttackNumber = 3;
	/// <summary>
	/// Start appends the scene's FleePoints to whatever this list already holds, without checking
	/// for entries already present; the capacity of 10 is only a starting size.
	/// </summary>
	public List<FleePoint> fleePoints = new List<FleePoint>(10);
	
	public float attackive {
		get {
			return 0.5f;
		}
	}
	public float moveRange {
		get {
			return 20.0f;
		}
	}
	public float attackRange {
		get {
			return 10.0f;
		}
	}
	public int attackLasting {
		get {
			return 2;
		}
	}
	public float hitBubbleThinkInterval {
		get {
			return 0.0f;
		}
	}
	public float fleeBreakRadio {
		get {
			return 0.3f;
		}
	}
	public float evadeRange {
		get {
			return 5.0f;
		}
	}
	public float evadeRadio {
		get {
			return 3.0f;
		}
	}

	public int numToEvade {
		get {
			return 1;
		}
	}
	
	public float agentRadiusForEvade {
		get {
			return 1.5f;
		}
	}

	public float agentRadiusForNormal {
		get {
			return 0.5f;
		}
	}
	public int agentPriorityForChase {
		get {
			return 99;
		}
	}
	
	public int agentPriorityForNormal {
		get {
			return oriAvoPriority;
		}
	}
	public int agentPriorityForBubble {
		get {
			return 0;
		}
	}

	[Space]
	public float PlaneDist = 10.0f;
	public float minEnemyCount = 1.0f;

	[Space]
	public float candyTreeDist = 5.0f;

	[Space]
	public float attackPlayerDist = 20.0f;

	//Run Time
	public bool forceMoveTo;
	public int attackNumber;
	public bool AtSafeArea;
	public float? moveEndTime;
	public GameObject lastAttackObj;
	public int forceMoveNumber {
		get {
			return 2;
		}
	}
	
	public int maxForceMoveToNumber {
		get {
			return 2;
		}
	}
	
	public float maxForceMoveToDistance {
		get {
			return 12.0f;
		}
	}

	// Use this for initialization
	void Start () {
		FleePoint[] fps = GameObject.FindObjectsOfType<FleePoint>();
		for(int i = 0;i < fps.Length;i++){
			fleePoints.Add(fps[i]);
		}

		// AttackNumberReduce is called by name, so renaming it breaks this call because the string
		// is not checked at compile time; the first call runs at once, then every 1.5 s.
		InvokeRepeating("AttackNumberReduce",0.0f,1.5f);
	}
	
	void AttackNumberReduce(){
		// Example: attackNumber 2 reaches 0 after two ticks and then stays at 0.
		attackNumber = Mathf.Max(0,attackNumber - 1);
	}

}
