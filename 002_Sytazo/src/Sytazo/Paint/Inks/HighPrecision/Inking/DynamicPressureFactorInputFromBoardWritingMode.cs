/*
 * Converts each incoming stylus pressure through a pluggable converter before hard-pen strokes are
 * built, and turns finished strokes into ink elements. The mode holds one
 * IDynamicPressureFactorConverter, taken from a delegate, a passed object or the subclass itself.
 * Its renderer creates a fresh tip builder on each GetInkStrokeTipBuilder call. Each builder reads
 * that converter in AddPoint, queues the points and releases them in overlapping segments, while
 * StrokeTipCollection exposes the points still queued.
 */
using System;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks.HighPrecision.Inking
{
    /// <summary>
    /// 可动态更改压感系数的笔迹模式
    /// </summary>
    public class DynamicPressureFactorInputFromBoardWritingMode : HardPenInputFromBoardWritingMode
    {
        public delegate float PressureFactorConverter(float originPressureFactor);
        /// <summary>
        /// 此构造函数用于类继承，需要继承 IDynamicPressureFactorConverter 接口
        /// </summary>
        protected DynamicPressureFactorInputFromBoardWritingMode()
        {
            // The type test sees the derived instance, so a subclass that implements
            // IDynamicPressureFactorConverter becomes its own converter, and any other subclass
            // fails at construction with InvalidOperationException.
            if (this is IDynamicPressureFactorConverter converter)
            {
                Converter = converter;
            }
            else
            {
                throw new InvalidOperationException($"默认继承类需要继承 {nameof(IDynamicPressureFactorConverter)} 接口才能使用此构造函数");
            }
        }

        /// <summary>
        /// 用于委托传入，因为不支持静态委托所以使用了一个嵌套类
        /// </summary>
        private class DelegateDynamicPressureFactorConverter : IDynamicPressureFactorConverter
        {
            /// <summary>
            /// Adapts a PressureFactorConverter delegate to the interface, so the mode stores only
            /// one converter type; each call forwards the pressure straight to the delegate.
            /// </summary>
            public DelegateDynamicPressureFactorConverter(PressureFactorConverter converter)
            {
                Converter = converter;
            }

            public float ConvertPressureFactor(float originPressureFactor)
                => Converter(originPressureFactor);

            private PressureFactorConverter Converter { get; }
        }

        public DynamicPressureFactorInputFromBoardWritingMode(PressureFactorConverter converter)
        {
            Converter = new DelegateDynamicPressureFactorConverter(converter);
        }

        public DynamicPressureFactorInputFromBoardWritingMode(IDynamicPressureFactorConverter converter)
        {
            Converter = converter;
        }

        private IDynamicPressureFactorConverter Converter { get; }

        protected override HardPenInputFromBoardDynamicRenderer GetDynamicRenderer(InkCanvas inkCanvas)
        {
            return new DynamicPressureFactorDynamicRenderer(inkCanvas, this);
        }

        /// <summary>
        /// A missing or empty point collection returns null, so an empty stroke yields no element.
        /// </summary>
        protected override Element StrokeSynchronizerToElement(InkSynchronizer.StrokeSynchronizer synchronizer)
        {
            var stylusPointCollection = synchronizer.StylusPointCollection;
            if (stylusPointCollection is null || !stylusPointCollection.Any())
            {
                return null;
            }

            // DrawingAttributes.Clone gives the stored stroke its own attributes, so later changes
            // to the synchronizer's attributes do not alter it.
            var drawingAttributes = synchronizer.DrawingAttributes.Clone();
            return new Ink(new CombinedStroke(stylusPointCollection, drawingAttributes));
        }

        /// <summary>
        /// 此模式专用动态渲染器
        /// </summary>
        protected class DynamicPressureFactorDynamicRenderer : HardPenInputFromBoardDynamicRenderer
        {
            private readonly DynamicPressureFactorInputFromBoardWritingMode _softPenMode;

            /// <inheritdoc />
            /// <param name="softPenMode">此渲染器属于的笔迹模式</param>
            public DynamicPressureFactorDynamicRenderer(InkCanvas inkCanvas, DynamicPressureFactorInputFromBoardWritingMode softPenMode)
                : base(inkCanvas)
            {
                _softPenMode = softPenMode;
            }

            /// <summary>
            /// 将方法意义是获取笔迹片段构造器，构造方式根据状态机的当前状态，意义是根据状态机的当前状态构造不同笔迹片段
            /// </summary>
            /// <returns>新的笔迹片段构造器</returns>
            public override InkStrokeTipBuilder GetInkStrokeTipBuilder()
            {
                return new DynamicPressureFactorInkStrokeTipBuilder(_softPenMode);
            }

            /// <summary>
            /// 此模式专用的笔迹片段构造器
            /// </summary>
            protected class DynamicPressureFactorInkStrokeTipBuilder : InkStrokeTipBuilder
            {
                private readonly DynamicPressureFactorInputFromBoardWritingMode _softInputFromBoardWritingMode;

                /// <inheritdoc />
                /// <param name="softInputFromBoardWritingMode">此笔迹片段构造器所属的笔迹模式</param>
                public DynamicPressureFactorInkStrokeTipBuilder(DynamicPressureFactorInputFromBoardWritingMode softInputFromBoardWritingMode)
                {
                    _softInputFromBoardWritingMode = softInputFromBoardWritingMode;
                }

                private StylusPointCollection _stylusPointCollection;
                /// <summary>
                /// Null until the first point, then holds at most 16 points, because reaching 16
                /// drains 8 before the next point is enqueued.
                /// </summary>
                private StylusPointQueue _stylusPointQueue;

                /// <param name="stylusPoint">提供一个 <see cref="StylusPoint" /> 给构造器，构造器会根据自身管理一个队列，并根据队列的元素个数来决定是否返回 <see cref="StylusPointCollection" />，被添加的点将会从队列中排除掉，也就是笔尖的不规律性自动去除</param>
                public override StylusPointCollection AddPoint(StylusPoint stylusPoint)
                {
                    // Pressure is converted before queuing, so every segment and tip carries
                    // converted pressure. WPF rejects a PressureFactor outside 0 to 1, so the
                    // converter must stay in that range. StylusPoint is a struct, so only this
                    // local copy changes.
                    stylusPoint.PressureFactor = _softInputFromBoardWritingMode.Converter.ConvertPressureFactor(stylusPoint.PressureFactor);
                    // The first point only creates the queue and never yields a segment.
                    if (_stylusPointQueue is null)
                    {
                        _stylusPointQueue = new StylusPointQueue(18);
                        _stylusPointQueue.Enqueue(stylusPoint);
                        return null;
                    }

                    StylusPointCollection result = null;
                    // Trace: points 1 to 16 are queued, and when point 17 arrives, points 1 to 8
                    // are dequeued and point 9 is appended without removal, giving 9 points. Then
                    // 17 is queued, leaving 9 to 17. The next segment comes at point 25 with
                    // points 9 to 17, so consecutive segments share one point and join without a
                    // gap.
                    if (_stylusPointQueue.Count == 16)
                    {
                        result = new StylusPointCollection(stylusPoint.Description);
                        for (var i = 0; i < 8; i++)
                        {
                            result.Add(_stylusPointQueue.Dequeue());
                        }

                        result.Add(_stylusPointQueue[0]);
                    }

                    _stylusPointQueue.Enqueue(stylusPoint);
                    return result;
                }

                /// <summary>
                /// 每次获取此属性将会获取当前已经绘制出来的笔迹片段，当再次调用 <see cref="AddPoint" /> 方法后，如果得到笔迹片段（返回值不为
                /// <c>Null</c>
                /// ）则会添加到这个属性后面
                /// </summary>
                /// <returns>绘制前一个笔迹片段后且尚未返回的段点</returns>
                public override StylusPointCollection StrokeTipCollection
                {
                    get
                    {
                        // With no point yet or an empty queue there is no tip, so null is returned
                        // rather than an empty collection.
                        if (_stylusPointQueue is null || _stylusPointQueue.Count == 0)
                        {
                            return null;
                        }

                        // Created once per builder from the oldest queued point's description and
                        // reused on every read, so each read returns the same instance.
                        _stylusPointCollection ??= new StylusPointCollection(
                                _stylusPointQueue[0].Description,
                                18);
                        var stylusPointCollection = _stylusPointCollection;
                        _stylusPointQueue.CopyToStylusPointCollection(stylusPointCollection);
                        return stylusPointCollection;
                    }
                }

                /// <summary>
                /// 执行此方法会强制性地从上一次读取 <see cref="StrokeTipCollection" /> 属性之后开始，重新分析笔迹数据并返回笔迹片段
                /// </summary>
                public override void Redraw()
                {
                    // A missing or empty queue leaves nothing to redraw, so the base redraw is
                    // skipped.
                    if (_stylusPointQueue is null || _stylusPointQueue.Count == 0)
                    {
                        return;
                    }

                    base.Redraw();
                }
            }
        }
    }
}
