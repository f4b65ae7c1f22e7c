/*
 * Writes a stroke's stylus points to the debug output as C# statements that rebuild the same
 * StylusPointCollection, one spc.Add line per point carrying X, Y and pressure.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Ink;
using System.Windows.Input;

namespace Sytazo.Paint.Inks
{
    [Obsolete("此类只能在 DEBUG 下调用")]
    public static class DebugPrintStrokePoint
    {
        public static void Write(Stroke stroke)
        {
            Write(stroke.StylusPoints);
        }

        public static void Write(StylusPointCollection spc)
        {
            var sb = new StringBuilder();
            sb.Append("            StylusPointCollection spc;\r\n            spc = new StylusPointCollection();");
            foreach (StylusPoint stylusPoint in spc)
            {
                // The trailing f makes the printed pressure a float literal, so the text can be
                // pasted back as code.
                sb.Append(
                    $"spc.Add(new StylusPoint({stylusPoint.X}, {stylusPoint.Y}, {stylusPoint.PressureFactor}f));\r\n");
            }
            Debug.WriteLine(sb.ToString());
        }
    }
}
