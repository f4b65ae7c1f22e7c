/*
 * A visual at a stroke's tip that redraws itself from the given stylus points.
 */
using System.Windows.Input;

namespace Sytazo.Paint.Inks.Visual_
{
    public interface IStrokeTipVisual
    {
        /// <summary>
        /// 按照压感点重绘视觉元素
        /// </summary>
        void Redraw(StylusPointCollection stylusPoints);
    }
}
