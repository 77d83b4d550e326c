// Stand-in for NGUI's UIScrollView: the parent of a scrolled area (scrolling is not drawn).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
