/*
 * Storage form of an affine matrix: its six elements, converted to and from the WPF matrix.
 */
namespace Sytazo.Storage.Standard
{
    /// <summary>
    /// 可存储的变换矩阵。
    /// </summary>
    public struct Matrix
    {
        /// <summary>第一行第一列。</summary>
        public double M11 { get; set; }

        /// <summary>第一行第二列。</summary>
        public double M12 { get; set; }

        /// <summary>第二行第一列。</summary>
        public double M21 { get; set; }

        /// <summary>第二行第二列。</summary>
        public double M22 { get; set; }

        /// <summary>X 方向平移。</summary>
        public double OffsetX { get; set; }

        /// <summary>Y 方向平移。</summary>
        public double OffsetY { get; set; }

        /// <summary>从 WPF 矩阵转换。</summary>
        public static explicit operator Matrix(System.Windows.Media.Matrix matrix) => new Matrix
        {
            M11 = matrix.M11, M12 = matrix.M12, M21 = matrix.M21, M22 = matrix.M22,
            OffsetX = matrix.OffsetX, OffsetY = matrix.OffsetY
        };

        /// <summary>转换为 WPF 矩阵。</summary>
        public static explicit operator System.Windows.Media.Matrix(Matrix matrix) =>
            new System.Windows.Media.Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22,
                matrix.OffsetX, matrix.OffsetY);
    }
}
