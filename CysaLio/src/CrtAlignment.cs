/*
 * Twelve alignment choices: top, middle or bottom by side, plus plain Center, Left, Right.
 */
namespace CysaLio
{
    public enum CrtAlignment
    {
        BottomCenter,
        BottomLeft, 
        BottomRight,
        Center, 
        Left,
        MiddleCenter,
        MiddleLeft,
        MiddleRight,
        Right,
        TopCenter,
        TopLeft,
        TopRight
    }
}
