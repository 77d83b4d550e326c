/*
 * Marks a scene object as a respawn point. Awake records its position and registers it with
 * SmallMonsterResurgentManager, OnDestroy unregisters it, and a gray gizmo marks it in the editor.
 */
using UnityEngine;
/**
 * 功能：用于听书模式 小怪复活的检查点
 * */
public class SmallMonsterResurgent : MonoBehaviour
{
	public Vector3 m_position;
	public GameObject m_object;

	void Awake()
	{
		m_object = gameObject;
		// The position is read once here, so later moves of the object are not seen by the
		// manager.
		m_position = m_object.transform.position;

		SmallMonsterResurgentManager.AddResurgent(this);
	}
	
	void OnDestroy()
	{
		SmallMonsterResurgentManager.Remove(this);
	}

	void OnDrawGizmos() { 
		Gizmos.color = Color.gray;
		Gizmos.DrawSphere(transform.position, 0.5f);
	}
}
