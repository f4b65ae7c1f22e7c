/*
 * Exposes one shared stroke renderer whose settings use the high precision pressure-to-scale
 * converter.
 */
using Sytazo.Paint.Inks.PointToGeometry;

namespace Sytazo.Paint.Inks.HighPrecision.Inking
{
    internal class HighPrecisionInkStrokeRender : Sytazo.Paint.Inks.PointToGeometry.InkStrokeRender
    {
        private HighPrecisionInkStrokeRender() : base(GetHighPrecisionInkStrokeRenderSettings())
        {
        }

        private static InkStrokeRenderSettings GetHighPrecisionInkStrokeRenderSettings()
        {
            return new InkStrokeRenderSettings()
            {
                PressureFactorToScaleConverter = new HighPrecisionPressureFactorToScaleConverter()
            };
        }
        
        /// <summary>
        /// Lazy with default options builds the instance once, on first Instance access, in a
        /// thread-safe way. The private constructor leaves Instance as the only way to obtain it.
        /// </summary>
        private static readonly System.Lazy<HighPrecisionInkStrokeRender> HighPrecisionInkStrokeRenderLazy = 
            new System.Lazy<HighPrecisionInkStrokeRender>(() => new HighPrecisionInkStrokeRender());

        public static HighPrecisionInkStrokeRender Instance => HighPrecisionInkStrokeRenderLazy.Value;
    }
}
