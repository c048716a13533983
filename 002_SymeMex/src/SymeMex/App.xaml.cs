using System;
using System.Windows;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Reflection;
using SymeMex.Models;
using SymeMex.Platform;
using Microsoft.Extensions.DependencyInjection;


namespace SymeMex
{
	public partial class App : Application
	{
		private static readonly Semaphore singleInstanceWatcher;

		private static readonly bool createdNew;

		static App()
		{
			try
			{
				singleInstanceWatcher = new Semaphore(0, 1, Assembly.GetExecutingAssembly().GetName().Name, out createdNew);

				if (!createdNew)
				{
					Process current = Process.GetCurrentProcess();
					string processName = current.ProcessName;
					if (processName.IndexOf('.') > 0) { processName = processName.Substring(0, processName.IndexOf('.')); }

					foreach (Process process in Process.GetProcessesByName(processName))
					{
						if (process.Id != current.Id)
						{
							NativeMethods.SetForegroundWindow(process.MainWindowHandle);
							NativeMethods.ShowWindow(process.MainWindowHandle, WindowShowStyle.Restore);
							break;
						}
					}

					Environment.Exit(-2);
				}
			}
			catch (Exception e)
		    {
		   		System.Windows.Forms.MessageBox.Show("Exception: " + e.ToString());
		   	}
		}

        public App()
        {
            RegisterPlatformIoC();
        }

        private void RegisterPlatformIoC()
        {
            // collection of dependency injections
            var services = new ServiceCollection();

            services.AddSingleton<IAppVersion, SymeMex.Platform.WPF.AppVersion>();
            services.AddSingleton<INetwork, SymeMex.Platform.Windows.Network>();
            services.AddSingleton<IDevice, SymeMex.Platform.Windows.Device>();
            services.AddSingleton<IBattery, SymeMex.Platform.Windows.Battery>();
            services.AddSingleton<IAudioService, SymeMex.Platform.Windows.AudioService>();

            // Branding specific settings
            services.AddSingleton<SymeMex.Branding.IBrand, SymeMex.Branding.Snap>();

            // create the service provider
            AppData.DIContainer = services.BuildServiceProvider();
        }

        protected ViewModelLocator Locator
        {
            get { return ((ViewModelLocator)Current.Resources["Locator"]); }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Locator.Sync.StartAutoSync += new EventHandler(OnStartAutoSync);
        }

        private void OnStartAutoSync(object sender, EventArgs e)
        {
            TryAutoSync();
        }

        private void TryAutoSync()
        {
            if (Locator.Sync.CanAutoSync())
            {
                Locator.Sync.SyncCommand.Execute(Locator.Sync);
            }
        }

        public static string[] Args { get; set; }

        protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

            Args = e.Args;
       
			Locator.Sync.StartAutoSync += new EventHandler(OnStartAutoSync);
		}

		protected override void OnExit(ExitEventArgs e)
		{
            // Ends the log writer thread, which would otherwise keep the process alive.
            LogWriter.Instance.Close();
            base.OnExit(e);
		}

		private static class NativeMethods
		{
			[DllImport("user32.dll")]
			internal static extern bool SetForegroundWindow(IntPtr hWnd);

			[DllImport("user32.dll")]
			internal static extern bool ShowWindow(IntPtr hWnd, WindowShowStyle nCmdShow);
		}

		//show splash screen
		[STAThread]
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public static void Main()
		{
			SplashScreen splash = new SplashScreen("splash.png");
			splash.Show(true);

			App app = new App();
			
			app.InitializeComponent();
			app.Run();
		}
	


		internal enum WindowShowStyle : uint
		{
			Hide = 0u,
			ShowNormal = 1u,
			ShowMinimized = 2u,
			ShowMaximized = 3u,
			Maximize = 3u,
			ShowNormalNoActivate = 4u,
			Show = 5u,
			Minimize = 6u,
			ShowMinNoActivate = 7u,
			ShowNoActivate = 8u,
			Restore = 9u,
			ShowDefault = 10u,
			ForceMinimized = 11u
		}
	}
}
