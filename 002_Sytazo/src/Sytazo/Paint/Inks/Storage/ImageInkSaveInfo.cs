using System;
using System.Diagnostics.Contracts;
using Sytazo.Paint.Framework;
using Sytazo.Storage;
using Standard = Sytazo.Storage.Standard;

namespace Sytazo.Paint.Inks.Storage
{
    /// <summary>
    /// 图案笔的保存信息
    /// </summary>
    [SaveInfoContract("ImageInk", Description = "图案笔")]
    public class ImageInkSaveInfo : ElementSaveInfo
    {
        /// <summary>
        /// 笔迹点集
        /// </summary>
        [SaveInfoMember("Points", IsRequired = true)]
        public Standard.StylusPointArray Points { get; set; }

        /// <summary>
        /// 笔迹图片资源路径
        /// </summary>
        [SaveInfoMember("Source", IsRequired = true, Description = "笔迹图片资源路径")]
        public Standard.Uri Source { get; set; }

        /// <summary>
        /// 笔迹图片的缩放笔
        /// </summary>
        [SaveInfoMember("Scale", Description = "笔迹图片的缩放笔")]
        public double Scale { get; set; }
    }
}
