/*
 * Defines the lifecycle of a high-precision erase and the eraser shapes available. A gesture runs
 * StartEraser with the first touch arguments, ContinueEraser for each later move, and FinishEraser
 * when that touch ends. CompleteEraser then closes the whole erase flow and takes no touch
 * arguments. The shape enum offers a rounded-rectangle eraser, which is zero and so the default,
 * or a circular eraser.
 */
namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    public interface IHighPrecisionEraserHandler
    {
        /// <summary>
        /// 开启擦除
        /// </summary>
        /// <param name="eraserTouchEventArgs"></param>
        void StartEraser(EraserTouchEventArgs eraserTouchEventArgs);

        /// <summary>
        /// 继续擦除
        /// </summary>
        /// <param name="eraserTouchEventArgs"></param>
        void ContinueEraser(EraserTouchEventArgs eraserTouchEventArgs);

        /// <summary>
        /// 擦除完成
        /// </summary>
        /// <param name="eraserTouchEventArgs"></param>
        void FinishEraser(EraserTouchEventArgs eraserTouchEventArgs);

        /// <summary>
        /// 完成一次完整的擦除流程
        /// </summary>
        void CompleteEraser();
    }

    /// <summary>
    /// 高精度擦除执行器 类型枚举
    /// </summary>
    public enum HighPrecisionEraserInkHandlerType
    {
        /// <summary>
        /// 圆角矩形橡皮擦
        /// </summary>
        CornerRadiusRectangleEraser = 0,

        /// <summary>
        /// 圆形橡皮擦
        /// </summary>
        CircleEraser = 1,
    }
}
