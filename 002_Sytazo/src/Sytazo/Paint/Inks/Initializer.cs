/*
 * Hooks the ink module into a board by registering three filters with BoardFilterProvider, in this
 * order: eraser gestures, the smart pen's selection button and the smart pen's pressure. The
 * parameterless Initialize does nothing.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Inks.Hardware.SmartPen;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 默认的初始化器
    /// </summary>
    public class Initializer : IPaintInitializer
    {
        void IPaintInitializer.Initialize()
        {
            
        }

        void IPaintInitializer.Initialize(Board board)
        {
            BoardFilterProvider.AddFilter(board, new EraserGestureFilter());
            BoardFilterProvider.AddFilter(board, new SmartPenSelectionButtonFilter());
            BoardFilterProvider.AddFilter(board, new SmartPenPressureFilter());
        }
    }
}
