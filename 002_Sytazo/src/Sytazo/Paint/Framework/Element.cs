/*
 * The base of everything a slide holds: an identified framework element with bounds, rotation and
 * a transform matrix that is applied as its render transform.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Sytazo.Paint.Framework
{
    /// <summary>
    /// 幻灯片上的元素。
    /// </summary>
    public abstract class Element : FrameworkElement, IIdDefinition
    {
        private Matrix _transform = Matrix.Identity;

        /// <summary>
        /// 元素的标识。
        /// </summary>
        public string Id { get; private set; } = Guid.NewGuid().ToString("N");

        void IIdDefinition.SetId(string id) => Id = id;

        /// <summary>
        /// 元素的边界。
        /// </summary>
        public virtual Rect Bounds { get; set; }

        /// <summary>
        /// 元素的旋转角度。
        /// </summary>
        public virtual double Rotation { get; set; }

        /// <summary>
        /// 元素的位置。
        /// </summary>
        public virtual Point Location
        {
            get => Bounds.Location;
            set => Bounds = new Rect(value, Bounds.Size);
        }

        /// <summary>
        /// 元素的尺寸。
        /// </summary>
        protected virtual Size Size
        {
            get => Bounds.Size;
            set => Bounds = new Rect(Bounds.Location, value);
        }

        /// <summary>
        /// 元素的变换矩阵，作为渲染变换应用到元素上。
        /// </summary>
        public virtual Matrix Transform
        {
            get => _transform;
            set
            {
                _transform = value;
                RenderTransform = new MatrixTransform(value);
            }
        }

        /// <summary>
        /// 边界改变后调用。
        /// </summary>
        protected virtual void OnBoundsChanged(Rect oldBounds, Rect newBounds)
        {
        }
    }

    /// <summary>
    /// 可以被指定标识的对象。
    /// </summary>
    public interface IIdDefinition
    {
        /// <summary>
        /// 指定标识。
        /// </summary>
        void SetId(string id);
    }
}
