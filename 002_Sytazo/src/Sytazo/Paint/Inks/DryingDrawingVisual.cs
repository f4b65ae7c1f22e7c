/*
 * Wet visuals left behind by a stroke that is not dried, such as one cut off by the stylus leaving
 * before any segment was drawn, together with the container they sit in, so that the next dry can
 * take them off the screen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Sytazo.Paint.Inks
{
    internal class DryingDrawingVisual
    {
        private readonly ContainerVisual _containerVisual;
        private readonly List<Visual> _visuals;

        public DryingDrawingVisual(ContainerVisual containerVisual, IEnumerable<Visual> visuals)
        {
            _containerVisual = containerVisual;
            _visuals = visuals.ToList();
        }

        /// <summary>
        /// 把这些视觉从容器中移除，须在容器的线程调用
        /// </summary>
        public void Remove()
        {
            foreach (var visual in _visuals)
            {
                _containerVisual.Children.Remove(visual);
            }
        }
    }
}
