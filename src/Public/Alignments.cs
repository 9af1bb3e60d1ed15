/*
 * Two enums name how two ducts line up: six single-axis choices, and the nine two-axis
 * combinations plus None, which is the enum's default value.
 */
namespace WelviVio.Public
{
    /// <summary>
    /// 两风管的对齐方式
    /// </summary>
    public enum Alignments
    {
        Top,
        Bottom,
        VerticalMiddle,
        Left,
        Right,
        HorizontalMiddle,
    }

    /// <summary>
    /// 竖直与水平对齐方式组合成的九种对齐方式
    /// </summary>
    public enum NineAlignments
    {
        None,
        TopLeft,
        TopRight,
        TopMiddle,
        BottomLeft,
        BottomRight,
        BottomMiddle,
        MiddleLeft,
        MiddleRight,
        MiddleMiddle,
    }
}
