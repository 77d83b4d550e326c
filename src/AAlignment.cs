/// <summary>
/// Alignment choices: None (zero), four corners, and top or bottom middle.
/// </summary>
public enum AAlignment
{
    None = 0,
    LeftTop,
    RightTop,
    LeftBot,
    RightBot,
    MiddleTop,
    MiddleBot,
}
