/*
 * An Application that runs once per session. The first process holds a mutex named from the
 * startup key and listens on a named pipe; a later process sends its command line there and ends
 * inside this constructor. The first process raises OtherInstanceStartedUp on its UI thread for each
 * such launch, after bringing its main window to the front when asked to.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Sytazo.Windows.Native.Win32;

namespace Sytazo.Windows
{
    /// <summary>
    /// An application of which one process runs per session.
    /// </summary>
    public class SingleInstanceApp : Application
    {
        private const int ConnectTimeoutInMilliseconds = 5000;

        private readonly Mutex _mutex;
        private readonly CancellationTokenSource _listening = new CancellationTokenSource();

        /// <summary>
        /// Makes this process the running instance for <paramref name="startupKey"/>, or, when another
        /// process of this session already is, sends it this command line and ends this process.
        /// </summary>
        protected SingleInstanceApp(string startupKey, SingleInstanceOptions options = SingleInstanceOptions.None)
        {
            var pipeName = $"{startupKey}_{Process.GetCurrentProcess().SessionId}";
            _mutex = new Mutex(true, @"Local\" + startupKey, out var isFirst);
            if (!isFirst)
            {
                if (!options.HasFlag(SingleInstanceOptions.NoPreviousProcess))
                {
                    // This launch may take the foreground; it passes that right on, so that the running
                    // process can activate its window.
                    User32.AllowSetForegroundWindow(-1);
                }

                SendCommandLine(pipeName, Environment.GetCommandLineArgs());
                Environment.Exit(0);
            }

            Task.Run(() => ListenAsync(pipeName, _listening.Token));
            Exit += OnExit;
        }

        /// <summary>
        /// Gets or sets whether a later launch restores and activates <see cref="Application.MainWindow"/>;
        /// true by default.
        /// </summary>
        public bool ActivatedOnOtherInstanceStartingUp { get; set; } = true;

        /// <summary>
        /// Occurs on the UI thread each time another process of this application starts up and hands
        /// over its command line.
        /// </summary>
        public event EventHandler<OtherInstanceStartedUpEventArgs> OtherInstanceStartedUp;

        private static void SendCommandLine(string pipeName, string[] args)
        {
            try
            {
                using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    client.Connect(ConnectTimeoutInMilliseconds);
                    var writer = new BinaryWriter(client);
                    writer.Write(args.Length);
                    foreach (var arg in args)
                    {
                        writer.Write(arg);
                    }

                    writer.Flush();
                }
            }
            catch (Exception ex) when (ex is IOException || ex is TimeoutException)
            {
                // The running instance did not take the command line; this launch still ends.
            }
        }

        private async Task ListenAsync(string pipeName, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                using (var server = new NamedPipeServerStream(pipeName, PipeDirection.In, 1,
                           PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                {
                    try
                    {
                        await server.WaitForConnectionAsync(token).ConfigureAwait(false);
                        var reader = new BinaryReader(server);
                        var args = new string[reader.ReadInt32()];
                        for (var i = 0; i < args.Length; i++)
                        {
                            args[i] = reader.ReadString();
                        }

                        _ = Dispatcher.BeginInvoke(new Action(() => OnOtherInstanceStartedUp(args)));
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                    catch (IOException)
                    {
                        // A launch that broke off while sending; wait for the next one.
                    }
                }
            }
        }

        private void OnOtherInstanceStartedUp(string[] args)
        {
            var window = MainWindow;
            if (ActivatedOnOtherInstanceStartingUp && window != null)
            {
                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }

                window.Activate();
            }

            OtherInstanceStartedUp?.Invoke(this, new OtherInstanceStartedUpEventArgs(args));
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            _listening.Cancel();
            _mutex.ReleaseMutex();
            _mutex.Dispose();
        }
    }
}
