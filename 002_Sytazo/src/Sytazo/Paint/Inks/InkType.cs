namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 墨迹类型
    /// </summary>
    public enum InkType
    {
        /// <summary>
        /// 笔画
        /// </summary>
        Pen,

        /// <summary>
        /// 图片
        /// </summary>
        Image,

        /// <summary>
        /// 画长城
        /// </summary>
        Greatwall,

        /// <summary>
        /// 铁路
        /// </summary>
        Railway,

        /// <summary>
        /// 江河
        /// </summary>
        River,

        /// <summary>
        /// 其他
        /// </summary>
        Others
    }
}
