/*
 * Maps a stylus point's pressure factor to a proportional scale factor for a control.
 */
namespace Sytazo.Paint.Inks.PointToGeometry
{
    /// <summary>
    /// 压感缩放比转换器
    /// <para>负责将笔压值转换为一个成比例大小的控件缩放比例</para>
    /// </summary>
    public interface IPressureFactorToScaleConverter
    {
        float PressureFactorToScalePressureFactor(float stylusPointPressureFactor);
    }
}
