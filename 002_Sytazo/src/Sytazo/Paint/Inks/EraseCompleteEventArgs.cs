using System.Collections.Generic;
using Sytazo.Diagnostics.Annotations;
using Sytazo.Documents;
using Sytazo.Paint.Framework;

namespace Sytazo.Paint.Inks
{
    /// <inheritdoc />
    /// <summary>
    /// 擦除完成（橡皮擦擦除和选择工具擦除完成）
    /// </summary>
    [PublicAPI]
    public class EraseCompleteEventArgs : EraseEventArgs
    {
        /// <summary>
        /// 当前页ID
        /// </summary>
        public string CurrentSlideId { get; set; }

        /// <summary>
        /// 擦除的笔迹信息
        /// </summary>
        public List<Element> DeleteInks { get; set; }

        /// <summary>
        /// 分段擦除的操作（可能为空）
        /// </summary>
        public List<Element> NewInks { get; set; }
    }
}
