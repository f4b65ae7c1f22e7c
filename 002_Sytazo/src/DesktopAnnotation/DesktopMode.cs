namespace DesktopAnnotation
{
    /// <summary>
    /// 桌面批注模式
    /// </summary>
    internal enum DesktopMode
    {
        /// <summary>
        /// 书写
        /// </summary>
        Ink = 0,

        /// <summary>
        /// 擦除
        /// </summary>
        Eraser = 1
    }
}
