/*
 * Element that draws a stroke collection directly in OnRender and invalidates itself whenever
 * strokes are added or removed, so the display follows the collection; the parameterless
 * constructor gives it an empty one.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks
{
    [Obsolete("在maxhub完成合并，删除这个类")]
    internal class TempInkContainer : UIElement
    {
        private readonly StrokeCollection _strokes;

        public TempInkContainer(StrokeCollection strokes)
        {
            _strokes = strokes;
            _strokes.StrokesChanged += Strokes_StrokesChanged;
        }

        public TempInkContainer() : this(new StrokeCollection())
        {
        }

        void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            // Forces OnRender to run again so added or removed strokes show up.
            InvalidateVisual();
        }

        public StrokeCollection Strokes => _strokes;

        protected override void OnRender(DrawingContext drawingContext)
        {
            Strokes.Draw(drawingContext);
        }
    }
}
