using System.Diagnostics.Contracts;
using Sytazo.Paint.Framework;
using Sytazo.Storage;
using Standard = Sytazo.Storage.Standard;

namespace Sytazo.Paint.Inks.Storage
{
    /// <summary>
    /// 图案笔的保存信息
    /// </summary>
    [SaveInfoContract("RoadInk", Description = "图案笔")]
    public class RoadInkSaveInfo : ElementSaveInfo
    {
        /// <summary>
        /// 笔迹点集
        /// </summary>
        [SaveInfoMember("Points", IsRequired = true)]
        public Standard.StylusPointArray Points { get; set; }

        /// <summary>
        /// 笔迹类型
        /// </summary>
        [SaveInfoMember("StrokeType", IsRequired = true, Description = "笔迹类型")]
        public InkType StrokeType { get; set; }
    }
}
