/*
 * Holds the highlighter pen settings: the opacity of the highlighter layer, which defaults to 0.3,
 * and a ratio for the tip's height to its width, which defaults to 1. Each setter raises a change
 * only when the new value differs.
 */
using Sytazo.Paint.Framework.Settings;

namespace Sytazo.Paint.Inks.Highlighter
{
	/// <summary>
	/// 提供透明荧光笔书写模式的参数设置。
	/// </summary>
	public class HighlighterWritingModeSettings : BoardSettings
	{
		/// <summary>
		/// Starting opacity for the settings, HighlighterInk and the dynamic inks.
		/// </summary>
		public const double DefaultHighlighterOpacity = 0.3;


		/// <summary>
		/// 荧光笔荧光层
		/// </summary>
		private double _highlighterOpacity = DefaultHighlighterOpacity;

		/// <summary>
		/// 获取或设置荧光笔荧光层的透明度。
		/// </summary>
		public double HighlighterOpacity
		{
			get => _highlighterOpacity;
			set
			{
				if (value.Equals(_highlighterOpacity))
				{
					return;
				}
				_highlighterOpacity = value;
				OnPropertyChanged();
			}
		}


		private double _widthHeightRatio = 1;

		/// <summary>
		/// HighlighterDynamicRenderer multiplies the ink thickness by this value to get the tip
		/// height, so 1 gives a round tip.
		/// </summary>
		public double WidthHeightRatio
		{
			get => _widthHeightRatio;
			set
			{
				if (value.Equals(_widthHeightRatio))
				{
					return;
				}
				_widthHeightRatio = value;
				OnPropertyChanged();
			}
		}

		
	}
}
