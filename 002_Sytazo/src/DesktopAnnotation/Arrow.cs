/*
 * Enumerations for which way an arrow points and whether it sits centred or shifted to the left or
 * right.
 */
using System.Windows;

namespace DesktopAnnotation
{
    /// <summary>
    /// 箭头朝向
    /// </summary>
    public enum ArrowOrientation
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3
    }

    /// <summary>
    /// 箭头偏移
    /// </summary>
    public enum ArrowAlignment
    {
        Center = 0,
        Left = 1,
        Right = 2
    }
}
