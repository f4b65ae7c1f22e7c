/*
 * Base class for eraser behaviour whose virtual hooks do nothing by default, so a subclass
 * overrides only the phases and the point input it needs.
 */
using System.Collections.Generic;
using System.Windows;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Documents;

namespace Sytazo.Paint.Inks
{
    public class EraserHandler
    {
        /// <summary>
        /// This property has no setter or initializer, so in the base class it is always null;
        /// subclasses supply a value by overriding it.
        /// </summary>
        public virtual string SlideId { get; }

        public Size EraserSize { get; set; }

        public bool CanActivateEventHelper { get; set; } = true;


        public virtual void OnErasingStarted()
        {
        }

        /// <summary>
        /// 分段擦除相关
        /// </summary>
        public virtual void OnErasingSectionStarted(Point point)
        {
        }

        /// <summary>
        /// 分段擦除相关
        /// </summary>
        public virtual void OnErasingSectionCompleted()
        {
        }

        /// <summary>
        /// The base returns null, meaning no operation; an override may return an IOperation for
        /// the finished erase.
        /// </summary>
        public virtual IOperation OnErasingCompleted()
        {
            return null;
        }

        /// <summary>
        /// 自动吸附后预览
        /// </summary>
        public virtual void OnPreviewErasingCompleted()
        {
        }

        public virtual void OnErasingCanceled()
        {
        }

        /// <summary>
        /// 传入擦除点
        /// </summary>
        /// <param name="points">坐标集合，有具体规则</param>
        public virtual void EraseCore(IList<Point> points)
        {
        }
    }
}
