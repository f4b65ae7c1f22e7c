/*
 * Passes a fixed startup key to the SingleInstanceApp base, then calls CultureUtils.InitCulture.
 */
using System.Windows;
using Sytazo.Windows;
using MiniApps.YamlLanguage;

namespace DesktopMagnifier
{
	public partial class App : SingleInstanceApp
	{
		public App() : base("DesktopMagnifier_App_Startup")
		{
			CultureUtils.InitCulture();
		}
	}
}
