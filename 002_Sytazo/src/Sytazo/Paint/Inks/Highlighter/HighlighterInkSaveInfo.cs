/*
 * Adds the highlighter layer's opacity to the common ink save data, stored under the
 * HighlighterOpacity key.
 */
using Sytazo.Paint.Inks.Storage;
using Sytazo.Storage;

namespace Sytazo.Paint.Inks.Highlighter
{
	public class HighlighterInkSaveInfo : InkSaveInfo
	{
		/// <summary>
		/// 获取或设置荧光笔的荧光层的透明度。
		/// </summary>
		[SaveInfoMember("HighlighterOpacity", Description = "荧光笔透明度", IsRuntime = true)]
		public double HighlighterOpacity { get; set; }
	}
}
