/*
 * Flags classifying a transform matrix. Bits combine, e.g. translation plus scaling equals 3.
 */
using System.Windows.Ink;

namespace System.Windows.Ink
{
    [Flags]
    internal enum MatrixTypes
    {
        TRANSFORM_IS_IDENTITY = 0,
        TRANSFORM_IS_TRANSLATION = 1,
        TRANSFORM_IS_SCALING = 2,
        TRANSFORM_IS_UNKNOWN = 4
    }
}
