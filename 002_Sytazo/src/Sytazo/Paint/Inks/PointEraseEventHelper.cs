/*
 * Static relay for the point-erase phases (started, erasing, completed, canceled) and for
 * operation-synchronisation messages. Each internal On method reads the delegate once through ?.
 * and invokes it, so an unset delegate is skipped.
 */
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Framework;
using System;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 油漆桶擦除事件(点清除）
    /// </summary>
    [PublicAPI]
    public static class PointEraseEventHelper
    {
        /// <summary>
        /// 发起擦除前事件
        /// </summary>
        public static EventHandler<SelectEventArgs> PointEraseStartedEvent;

        /// <summary>
        /// 发起擦除中事件
        /// </summary>
        public static EventHandler<SelectEventArgs> PointErasingEvent;

        /// <summary>
        /// 擦除完成
        /// </summary>
        public static EventHandler<SelectEventArgs> PointEraseCompletedEvent;

        /// <summary>
        /// 取消擦除事件
        /// </summary>
        public static EventHandler<SelectEventArgs> PointEraseCancelEvent;

        /// <summary>
        /// 做擦除同步事件发出的参数，包含操作（Operation）
        /// </summary>
        public static event EventHandler<OperationSynchronousEventArgs> OperationSynchronous;

        /// <inheritdoc cref="OperationSynchronous"/>
        /// <summary> 为做擦除操作同步的参数设置操作（operation） </summary>
        internal static void OnOperationSynchronous(object sender, OperationSynchronousEventArgs args)
        {
            // This is a real event, typed to the base args, so a subscriber may receive any
            // subclass, such as SelectionEraseEventArgs, and must test the type.
            OperationSynchronous?.Invoke(sender, args);
        }

        /// <inheritdoc cref="PointEraseStartedEvent"/>
        internal static void OnPointEraseStarted(object sender, SelectEventArgs e)
        {
            // The four phase members are public delegate fields, not events, so outside code can
            // also invoke or overwrite them; subscribe with += so earlier handlers stay attached.
            PointEraseStartedEvent?.Invoke(sender, e);
        }

        /// <inheritdoc cref="PointErasingEvent"/>
        internal static void OnPointErasing(object sender, SelectEventArgs e)
        {
            PointErasingEvent?.Invoke(sender, e);
        }

        /// <inheritdoc cref="PointEraseCompletedEvent"/>
        internal static void OnPointEraseCompleted(object sender, SelectEventArgs e)
        {
            PointEraseCompletedEvent?.Invoke(sender, e);
        }

        /// <inheritdoc cref="PointEraseCancelEvent"/>
        internal static void OnPointEraseCanceled(object sender, SelectEventArgs e)
        {
            // Cancel goes through its own delegate, so code that listens only for completion never
            // learns that an erase was abandoned.
            PointEraseCancelEvent?.Invoke(sender, e);
        }
    }
}
