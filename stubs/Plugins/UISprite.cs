// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas, with a fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    [SerializeField] float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
