namespace Sytazo.Paint.Inks.HighPrecision.Erasing
{
    /// <summary>
    /// 大面积物体或指压擦模式
    /// </summary>
    public class LargeObjectOrFingerSensitiveEraserMode : HighPrecisionEraserMode,IEraserMode
    {
        /// <summary>
        /// 初始化大面积物体或指压擦除模式。
        /// </summary>
        /// <param name="isElementInteractionEnabled">表示元素是否可交互。</param>
        public LargeObjectOrFingerSensitiveEraserMode(bool isElementInteractionEnabled = false) : 
            base(new LargeObjectOrFingerSensitiveEraserModeOperation(), isElementInteractionEnabled)
        {
        }
    }
}
