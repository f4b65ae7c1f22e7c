/*
 * Routes an action to run on either the touch dispatcher or the main dispatcher. Callers use it to
 * move work onto the thread that owns the objects involved.
 */
using System;

namespace Sytazo.Paint.Inks
{
    public interface IInkCanvasThreadManager
    {
        /// <summary>
        /// 在Touch线程上运行
        /// </summary>
        /// <param name="action"></param>
        void RunInTouchDispatcher(Action action);

        /// <summary>
        /// 在主线程上运行
        /// </summary>
        /// <param name="action"></param>
        void RunInMainDispatcher(Action action);
    }
}
