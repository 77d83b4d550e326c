// Stand-in for NGUI's UIProgressBar: a bar whose value is kept in 0..1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public UIWidget backgroundWidget;
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
