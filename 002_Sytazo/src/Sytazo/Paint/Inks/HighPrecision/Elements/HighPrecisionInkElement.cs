/*
 * Displays a finished high-precision stroke by drawing it through an InkStrokeRender kept on the
 * element, with an optional debug mode. While an erase is in progress, it draws the temporary
 * pieces instead of the whole stroke. Pieces left after erasing become new elements that share the
 * same renderer.
 */
using System.Windows;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Inks.Elements;
using Sytazo.Paint.Inks.HighPrecision.Inking;
using Sytazo.Paint.Inks.PointToGeometry;

namespace Sytazo.Paint.Inks.HighPrecision.Elements
{
    public class HighPrecisionInkElement : Ink
    {
        public HighPrecisionInkElement(System.Windows.Ink.Stroke stroke, InkStrokeRenderSettings inkStrokeRenderSettings) : base(stroke)
        {
            // A null settings object, a missing converter, or a
            // HighPrecisionPressureFactorToScaleConverter all select the shared
            // HighPrecisionInkStrokeRender.Instance; any other converter gets a renderer built
            // from the settings.
            if (inkStrokeRenderSettings?.PressureFactorToScaleConverter is null ||
                inkStrokeRenderSettings.PressureFactorToScaleConverter is HighPrecisionPressureFactorToScaleConverter)
            {
                InkStrokeRender = HighPrecisionInkStrokeRender.Instance;
            }
            else
            {
                InkStrokeRender = new InkStrokeRender(inkStrokeRenderSettings);
            }
        }

        /// <summary>
        /// Used for the pieces left after erasing, so they reuse this element's renderer rather
        /// than choosing one again from settings.
        /// </summary>
        private HighPrecisionInkElement(System.Windows.Ink.Stroke stroke, InkStrokeRender inkStrokeRender) : base(stroke)
        {
            InkStrokeRender = inkStrokeRender;
        }

        public InkStrokeRender InkStrokeRender { get; set; }

        #region IsDebugMode

        /// <summary>
        /// 标识 IsDebugMode 依赖属性。
        /// </summary>
        public static readonly DependencyProperty IsDebugModeProperty =
            DependencyProperty.Register("IsDebugMode", typeof(bool), typeof(HighPrecisionInkElement),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// 获取或设置是否以调试模式绘制墨迹。
        /// </summary>
        public bool IsDebugMode
        {
            get => (bool) GetValue(IsDebugModeProperty);
            set => SetValue(IsDebugModeProperty, value);
        }

        #endregion

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            var erasableInk = ((IErasableInk)this);
            // During erasing the inner stroke is not drawn; only the strokes in TempInkContainer
            // are.
            if (erasableInk.IsErasing)
            {
                foreach (var inkTemp in erasableInk.TempInkContainer)
                {
                    DrawStroke(drawingContext, inkTemp);
                }
            }
            else
            {
                DrawStroke(drawingContext, InnerStroke);
            }
        }

        protected override Framework.Element CreateNewInkOnErased(System.Windows.Ink.Stroke stroke)
        {
            return new HighPrecisionInkElement(stroke, InkStrokeRender);
        }

        private void DrawStroke(System.Windows.Media.DrawingContext drawingContext, System.Windows.Ink.Stroke stroke)
        {
            // A new brush is made from the stroke's own color on every draw, and IsDebugMode is
            // passed through; because the property is registered with AffectsRender, changing it
            // redraws the element.
            InkStrokeRender.RenderInk(drawingContext, stroke.StylusPoints, stroke.DrawingAttributes,
                new System.Windows.Media.SolidColorBrush(stroke.DrawingAttributes.Color), IsDebugMode);
        }
    }
}
