namespace Sytazo.Paint.Inks.HighPrecision
{
    /// <summary>
    /// 追踪检测结果标志
    /// <para>用于设置 InputEventArgsItem 实例属性 HpdpInputType 值</para>
    /// </summary>
    public enum HighPrecisionDoublePenInputType
    {
        /// <summary>
        /// 传入值 不完整
        /// <para>缺少相关属性，无法进行检测</para>
        /// </summary>
        MissingProperties = -1,

        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 手指触摸
        /// </summary>
        Finger = 1,

        /// <summary>
        /// 细笔
        /// </summary>
        ThinPen = 2,

        /// <summary>
        /// 粗笔
        /// </summary>
        ThickPen = 3,

        /// <summary>
        /// 压感模拟笔
        /// </summary>
        SimulatePressure = 4,

        /// <summary>
        /// 大物体碰触
        /// </summary>
        LargeObject = 5
    }
}
