/*
 * Base save record shared by ink kinds: a type tag, colour, thickness and stylus points, each
 * stored under the key named in its SaveInfoMember attribute.
 */
using System;
using System.Diagnostics.Contracts;
using Sytazo.Paint.Framework;
using Sytazo.Storage;
using StorageStandard = Sytazo.Storage.Standard;

namespace Sytazo.Paint.Inks.Storage
{
    /// <summary>
    /// 笔迹保存信息
    /// </summary>
    public abstract class InkSaveInfo : ElementSaveInfo
    {
        /// <summary>
        /// Ink Type
        /// </summary>
        [SaveInfoMember("InkType")]
        public string Type { get; set; }

        /// <summary>
        /// 笔迹颜色
        /// </summary>
        [SaveInfoMember("ForegroundColor")]
        public StorageStandard.Color Foreground { get; set; }

        /// <summary>
        /// 笔迹厚度
        /// </summary>
        [SaveInfoMember("Thickness")]
        public double Thickness { get; set; }

        /// <summary>
        /// 笔迹点集
        /// </summary>
        [SaveInfoMember("Points")]
        public StorageStandard.StylusPointArray Points { get; set; }

        /// <summary>
        /// Lets code in this assembly set the type tag; the public setter of Type allows the same
        /// from anywhere.
        /// </summary>
        internal void SetType(String type)
        {
            Type = type;
        }
    }
}
