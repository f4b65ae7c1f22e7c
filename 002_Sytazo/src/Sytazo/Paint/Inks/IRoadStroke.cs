using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 可行进的笔画
    /// </summary>
    internal interface IRoadStroke
    {
        /// <summary>
        /// 移动距离
        /// </summary>
        double StepLength { get; }

        /// <summary>
        /// 步骤量
        /// </summary> 
        int StepAmount { get; }

        /// <summary>
        /// 绘制方法
        /// </summary>
        IList<System.Action<DrawingContext, Point>> DrawActions { get; }
    }
}
