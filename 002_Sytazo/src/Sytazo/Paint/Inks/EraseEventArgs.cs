/*
 * Defines the arguments passed with erase notifications. OperationSynchronousEventArgs is the
 * shared base and carries the slide the erase is bound to. EraseEventArgs adds the eraser handler
 * and an integer rectangle. The start and running classes add nothing, so a handler tells the
 * phase apart only by the concrete type. The selection-tool class instead carries the ids of the
 * deleted strokes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Framework;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 擦除事件，主要是对Erase的Element合并Op分辨用。
    /// </summary>
    public class OperationSynchronousEventArgs : EventArgs
    {
        [Obsolete("耦合EasiNet业务")]
        public Action<object> LocalOperation { get; set; }

        /// <summary>
        /// 绑定页面，解耦global state 之前保留，用来标志用
        /// </summary>
        public Slide AttachedSlide { get; set; }
    }

    /// <summary>
    /// 根据橡皮类型进行分类，目前应该就是客户端的事件类型
    /// </summary>
    [PublicAPI]
    public abstract class EraseEventArgs : OperationSynchronousEventArgs
    {
        /// <summary>
        /// 区分是选择橡皮还是普通橡皮
        /// </summary>
        public EraserHandler CurrentEraser { get; set; }

        /// <summary>
        /// X, Y, Width and Height are plain integers with no unit or check here; the code that
        /// raises the event decides what they hold.
        /// </summary>
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    /// <remarks >
    /// 作为选择工具擦除的操作参数，继承于OperationSynchronousEventArgs</remarks>
    public class SelectEraseOperationSynchronousEventArgs : OperationSynchronousEventArgs
    {
		/// <summary>
		/// Ids of the removed strokes; the list is null until the raiser assigns one.
		/// </summary>
		public List<string> DeletedInkIdList { get; set; }
	}

    /// <inheritdoc />
    /// <summary>
    /// 橡皮擦擦除事件
    /// </summary>
    public class EraseStartEventArgs : EraseEventArgs
    {
    }

    /// <inheritdoc />
    /// <summary>
    /// 橡皮擦擦除过程
    /// </summary>
    public class EraseRunningEventArgs : EraseEventArgs
    {
    }
}
