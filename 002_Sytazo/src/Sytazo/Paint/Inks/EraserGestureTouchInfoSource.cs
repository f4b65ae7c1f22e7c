namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 擦除手势触点信息来源
    /// <para>即分析接收到的来自那个来源的消息</para>
    /// </summary>
    public enum EraserGestureTouchInfoSource
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,

        /// <summary>
        /// 拿 触摸 SDK 消息（Down 或 Up）为第一消息
        /// </summary>
        TouchSdkFirst = 1,

        /// <summary>
        /// 拿 WPF 触点消息（Down 或 Up）为第一消息 
        /// </summary>
        WpfTouchPointFirst = 2
    }
}
