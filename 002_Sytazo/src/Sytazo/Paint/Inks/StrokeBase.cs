/*
 * Base classes for custom strokes. The non-generic StrokeBase offers an untyped save hook that
 * stores nothing unless overridden. StrokeBase<TSaveInfo> routes that hook to the typed
 * GetSaveInfo and SetSaveInfo, which each subclass must implement. The parameterless constructors
 * seed a single point at (0,0) because a WPF Stroke rejects an empty point collection.
 */
using System.Windows.Ink;
using System.Windows.Input;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Paint.Inks.Storage;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 表示笔画的抽象类
    /// </summary>
    public abstract class StrokeBase : Stroke
    {
        protected StrokeBase() : base(new StylusPointCollection(new[] { new StylusPoint(0, 0) }))
        {

        }

        protected StrokeBase([NotNull] StylusPointCollection stylusPoints) : base(stylusPoints)
        {

        }

        protected StrokeBase([NotNull] StylusPointCollection stylusPoints, [NotNull] DrawingAttributes drawingAttributes) : base(stylusPoints, drawingAttributes)
        {

        }

        /// <summary>
        /// 每一点的详细信息
        /// </summary>
        [CanBeNull]
        public StrokePointCollection StrokePointDetailsList { get; set; }

        /// <summary>
        /// 获取可存储的信息
        /// </summary>
        /// <returns>可存储的信息</returns>
        public virtual InkSaveInfo GetInkSaveInfo()
        {
            // Returns null unless a subclass overrides it.
            return null;
        }

        /// <summary>
        /// 根据存储的信息重绘该笔画
        /// </summary>
        /// <param name="saveInfo">可存储的信息</param>
        public virtual void SetInkSaveInfo(InkSaveInfo saveInfo)
        {
            return;
        }
    }

    /// <summary>
    /// 自定义笔画的基类
    /// </summary>
    public abstract class StrokeBase<TSaveInfo> : StrokeBase where TSaveInfo : InkSaveInfo
    {
        /// <summary>
        /// Same placeholder point as in the non-generic base.
        /// </summary>
        protected StrokeBase() : base(new StylusPointCollection(new[] { new StylusPoint(0, 0) }))
        {
            
        }

        protected StrokeBase([NotNull] StylusPointCollection stylusPoints) : base(stylusPoints)
        {
            
        }

        protected StrokeBase([NotNull] StylusPointCollection stylusPoints, [NotNull] DrawingAttributes drawingAttributes) : base(stylusPoints, drawingAttributes)
        {
            
        }

        /// <summary>
        /// 获取可存储的信息
        /// </summary>
        /// <returns>可存储的信息</returns>
        public abstract TSaveInfo GetSaveInfo();

        /// <summary>
        /// 根据存储的信息重绘该笔画
        /// </summary>
        /// <param name="saveInfo">可存储的信息</param>
        public abstract void SetSaveInfo(TSaveInfo saveInfo);
        
        /// <inheritdoc />
        public override InkSaveInfo GetInkSaveInfo()
        {
            // Exposes the typed save info through the untyped hook.
            return GetSaveInfo();
        }

        /// <inheritdoc />
        public override void SetInkSaveInfo(InkSaveInfo saveInfo)
        {
            // The as cast turns save info of another type into null, and SetSaveInfo then receives
            // that null.
            SetSaveInfo(saveInfo as TSaveInfo);
        }
    }
}
