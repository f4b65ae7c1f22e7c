/*
 * Pointer input as boards hand it to filters and modes: the device id (-1 for the mouse), its
 * kind, the position and stylus points in slide coordinates, the WPF event it came from and the
 * element under it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Framework
{
    /// <summary>
    /// 设备输入的参数。
    /// </summary>
    public class DeviceInputEventArgs : EventArgs
    {
        private readonly StylusPointCollection _stylusPoints;

        /// <summary>
        /// 创建设备输入参数。
        /// </summary>
        public DeviceInputEventArgs(int id, DeviceType type, Point position, StylusPointCollection stylusPoints,
            InputEventArgs originEventArgs, Element element)
        {
            Id = id;
            Type = type;
            Position = position;
            _stylusPoints = stylusPoints;
            OriginEventArgs = originEventArgs;
            Element = element;
        }

        /// <summary>
        /// 设备标识，鼠标为 -1。
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// 设备类型。
        /// </summary>
        public DeviceType Type { get; }

        /// <summary>
        /// 相对当前幻灯片的位置。
        /// </summary>
        public Point Position { get; }

        /// <summary>
        /// 原始的 WPF 输入事件参数。
        /// </summary>
        public InputEventArgs OriginEventArgs { get; }

        /// <summary>
        /// 设备下方的元素，没有时为 null。
        /// </summary>
        public Element Element { get; }

        /// <summary>
        /// 获取相对当前幻灯片的触笔点，至少有一个点。
        /// </summary>
        public StylusPointCollection GetStylusPoints() => _stylusPoints;
    }

    /// <summary>
    /// 传递给模式和筛选器的设备输入参数。
    /// </summary>
    public class ModeInputEventArgs : DeviceInputEventArgs
    {
        /// <summary>
        /// 创建模式输入参数。
        /// </summary>
        public ModeInputEventArgs(int id, DeviceType type, Point position, StylusPointCollection stylusPoints,
            InputEventArgs originEventArgs, Element element)
            : base(id, type, position, stylusPoints, originEventArgs, element)
        {
        }
    }
}
