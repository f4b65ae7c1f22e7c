/*
 * Describes one selection-tool erase. The constructor fixes the kind, and internal setters let
 * this assembly fill the matching data: a tapped point for Point, a rectangle for Rect and a lasso
 * geometry for Path.
 */
using System.Windows;
using System.Windows.Media;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>选择工具擦除事件参数</summary>
    public class SelectionEraseEventArgs : OperationSynchronousEventArgs
    {
        /// <summary>选择工具擦除事件参数</summary>
        public SelectionEraseEventArgs(SelectionEraseType type)
        {
            // EraseType has no setter, so the kind cannot change after construction; the other
            // properties stay at their defaults until set internally.
            EraseType = type;
        }

        /// <summary>设备类型</summary>
        public DeviceType DeviceType { get; internal set; }

        /// <summary>轻点擦除的坐标点</summary>
        public Point TappedPosition { get; internal set; }

        /// <summary>框选擦除的矩形</summary>
        public Rect ContainedBounds { get; internal set; }

        /// <summary>框选擦除的轨迹区域</summary>
        public Geometry ContainedGeometry { get; internal set; }

        /// <summary>擦除类型</summary>
        public SelectionEraseType EraseType { get; }

        /// <summary>选择工具擦除类型</summary>
        public enum SelectionEraseType
        {
            /// <summary>击点擦除</summary>
            Point,
            /// <summary>框选擦除</summary>
            Rect,
            /// <summary>套索擦除</summary>
            Path
        }
    }
}
