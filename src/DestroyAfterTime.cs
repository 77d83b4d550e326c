/*
 * Destroys its own game object lifetime seconds after Start, through a delayed Invoke.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
	public float lifetime;

	void Start()
	{
        Invoke("DestroyMe", lifetime);
	}

	void DestroyMe()
	{
		Destroy(this.gameObject);
	}
}
