// Stand-in for NGUI's UILabel: a text widget; holds its text, draws nothing.
public class UILabel : UIWidget
{
    public enum Overflow { ResizeFreely, ResizeHeight }

    public string text = "";
    public Overflow overflowMethod;
}
