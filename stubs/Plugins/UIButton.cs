// Stand-in for NGUI's UIButton: marks a pressable widget; presses arrive through UIEventListener.Press.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
