/*
 * Board settings for record writing mode, holding one switch for whether stroke details are
 * collected.
 */
using Sytazo.Paint.Framework.Settings;

namespace Sytazo.Paint.Settings
{
    public class RecordWritingModeSettings : BoardSettings
    {
        /// <summary>
        /// 是否需要收集笔画数据
        /// 1. 多人标记需要能够撤销
        /// 2. 启动 HTTP Service 的时候，需要进行渲染
        /// </summary>
        private bool _needCollectStrokeDetails;

        public bool NeedCollectStrokeDetails
        {
            get => _needCollectStrokeDetails;
            set
            {
                // Assigning the current value returns early, so listeners are notified only on a
                // real change.
                if(value == _needCollectStrokeDetails) return;
                _needCollectStrokeDetails = value;
                OnPropertyChanged();
            }
        }
    }
}
