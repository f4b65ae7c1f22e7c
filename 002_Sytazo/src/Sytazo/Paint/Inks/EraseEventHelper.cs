/*
 * Static hub that delivers eraser start, running and complete notifications, plus selection-tool
 * erases, to subscribers. The internal On methods are the only raisers, and each forwards sender
 * and args unchanged to the handlers attached at that moment. Because the events are static, a
 * subscriber stays attached across every board until it unsubscribes, and nothing here enforces
 * the order of phases.
 */
using System;
using System.ComponentModel;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Inks.Hardware.RawTouchEngine;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>有关<see cref="EraseEventArgs"/>类的事件辅助操作</summary>
    public static class EraseEventHelper
    {
        /// <summary>For internal using, do not use.</summary>
        [Obsolete("耦合EasiNet，在解决完冲突删除")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool IsReady => IsReadyInvoker.Invoke();

        /// <summary>For internal using, do not use.</summary>
        [Obsolete("耦合EasiNet，在解决完冲突删除")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Func<bool> IsReadyInvoker { private get; set; }

        /// <summary>
        /// 橡皮擦擦除事件
        /// </summary>
        public static event EventHandler<EraseStartEventArgs> EraseStart;

        /// <summary>
        /// 橡皮擦擦除过程
        /// </summary>
        public static event EventHandler<EraseRunningEventArgs> EraseRunning;

        /// <summary>
        /// 橡皮擦擦除完成
        /// </summary>
        public static event EventHandler<EraseCompleteEventArgs> EraseComplete;

        /// <summary>
        /// 发生橡皮擦擦除事件
        /// </summary>
        internal static void OnEraseStart(object sender, EraseStartEventArgs args)
        {
            // The null-conditional call makes raising with no subscribers a no-op; handlers run
            // synchronously on the caller's thread, so an exception in one skips the rest and
            // reaches the eraser code.
            EraseStart?.Invoke(sender, args);
        }

        /// <summary>
        /// 发生橡皮擦擦除过程事件
        /// </summary>
        internal static void OnEraseRunning(object sender, EraseRunningEventArgs args)
        {
            EraseRunning?.Invoke(sender, args);
        }

        /// <summary>
        /// 发生橡皮擦擦除完成事件
        /// </summary>
        internal static void OnEraseComplete(object sender, EraseCompleteEventArgs args)
        {
            EraseComplete?.Invoke(sender, args);
        }

        /// <summary>选择工具擦除事件</summary>
        public static event EventHandler<SelectionEraseEventArgs> SelectionEraseInvoked;

        /// <summary>触发选择工具擦除事件</summary>
        internal static void OnSelectionEraseInvoked(object sender, SelectionEraseEventArgs args)
        {
            // The args' EraseType tells the handler whether TappedPosition, ContainedBounds or
            // ContainedGeometry describes the erased area.
            SelectionEraseInvoked?.Invoke(sender, args);
        }
    }
}
