/*
 * Builds PNG export paths in two ways. GetDefaultExportFilePath puts a time-stamped name in a
 * localized folder under the user's Documents folder and creates that folder if needed.
 * GetExportFilePath asks through a SaveFileDialog. Both share the same file-name scheme.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Sytazo.Windows.Localization;

namespace DesktopAnnotation
{
    internal class ExportPictureHelper
    {
        /// <summary>
        /// Looked up once when the type initializes, so a later language change does not affect it.
        /// </summary>
        private static readonly string FileNamePrefix = Lang.Get("Lang.Annotation");

        private static readonly string DefaultSaveFolder = Lang.Get("Lang.DesktopAnnotation");

        public const string PngExts = "*.png";
        private const string ImageExtension = ".png";
        /// <summary>
        /// With a label X and "*.png", this yields "X(*.png)|*.png", the text|pattern form a dialog
        /// filter expects.
        /// </summary>
        private const string ShowTextAndExtsFormat = "{0}({1})|{1}";

        /// <summary>
        /// The name is the prefix plus the local time to the second, so two saves within the same
        /// second get the same name.
        /// </summary>
        private static string GetSaveFileName()
        {
            var fileNameWithoutExtension = FileNamePrefix + DateTime.Now.ToString("yyyyMMdd-HHmmss");
            return fileNameWithoutExtension + ImageExtension;
        }

        public static string GetDefaultExportFilePath()
        {
            var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                DefaultSaveFolder);

            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            return Path.Combine(filePath, GetSaveFileName());
        }

        /// <summary>
        /// Returns false with an empty path when the dialog is cancelled. A different extension
        /// gets ".png" appended, so "notes.jpg" becomes "notes.jpg.png".
        /// </summary>
        public static bool GetExportFilePath(out string filePath)
        {
            filePath = string.Empty;

            using (var fileDialog = GetImageExportDialog())
            {
                fileDialog.FileName = GetSaveFileName();

                fileDialog.AddExtension = true;
                if (fileDialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                var fileInfo = new FileInfo(fileDialog.FileName);
                filePath = fileInfo.FullName;
                if (!string.Equals(fileInfo.Extension, ImageExtension, StringComparison.CurrentCultureIgnoreCase))
                {
                    filePath += ImageExtension;
                }

                return true;
            }
        }

        private static SaveFileDialog GetImageExportDialog()
        {
            return new SaveFileDialog
            {
                Filter = string.Format(ShowTextAndExtsFormat, Lang.Get("Lang.SaveAsPicture"), PngExts),
                Title = Lang.Get("Lang.SaveAnnotation")
            };
        }
    }
}
