// Stand-in for NGUI's UISpriteData: one sprite entry of an atlas.
[System.Serializable]
public class UISpriteData
{
    public string name;
}
