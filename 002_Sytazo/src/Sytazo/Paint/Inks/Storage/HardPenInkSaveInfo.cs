/*
 * Save record of a hard-pen stroke: the base ink record plus whether it is fitted to a curve and
 * the stylus tip transform.
 */
namespace Sytazo.Paint.Inks.Storage
{
    /// <summary>
    /// 硬笔笔迹保存信息。
    /// </summary>
    public class HardPenInkSaveInfo : InkSaveInfo
    {
        /// <summary>
        /// 是否拟合为曲线。
        /// </summary>
        public bool FitToCurve { get; set; }

        /// <summary>
        /// 笔尖变换。
        /// </summary>
        public Sytazo.Storage.Standard.Matrix StylusTipTransform { get; set; }
    }
}
