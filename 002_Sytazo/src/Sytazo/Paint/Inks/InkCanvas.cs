/*
 * The overlay on which the dynamic renderer draws wet ink. It hosts one container visual for mouse
 * strokes and one for pen and touch strokes, owns the renderer and the InkSynchronizer it hands
 * finished strokes to, puts the renderer into the board's stylus plug-ins while started, and
 * re-raises the renderer's collected strokes on its own thread, queued behind pending input so that
 * the board has seen the stroke's StylusDown first. Both containers belong to the
 * canvas's thread, the UI thread; work for them that comes from the pen thread is queued there.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Sytazo.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 显示湿墨迹的画布
    /// </summary>
    public class InkCanvas : FrameworkElement, IDisposable
    {
        private readonly InkSynchronizer _inkSynchronizer = new InkSynchronizer();
        private DynamicRenderer _dynamicRenderer;
        private bool _isStarted;

        /// <summary>
        /// 创建画布
        /// </summary>
        /// <param name="isHitTestVisible">画布是否参与命中测试；为 false 时输入穿过画布到达下面的元素</param>
        public InkCanvas(bool isHitTestVisible)
        {
            IsHitTestVisible = isHitTestVisible;
            AddVisualChild(InkFromMouseContainerVisual);
            AddVisualChild(InkFromTouchContainerVisual);
        }

        /// <summary>
        /// 动态渲染器插入其中的笔输入源
        /// </summary>
        public IStylusPlugInSource EventSource { get; set; }

        /// <summary>
        /// 画湿墨迹的动态渲染器
        /// </summary>
        public DynamicRenderer DynamicRenderer
        {
            get { return _dynamicRenderer; }
            set
            {
                if (_dynamicRenderer == value)
                {
                    return;
                }

                if (_dynamicRenderer != null)
                {
                    _dynamicRenderer.StrokesCollected -= DynamicRenderer_StrokesCollected;
                    if (_isStarted)
                    {
                        EventSource?.StylusPlugIns.Remove(_dynamicRenderer);
                    }
                }

                _dynamicRenderer = value;
                if (value != null)
                {
                    ((IInkDryCanvas) value).InkSynchronizer = _inkSynchronizer;
                    value.StrokesCollected += DynamicRenderer_StrokesCollected;
                    if (_isStarted)
                    {
                        EventSource?.StylusPlugIns.Add(value);
                    }
                }

                DynamicRendererChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// 动态渲染器画完笔迹，可以干墨时在界面线程引发
        /// </summary>
        public event EventHandler<InkSynchronizer> StrokesCollected;

        /// <summary>
        /// 换了动态渲染器时引发
        /// </summary>
        public event EventHandler<DynamicRenderer> DynamicRendererChanged;

        internal ContainerVisual InkFromMouseContainerVisual { get; } = new ContainerVisual();

        internal ContainerVisual InkFromTouchContainerVisual { get; } = new ContainerVisual();

        /// <summary>
        /// 初始化动态渲染器并启动
        /// </summary>
        public void Init()
        {
            DynamicRenderer.Init();
            Start();
        }

        /// <summary>
        /// 把动态渲染器加入笔输入源，开始接收笔和触摸输入
        /// </summary>
        public void Start()
        {
            if (_isStarted)
            {
                return;
            }

            EventSource?.StylusPlugIns.Add(DynamicRenderer);
            DynamicRenderer.Start();
            _isStarted = true;
        }

        /// <summary>
        /// 把动态渲染器移出笔输入源，并清除湿墨迹
        /// </summary>
        public void Stop()
        {
            if (!_isStarted)
            {
                return;
            }

            EventSource?.StylusPlugIns.Remove(DynamicRenderer);
            DynamicRenderer.Stop();
            _isStarted = false;
        }

        /// <summary>
        /// 没有收到抬起时结束正在书写的鼠标笔迹，笔迹照常干墨。笔和触摸的笔迹在离开时由动态渲染器自己结束。
        /// </summary>
        public void LostCapture()
        {
            DynamicRenderer.Up(DynamicRenderer.MouseId, -1, new StylusPointCollection());
        }

        /// <summary>
        /// 停止并断开动态渲染器
        /// </summary>
        public void Dispose()
        {
            Stop();
            if (_dynamicRenderer != null)
            {
                _dynamicRenderer.StrokesCollected -= DynamicRenderer_StrokesCollected;
            }
        }

        internal void RunInTouchDispatcher(Action action)
        {
            Run(action);
        }

        internal void RunInTouchDispatcher(Action<ContainerVisual> action)
        {
            Run(() => action(InkFromTouchContainerVisual));
        }

        internal void RunInMouseDispatcher(Action<ContainerVisual> action)
        {
            Run(() => action(InkFromMouseContainerVisual));
        }

        internal void AddDryingDrawingVisualList(DryingDrawingVisual dryingDrawingVisual)
        {
            _inkSynchronizer.AddDryingDrawingVisual(dryingDrawingVisual);
        }

        protected override int VisualChildrenCount => 2;

        protected override Visual GetVisualChild(int index)
        {
            switch (index)
            {
                case 0:
                    return InkFromMouseContainerVisual;
                case 1:
                    return InkFromTouchContainerVisual;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        private void DynamicRenderer_StrokesCollected(object sender, EventArgs e)
        {
            Dispatcher.InvokeAsync(() => StrokesCollected?.Invoke(this, _inkSynchronizer), DispatcherPriority.Input);
        }

        /// <summary>
        /// 在画布的线程运行：已在该线程时立即运行，否则排入它的调度器
        /// </summary>
        private void Run(Action action)
        {
            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.InvokeAsync(action);
            }
        }
    }
}
