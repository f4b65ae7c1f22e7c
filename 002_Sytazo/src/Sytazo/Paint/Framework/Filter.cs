/*
 * Filters see a board's input before its mode does. An active-mode filter can put a mode of its
 * own in front of the board's mode for a while (for example an eraser for a broad touch) and then
 * hand input back, without changing what Board.Mode returns. BoardFilterProvider attaches filters
 * to a board in priority order.
 */
using System;
using Sytazo.Paint.Framework.Settings;

namespace Sytazo.Paint.Framework
{
    /// <summary>
    /// 画板输入的筛选器，先于模式收到输入。
    /// </summary>
    public abstract class Filter
    {
        private Board _board;

        /// <summary>
        /// 画板的当前幻灯片。
        /// </summary>
        public Slide CurrentSlide => _board?.CurrentSlide;

        /// <summary>
        /// 画板当前设定的模式。
        /// </summary>
        public Mode CurrentMode => _board?.Mode;

        /// <summary>
        /// 获取筛选器所在的画板。
        /// </summary>
        public Board GetBoard() => _board;

        /// <summary>
        /// 筛选器是否启用。
        /// </summary>
        public virtual bool IsEnabled { get; set; } = true;

        /// <summary>
        /// 优先级，越大越先收到输入。
        /// </summary>
        internal int Priority { get; private set; }

        /// <summary>
        /// 设置优先级。
        /// </summary>
        protected void SetPriority(int priority) => Priority = priority;

        /// <summary>
        /// 获取画板上的设置。
        /// </summary>
        protected T GetSetting<T>() where T : BoardSettings, new() => _board.GetSettings<T>();

        internal void Attach(Board board)
        {
            _board = board;
            OnSwitchOn();
        }

        internal void RaiseDeviceDown(ModeInputEventArgs e) => OnDeviceDown(e);

        internal void RaiseDeviceMove(ModeInputEventArgs e) => OnDeviceMove(e);

        internal void RaiseWholeProgressCompleted() => OnWholeProgressCompleted();

        /// <summary>
        /// 筛选器加入画板后调用。
        /// </summary>
        protected virtual void OnSwitchOn()
        {
        }

        /// <summary>
        /// 设备按下时调用。
        /// </summary>
        protected virtual void OnDeviceDown(ModeInputEventArgs e)
        {
        }

        /// <summary>
        /// 设备移动时调用。
        /// </summary>
        protected virtual void OnDeviceMove(ModeInputEventArgs e)
        {
        }

        /// <summary>
        /// 所有设备都抬起后调用。
        /// </summary>
        protected virtual void OnWholeProgressCompleted()
        {
        }
    }

    /// <summary>
    /// 可以临时激活自己的目标模式的筛选器。
    /// </summary>
    public abstract class ActiveModeFilter : Filter
    {
        /// <summary>
        /// 持有筛选器激活的模式。
        /// </summary>
        public ActiveModeController ActiveModeController { get; } = new ActiveModeController();

        /// <summary>
        /// 目标模式是否已激活。
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// 从输入开始起，多长时间内允许激活；为 null 时不限。
        /// </summary>
        public TimeSpan? EnablingDurationFromInputStarting { get; set; }

        /// <summary>
        /// 判断能否激活的委托；为 null 时允许。
        /// </summary>
        public Predicate<ActiveModeFilter> OnCanBeActivated { get; set; }

        /// <summary>
        /// 当前能否激活目标模式。
        /// </summary>
        protected bool CanBeActivated()
        {
            var board = GetBoard();
            if (board == null || !IsEnabled || IsActive)
            {
                return false;
            }

            if (EnablingDurationFromInputStarting is TimeSpan duration &&
                DateTime.Now - board.InputStartedTime > duration)
            {
                return false;
            }

            return OnCanBeActivated?.Invoke(this) ?? true;
        }

        /// <summary>
        /// 把对画板模式的判断转为对筛选器的判断；判断委托为 null 时允许。
        /// </summary>
        protected Predicate<ActiveModeFilter> ModeToFilterCanBeActivated(Func<Predicate<Mode>> getPredicate)
        {
            return filter => getPredicate()?.Invoke(filter.CurrentMode) ?? true;
        }

        /// <summary>
        /// 获取要激活的目标模式。
        /// </summary>
        protected abstract Mode GetTargetMode();

        /// <summary>
        /// 激活目标模式，画板的输入交给它处理。
        /// </summary>
        protected virtual void ActivateTargetMode()
        {
            var board = GetBoard();
            if (IsActive || board == null)
            {
                return;
            }

            ActiveModeController.ActiveMode = GetTargetMode();
            IsActive = true;
            board.ActivateFilter(this);
        }

        /// <summary>
        /// 取消目标模式，输入交回画板原来的模式。
        /// </summary>
        protected virtual void DeactivateTargetMode()
        {
            if (!IsActive)
            {
                return;
            }

            IsActive = false;
            GetBoard().DeactivateFilter(this);
            ActiveModeController.ActiveMode = null;
        }
    }

    /// <summary>
    /// 持有筛选器激活的模式。
    /// </summary>
    public class ActiveModeController
    {
        /// <summary>
        /// 激活中的模式，未激活时为 null。
        /// </summary>
        public Mode ActiveMode { get; internal set; }
    }

    /// <summary>
    /// 向画板添加筛选器。
    /// </summary>
    public static class BoardFilterProvider
    {
        /// <summary>
        /// 把筛选器按优先级加入画板并开启它。
        /// </summary>
        public static void AddFilter(Board board, Filter filter) => board.AddFilter(filter);
    }
}
