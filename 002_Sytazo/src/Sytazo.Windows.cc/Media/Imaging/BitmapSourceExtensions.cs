/*
 * Encodes a bitmap into a memory stream or a file.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace Sytazo.Windows.Media.Imaging
{
    /// <summary>
    /// Encoding of <see cref="BitmapSource"/>.
    /// </summary>
    public static class BitmapSourceExtensions
    {
        /// <summary>
        /// Encodes the bitmap into a new stream, positioned at its start.
        /// </summary>
        public static MemoryStream ToMemoryStream(this BitmapSource source, ImageFormat format)
        {
            var stream = new MemoryStream();
            Encode(source, format, stream);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Encodes the bitmap into a file, in the format its extension names (.png, .jpg, .jpeg, .bmp).
        /// An existing file is replaced when <paramref name="overwrite"/> is true, and is an error
        /// otherwise.
        /// </summary>
        public static void SaveToFile(this BitmapSource source, string filePath, bool overwrite)
        {
            var format = GetFormat(Path.GetExtension(filePath));
            using (var file = new FileStream(filePath, overwrite ? FileMode.Create : FileMode.CreateNew))
            {
                Encode(source, format, file);
            }
        }

        private static ImageFormat GetFormat(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".png":
                    return ImageFormat.Png;
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".bmp":
                    return ImageFormat.Bmp;
                default:
                    throw new NotSupportedException($"No image format for the extension \"{extension}\".");
            }
        }

        private static void Encode(BitmapSource source, ImageFormat format, Stream stream)
        {
            BitmapEncoder encoder;
            switch (format)
            {
                case ImageFormat.Jpeg:
                    encoder = new JpegBitmapEncoder();
                    break;
                case ImageFormat.Bmp:
                    encoder = new BmpBitmapEncoder();
                    break;
                default:
                    encoder = new PngBitmapEncoder();
                    break;
            }

            encoder.Frames.Add(BitmapFrame.Create(source));
            encoder.Save(stream);
        }
    }
}
