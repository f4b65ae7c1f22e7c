/*
 * Process-wide debugging switch. When on, the ink library turns soft failures into exceptions, so
 * it stays off unless a developer sets it.
 */
namespace Sytazo.ComponentModel
{
    /// <summary>
    /// 调试相关的全局属性。
    /// </summary>
    public static class DebuggingProperties
    {
        /// <summary>
        /// 是否处于调试状态，默认为 false。
        /// </summary>
        public static bool IsDebug { get; set; }
    }
}
