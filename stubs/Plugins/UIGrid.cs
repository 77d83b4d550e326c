// Stand-in for NGUI's UIGrid: the parent of a grid of items (layout is not drawn).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
}
