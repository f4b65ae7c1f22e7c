/*
 * Board settings naming which high-precision eraser handler type to use and, optionally, a factory
 * that builds one from the input event.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.HighPrecision.Erasing;
using Sytazo.Diagnostics.Annotations;
using System;

namespace Sytazo.Paint.Settings
{
    /// <summary>
    /// 高精度擦除画板配置
    /// </summary>
    public class HighPrecisionEraserBoardSettings : BoardSettings
    {
        [CanBeNull]
        public Func<ModeInputEventArgs, IHighPrecisionEraserHandler> HighPrecisionEraserInkHandlerCreator { get; set; }

        public HighPrecisionEraserInkHandlerType HighPrecisionEraserInkHandlerType { get; set; }
    }
}
