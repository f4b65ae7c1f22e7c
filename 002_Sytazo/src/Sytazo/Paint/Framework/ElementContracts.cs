/*
 * Contracts that elements implement: ink marker, transform notifications and transformed bounds,
 * the transform permission attribute, save information, and the brush a slide paints behind its
 * elements.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Sytazo.Paint.Framework
{
    /// <summary>
    /// 标记元素是墨迹。
    /// </summary>
    public interface IInk
    {
    }

    /// <summary>
    /// 在元素变换开始和结束时接收通知。
    /// </summary>
    public interface ITransformSensitive
    {
        /// <summary>
        /// 变换开始。
        /// </summary>
        void TransformStarted(TransformRoutedEventArgs args);

        /// <summary>
        /// 变换完成。
        /// </summary>
        void TransformCompleted(TransformRoutedEventArgs args);
    }

    /// <summary>
    /// 提供变换后的边界。
    /// </summary>
    public interface ITransformedBounds
    {
        /// <summary>
        /// 变换后的边界。
        /// </summary>
        Rect TransformedBounds { get; }
    }

    /// <summary>
    /// 元素变换的事件参数。
    /// </summary>
    public class TransformRoutedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// 元素允许的变换。
    /// </summary>
    [Flags]
    public enum PermittedTransforms
    {
        /// <summary>平移。</summary>
        Translate = 1,

        /// <summary>缩放。</summary>
        Scale = 2,

        /// <summary>旋转。</summary>
        Rotate = 4,

        /// <summary>默认允许的变换：平移、缩放和旋转。</summary>
        DefaultPermittedTransforms = Translate | Scale | Rotate,
    }

    /// <summary>
    /// 声明元素类型允许的变换。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TransformAttribute : Attribute
    {
        /// <summary>
        /// 创建特性。
        /// </summary>
        public TransformAttribute(PermittedTransforms permittedTransforms)
        {
            PermittedTransforms = permittedTransforms;
        }

        /// <summary>
        /// 允许的变换。
        /// </summary>
        public PermittedTransforms PermittedTransforms { get; }
    }

    /// <summary>
    /// 可以读出和写回保存信息的对象。
    /// </summary>
    public interface ISavable<T>
    {
        /// <summary>
        /// 获取保存信息。
        /// </summary>
        T GetSaveInfo();

        /// <summary>
        /// 根据保存信息还原。
        /// </summary>
        void SetSaveInfo(T saveInfo);
    }

    /// <summary>
    /// 元素保存信息的基类。
    /// </summary>
    public abstract class ElementSaveInfo
    {
    }

    /// <summary>
    /// 幻灯片背景所用的画刷。
    /// </summary>
    public class MediaBrushInfo
    {
        /// <summary>
        /// 用画刷创建背景信息。
        /// </summary>
        public MediaBrushInfo(Brush brush)
        {
            Brush = brush;
        }

        /// <summary>
        /// 背景画刷。
        /// </summary>
        public Brush Brush { get; }
    }
}
