/*
 * Immutable description of a road-style stroke: the ink kind, the stroke class to use and the
 * scale. Scale must be positive; 0 or a negative value throws ArgumentException, and the default
 * is 1.
 */
using System;
using Sytazo.Storage.Standard;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 魔法笔画信息
    /// </summary>
    public class MagicStrokeInfo
    { 
        public MagicStrokeInfo(InkType strokeType, Type type, double scale = 1.0f)
        {
            if (scale <= 0.0f)
            {
                throw new ArgumentException($"{scale}必须为正");
            }

            StrokeType = strokeType;
            Type = type;
            Scale = scale;
        }
        public double Scale { get; }

        /// <summary>
        /// 笔画类型
        /// </summary>
        public Type Type { get; }

        /// <summary>
        /// 笔画种类
        /// </summary>
        public InkType StrokeType { get; }
    }
}
