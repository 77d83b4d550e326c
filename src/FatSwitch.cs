/// <summary>
/// Encodes the bubble phase with two flags: begin alone means fatting, both together mean the
/// effect has been shown, and neither means idle.
/// </summary>
public class FatSwitch
{
    private bool m_begin = false;
    private bool m_end = false;

    public bool begin { get { return m_begin; } set { m_begin = value; } }
    public bool end { get { return m_end; } set { m_end = value; } }

    public bool hasShownFatSFX { get { return begin == true && end == true; } }
    public bool isFatting { get { return begin == true && end == false; } }
}
