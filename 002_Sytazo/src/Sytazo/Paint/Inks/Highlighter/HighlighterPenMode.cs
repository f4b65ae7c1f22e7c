/*
 * Pen mode that reuses hard-pen writing and turns its strokes into translucent highlighter inks.
 * OnSwitchOn loads the slide's HighlighterWritingModeSettings before the base switch-on runs.
 * CreateDynamicInk gives each live ink a fresh id and the configured opacity, and the nested ink
 * converts its finished stroke into a HighlighterInk with that opacity.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Framework.Settings;
using Sytazo.Paint.Inks.Pens.Compatible;
using Sytazo.Paint.Inks.Strokes.Synchronizers;
using Sytazo.Paint.Inks.Strokes.Synchronizers.Standard;

namespace Sytazo.Paint.Inks.Highlighter
{
    /// <summary>
    /// 荧光笔写入
    /// </summary>
    public class HighlighterPenMode : HardPenMode
    {
        // 没调用OnSwitchOn()时未设置
        private HighlighterWritingModeSettings HighlighterWritingModeSettings { get; set; }

        /// <summary>
        /// 设置是否开启离散式绘制
        /// </summary>
        protected override void OnSwitchOn()
        {
            // Must run before CreateDynamicInk, which reads the opacity from these settings.
            HighlighterWritingModeSettings = CurrentSlide.GetSettings<HighlighterWritingModeSettings>();
            base.OnSwitchOn();
        }

        /// <summary>
        /// 虚函数。覆盖来构造实例
        /// </summary>
        /// <returns></returns>
        protected override DynamicInk CreateDynamicInk()
        {
            // The id is a new GUID in "N" format: 32 hex digits with no hyphens.
            return new HighlighterSegmentedRenderingDynamicInk(CurrentSlide, InkBoardSettings)
            {
                InkId = Guid.NewGuid().ToString("N"),
                Opacity = HighlighterWritingModeSettings.HighlighterOpacity,
            };
        }

        /// <summary>
        /// 主要是需要添加HighlighterOpacity属性
        /// </summary>
        private class HighlighterSegmentedRenderingDynamicInk : HardPenDynamicInk
        {
            public HighlighterSegmentedRenderingDynamicInk(UIElement adornedElement, Paint.Settings.InkBoardSettings state)
                : base(adornedElement, state)
            {
                // Only a starting value; the object initializer in CreateDynamicInk runs after
                // this constructor and replaces it.
                Opacity = HighlighterWritingModeSettings.DefaultHighlighterOpacity;
            }

            /// <summary>
            /// 生成渲染的类型, 降低透明度
            /// </summary>
            /// <param name="stroke"></param>
            /// <returns></returns>
            protected override Element ToInk(CombinedStroke stroke)
            {
                // The stroke is shifted to its own origin, and the ink takes the live ink's
                // opacity, not the default.
                var innerInk = HighlighterInk.CreateHighlighterInkFromSlideStroke(stroke);
                innerInk.HighlighterOpacity = Opacity;
                return innerInk;
            }
        }
    }
}
