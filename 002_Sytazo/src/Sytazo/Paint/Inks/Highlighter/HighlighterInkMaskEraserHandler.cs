/*
 * Eraser handler type for highlighter inks whose empty body leaves all behaviour to EraserHandler.
 */
using System.Windows.Ink;
using Sytazo.Paint.Erasing;
using Sytazo.Paint.Framework;
using Sytazo.Paint.Tools.Erasers.Ink;
using Sytazo.Windows.Mathematics.Geometries;

namespace Sytazo.Paint.Inks.Highlighter
{
	internal class HighlighterInkMaskEraserHandler : EraserHandler
	{
		
	}
}
