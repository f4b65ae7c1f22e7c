/*
 * Sets the UI culture to the programs' language, zh-CN, and loads that language's texts into Lang
 * from the YAML file embedded in this assembly.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Sytazo.Windows.Localization;
using YamlDotNet.Serialization;

namespace MiniApps.YamlLanguage
{
    /// <summary>
    /// Culture set-up of the programs.
    /// </summary>
    public static class CultureUtils
    {
        private const string LanguageName = "zh-CN";
        private const string ResourceName = "Sytazo.Windows.Localization." + LanguageName + ".yaml";

        /// <summary>
        /// Makes zh-CN the UI culture of this and later threads and loads its texts into
        /// <see cref="Lang"/>. Without the language file, Lang keeps returning the keys.
        /// </summary>
        public static void InitCulture()
        {
            var culture = CultureInfo.GetCultureInfo(LanguageName);
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            using (var stream = typeof(CultureUtils).Assembly.GetManifestResourceStream(ResourceName))
            {
                if (stream == null)
                {
                    return;
                }

                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    var texts = new DeserializerBuilder().Build().Deserialize<Dictionary<string, string>>(reader);
                    Lang.Load(texts ?? new Dictionary<string, string>());
                }
            }
        }
    }
}
