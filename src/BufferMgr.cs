/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class BufferMgr : MonoBehaviour
{
    void Start ()
    {
	}
	
	void Update ()
	{
	}
}
