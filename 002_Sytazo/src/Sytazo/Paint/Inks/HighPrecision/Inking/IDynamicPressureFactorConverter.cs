namespace Sytazo.Paint.Inks.HighPrecision.Inking
{
    /// <summary>
    /// 动态压感因子转换器
    /// </summary>
    public interface IDynamicPressureFactorConverter
    {
        /// <summary>
        /// 动态转换压感
        /// </summary>
        /// <param name="originPressureFactor"></param>
        /// <returns></returns>
        float ConvertPressureFactor(float originPressureFactor);
    }
}
