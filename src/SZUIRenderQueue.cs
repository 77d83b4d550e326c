using UnityEngine;

// Changes the material's render queue. This is useful if you have a dynamic atlas and its materials do not have the correct value set.
// If you set the render queue in the material, you can use this script to update it at runtime. Can't just set the queue in the script,
// because the script won't be executed if it's not in the scene when you hit play. Material, as an asset, will retain its settings between
// editor sessions, making it a better choice.

[ExecuteInEditMode]
public class SZUIRenderQueue : MonoBehaviour
{
	public bool runOnlyOnce = false;
	public int renderQueue = 3000;

	/// <summary>
	/// Applies once at Start so the queue is set even if Update never runs.
	/// </summary>
	void Start () { Update(); }

	void Update()
	{
		if (GetComponent<Renderer>() != null && GetComponent<Renderer>().sharedMaterial != null)
		{
			// Writes to the shared material, so every renderer using it gets this queue.
			GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueue;
		}

		// In edit mode it keeps running every Update; only in play mode does runOnlyOnce stop it.
		if (runOnlyOnce && Application.isPlaying) enabled = false;
	}
}
