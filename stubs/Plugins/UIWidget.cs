// Stand-in for NGUI's UIWidget: a sized, coloured element of the 2D UI; holds its state, draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public Vector2 localSize { get { return new Vector2(width, height); } }
}
