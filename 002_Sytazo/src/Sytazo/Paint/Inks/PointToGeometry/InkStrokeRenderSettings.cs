using Sytazo.Diagnostics.Annotations;

namespace Sytazo.Paint.Inks.PointToGeometry
{
    /// <summary>
    /// 表示供墨迹渲染器使用的设定集。
    /// </summary>
    public class InkStrokeRenderSettings
    {
        /// <summary>
        /// 用于指定此墨迹是否使用调试渲染模式。
        /// </summary>
        public bool IsInDebugMode { get; set; }

        /// <summary>
        /// 用于指定 <see cref="IPressureFactorToScaleConverter"/>。
        /// </summary>
        [CanBeNull]
        public IPressureFactorToScaleConverter PressureFactorToScaleConverter { get; set; }
    }
}
