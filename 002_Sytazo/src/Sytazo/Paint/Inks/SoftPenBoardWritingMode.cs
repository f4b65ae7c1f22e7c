/*
 * Soft-pen variant of the hard-pen writing mode that changes only the live renderer. The renderer
 * starts with the mode's current matrix until UpdateBoardMatrix replaces it.
 */
using System;

namespace Sytazo.Paint.Inks {
    /// <summary>
    /// 使用软笔模拟真实手写的演示模式。
    /// </summary>
    public class SoftPenBoardWritingMode : HardPenBoardWritingMode, IPenMode, IDisposable {
        public SoftPenBoardWritingMode() {
        }

        protected override DynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas) {
            return new SoftPenBoardDynamicRenderer(inkCanvas) {
                TransformFromBoard = TransformFromBoard,
            };
        }
    }
}
