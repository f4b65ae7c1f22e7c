/*
 * Modes decide what pointer input on a board does. A board switches one mode on at a time, sets its
 * current slide first, and hands it device down, move and up; switching off calls the mode's
 * cleanup and then detaches it from the slide. Also holds the settings a mode is created with, the
 * two plain modes the library names, and the pen and eraser markers.
 */
namespace Sytazo.Paint.Framework
{
    /// <summary>
    /// 画板的输入模式。
    /// </summary>
    public abstract class Mode
    {
        private Board _board;

        /// <summary>
        /// 使用默认设置创建模式。
        /// </summary>
        protected Mode() : this(new ModeSettings())
        {
        }

        /// <summary>
        /// 使用指定设置创建模式。
        /// </summary>
        protected Mode(ModeSettings modeSettings)
        {
            ModeSettings = modeSettings;
        }

        /// <summary>
        /// 模式的设置。
        /// </summary>
        public ModeSettings ModeSettings { get; }

        /// <summary>
        /// 模式开启时所在的幻灯片；关闭后为 null。
        /// </summary>
        public Slide CurrentSlide { get; private set; }

        /// <summary>
        /// 模式是否已开启。
        /// </summary>
        public bool IsOn { get; private set; }

        /// <summary>
        /// 获取模式所在的画板。
        /// </summary>
        public Board GetBoard() => _board;

        /// <summary>
        /// 由画板在开启模式前调用，指定画板和当前幻灯片。
        /// </summary>
        internal void Attach(Board board)
        {
            _board = board;
            CurrentSlide = board.CurrentSlide;
        }

        /// <summary>
        /// 开启模式；已开启时不做任何事。
        /// </summary>
        public void SwitchOn()
        {
            if (IsOn || CurrentSlide == null)
            {
                return;
            }

            IsOn = true;
            OnSwitchOn();
        }

        /// <summary>
        /// 关闭模式；未开启时不做任何事。
        /// </summary>
        public void SwitchOff()
        {
            if (!IsOn)
            {
                return;
            }

            // IsOn is cleared first, so a handler that switches modes from inside OnSwitchOff
            // does not switch this mode off a second time.
            IsOn = false;
            OnSwitchOff();
            CurrentSlide = null;
        }

        /// <summary>
        /// 向模式传递设备按下。
        /// </summary>
        public void RaiseDeviceDown(ModeInputEventArgs e) => OnDeviceDown(e);

        /// <summary>
        /// 向模式传递设备移动。
        /// </summary>
        public void RaiseDeviceMove(ModeInputEventArgs e) => OnDeviceMove(e);

        /// <summary>
        /// 向模式传递设备抬起。
        /// </summary>
        public void RaiseDeviceUp(ModeInputEventArgs e) => OnDeviceUp(e);

        /// <summary>
        /// 模式开启时调用。
        /// </summary>
        protected virtual void OnSwitchOn()
        {
        }

        /// <summary>
        /// 模式关闭时调用。
        /// </summary>
        protected virtual void OnSwitchOff()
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
        /// 设备抬起时调用。
        /// </summary>
        protected virtual void OnDeviceUp(ModeInputEventArgs e)
        {
        }
    }

    /// <summary>
    /// 创建模式时使用的设置。
    /// </summary>
    public class ModeSettings
    {
        /// <summary>
        /// 模式下元素是否可以交互。
        /// </summary>
        public bool IsElementInteractionEnabled { get; set; } = true;

        /// <summary>
        /// 模式下是否显示触摸光标。
        /// </summary>
        public bool IsTouchCursorVisible { get; set; } = true;
    }

    /// <summary>
    /// 原模式被释放后画板使用的模式，不处理输入。
    /// </summary>
    public class DisposedMode : Mode
    {
    }

    /// <summary>
    /// 选择模式。
    /// </summary>
    public class SelectionMode : Mode
    {
    }

    /// <summary>
    /// 标记模式是笔模式。
    /// </summary>
    public interface IPenMode
    {
    }

    /// <summary>
    /// 标记模式是擦除模式。
    /// </summary>
    public interface IEraserMode
    {
    }
}
