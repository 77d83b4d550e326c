// Stand-in for NGUI's UITexture: a widget showing a texture.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
