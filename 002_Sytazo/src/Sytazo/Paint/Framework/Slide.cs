/*
 * A page of a board. It paints its background brush, holds its elements as visual children in
 * z-order at the slide's origin (inks draw absolute points), and keeps an overlay layer of
 * utilities (the eraser's picture, a wet-ink canvas) above the elements that is not part of the
 * document. Add and Remove tolerate repeated and absent elements, because undo can refer to inks
 * that were already cleared. Settings come from the board the slide belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Sytazo.Paint.Framework.Level;
using Sytazo.Paint.Framework.Settings;

namespace Sytazo.Paint.Framework
{
    /// <summary>
    /// 画板上的一页。
    /// </summary>
    public class Slide : FrameworkElement
    {
        /// <summary>
        /// 标记对象所在的幻灯片。
        /// </summary>
        public static readonly DependencyProperty SlideProperty = DependencyProperty.RegisterAttached(
            "Slide", typeof(Slide), typeof(Slide), new PropertyMetadata(null));

        /// <summary>
        /// 获取对象所在的幻灯片。
        /// </summary>
        public static Slide GetSlide(DependencyObject element) => (Slide)element.GetValue(SlideProperty);

        private readonly VisualCollection _children;
        private readonly List<Element> _elements = new List<Element>();
        private readonly List<UIElement> _utilities = new List<UIElement>();
        private MediaBrushInfo _backgroundInfo;

        /// <summary>
        /// 创建空白幻灯片。
        /// </summary>
        public Slide()
        {
            // Elements come first in the collection, in z-order, and utilities after them.
            _children = new VisualCollection(this);
        }

        /// <summary>
        /// 幻灯片的标识。
        /// </summary>
        public string Id { get; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// 幻灯片的背景。
        /// </summary>
        public MediaBrushInfo BackgroundInfo
        {
            get => _backgroundInfo;
            set
            {
                _backgroundInfo = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// 幻灯片上的元素，按 z 顺序。
        /// </summary>
        public IEnumerable<Element> Elements => _elements.AsReadOnly();

        /// <summary>
        /// 添加元素；已有的元素不会重复添加。
        /// </summary>
        public void Add(Element element)
        {
            if (_elements.Contains(element))
            {
                return;
            }

            var index = _elements.Count;
            var level = LevelManager.TakeInitializedLevelProperties(element);
            if (level?.InsertAction == InsertAction.InsertAfterElement)
            {
                var referenceIndex = _elements.IndexOf(level.Element);
                if (referenceIndex >= 0)
                {
                    index = referenceIndex + 1;
                }
            }

            _elements.Insert(index, element);
            _children.Insert(index, element);
            InvalidateMeasure();
        }

        /// <summary>
        /// 添加多个元素。
        /// </summary>
        public void Add(IEnumerable<Element> elements)
        {
            foreach (var element in elements.ToList())
            {
                Add(element);
            }
        }

        /// <summary>
        /// 移除元素；不在幻灯片上的元素被忽略。
        /// </summary>
        public void Remove(Element element)
        {
            if (_elements.Remove(element))
            {
                _children.Remove(element);
            }
        }

        /// <summary>
        /// 元素是否在幻灯片上。
        /// </summary>
        public bool Contains(Element element) => _elements.Contains(element);

        /// <summary>
        /// 移除某种类型的全部元素。
        /// </summary>
        public void RemoveAll<T>() where T : Element
        {
            foreach (var element in _elements.OfType<T>().ToList())
            {
                Remove(element);
            }
        }

        /// <summary>
        /// 在元素上方的辅助层添加可视对象。
        /// </summary>
        public void AddUtilities(UIElement utility)
        {
            if (_utilities.Contains(utility))
            {
                return;
            }

            _utilities.Add(utility);
            _children.Add(utility);
            InvalidateMeasure();
        }

        /// <summary>
        /// 从辅助层移除可视对象。
        /// </summary>
        public void RemoveUtilities(UIElement utility)
        {
            if (_utilities.Remove(utility))
            {
                _children.Remove(utility);
            }
        }

        /// <summary>
        /// 辅助层是否包含该可视对象。
        /// </summary>
        public bool ContainsUtilities(UIElement utility) => _utilities.Contains(utility);

        /// <summary>
        /// 获取所属画板的设置；不在画板上时为 null。
        /// </summary>
        public T GetSettings<T>() where T : BoardSettings, new() => (Parent as Board)?.GetSettings<T>();

        /// <summary>
        /// 取消选择。这个框架的幻灯片不保存选择，所以没有要取消的内容。
        /// </summary>
        public void Unselect()
        {
        }

        /// <inheritdoc />
        protected override int VisualChildrenCount => _children.Count;

        /// <inheritdoc />
        protected override Visual GetVisualChild(int index) => _children[index];

        /// <inheritdoc />
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in _children)
            {
                child.Measure(availableSize);
            }

            return new Size();
        }

        /// <inheritdoc />
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Every child sits at the slide's origin, so slide coordinates are its coordinates.
            foreach (UIElement child in _children)
            {
                child.Arrange(new Rect(child.DesiredSize));
            }

            return finalSize;
        }

        /// <inheritdoc />
        protected override void OnRender(DrawingContext drawingContext)
        {
            // A transparent brush is still painted, so the slide catches input over the desktop.
            if (BackgroundInfo?.Brush != null)
            {
                drawingContext.DrawRectangle(BackgroundInfo.Brush, null, new Rect(RenderSize));
            }
        }
    }
}
