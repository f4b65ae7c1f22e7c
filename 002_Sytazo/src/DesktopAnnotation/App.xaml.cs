/*
 * Runs the annotation app as a single instance and uses the command line to decide whether to show
 * the window. The constructor wires up the startup, second-instance and unhandled-exception
 * handlers, and keeps the app alive until it is shut down explicitly. The first launch and any
 * later launch that reaches this instance follow the same rule. A lone --autostart argument leaves
 * the window hidden. Anything else brings the window to its normal state on the monitor named by
 * --monitor=, or on the primary monitor.
 */
using Sytazo.Paint.Framework;
using Sytazo.Paint.Inks.HighPrecision.Erasing;
using Sytazo.Windows;
using MiniApps.YamlLanguage;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Logger = DesktopAnnotation.Logger;

namespace DesktopAnnotation
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : SingleInstanceApp
    {
        public App() : base("DesktopAnnotation_App_Startup", SingleInstanceOptions.NoPreviousProcess)
        {
            ActivatedOnOtherInstanceStartingUp = false;
            // With explicit shutdown, WPF keeps the process running while no window is open, as
            // after an --autostart launch.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            PaintInitializationManager.RegisterPaintBoardInitializer<Generation6OrCompatibleDeviceEraserSizeBoardInitializer>();
            OtherInstanceStartedUp += App_OtherInstanceStartedUp;
            Startup += App_Startup;
            //InitCulture
            CultureUtils.InitCulture();
            // Logger
            Logger.InitLogger();
            //异常处理
            Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
        }
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Only logs the exception; e.Handled is not set here.
            Logger.Instance.Error(e.Exception, "DispatcherUnhandledException", nameof(Current_DispatcherUnhandledException));
        }
        private void App_Startup(object sender, StartupEventArgs e)
        {
            var commandLineArgs = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the executable path at index 0, so Length 2 means
            // --autostart is the only argument.
            if (commandLineArgs.Length == 2 && commandLineArgs[1] == "--autostart")
            {
                return;
            }
            WindowStateManager.GoToNormal(GetDisplayRect(commandLineArgs));
        }

        private void App_OtherInstanceStartedUp(object sender, OtherInstanceStartedUpEventArgs e)
        {
            var commandLineArgs = e.CommandLineArgs;
            if (commandLineArgs.Length == 2 && commandLineArgs[1] == "--autostart")
            {
                return;
            }
            WindowStateManager.GoToNormal(GetDisplayRect(commandLineArgs));
        }

        private Rect GetDisplayRect(string[] args)
        {
            const string monitorArg = "--monitor=";
            // Example: --monitor=abc yields the id abc. An unknown id, or no such argument, falls
            // back to the primary monitor.
            var monitorParameter = args.FirstOrDefault(x => x.StartsWith(monitorArg));
            if(monitorParameter != null)
            {
                var id = monitorParameter.Substring(monitorArg.Length);
                var monitorDevice = Monitor.Devices.FirstOrDefault(x => x.Id == id);
                if(monitorDevice != null)
                {
                    return monitorDevice.PixelBounds;
                }
            }
            return Monitor.PrimaryDevice.PixelBounds;
        }
    }
}
