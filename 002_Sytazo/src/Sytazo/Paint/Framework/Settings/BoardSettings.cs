/*
 * Board settings: the base of every settings object a board keeps (one per type, created on first
 * use with its Board set), the base of filter settings with their enabled switch, and the two small
 * contracts that settings and filters implement.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Sytazo.Paint.Framework.Settings
{
    /// <summary>
    /// 画板设置的基类。每个画板对每种设置只保存一个实例。
    /// </summary>
    public abstract class BoardSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// 此设置所属的画板。
        /// </summary>
        public Board Board { get; internal set; }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 引发 <see cref="PropertyChanged"/> 事件。
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// 筛选器设置的基类。
    /// </summary>
    public abstract class BoardFilterSettings : BoardSettings
    {
        private bool _isEnabled = true;

        /// <summary>
        /// 筛选器是否启用，默认为 true。
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (value == _isEnabled) return;
                _isEnabled = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// 可以从另一个设置对象更新自身的设置。
    /// </summary>
    public interface IUpdateBoardSettings
    {
        /// <summary>
        /// 从给定的设置更新自身。
        /// </summary>
        void UpdateBoardSettings(BoardSettings boardSettings);
    }

    /// <summary>
    /// 标记一个类型使用 <typeparamref name="T"/> 作为它的设置。
    /// </summary>
    public interface IAttachedSetting<T> where T : BoardSettings
    {
    }
}
