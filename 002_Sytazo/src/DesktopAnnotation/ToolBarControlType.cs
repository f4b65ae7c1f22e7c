/*
 * Identifies which side a toolbar control is on: left (0) or right (1).
 */
namespace DesktopAnnotation
{
    public enum ToolBarControlType
    {
        Left = 0,
        Right = 1,
    }
}
