/*
 * Runs the WPF application startup. It allows one running instance, calls KillProcess with
 * "ffmpeg", then attaches extensions for exception logging, the Prism bootstrapper, auto-update
 * and UgeeDriverRecoverExtension. ExtensionCollection.Add calls each extension's Attach, so the
 * order of the Add calls is the setup order.
 */
using System;
using System.Windows;
using System.ServiceModel;
using CyriDex.Business.Helpers;
using CyriDex.Shell.Extensions;

namespace CyriDex.Shell
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application, IExtensibleObject<App>
    {
        public App()
            : base()
        {
            Extensions = new ExtensionCollection<App>(this);
            // These handlers are subscribed in the constructor, so they run before the ones
            // ExceptionExtension adds. Both kinds of unhandled exception call KillProcess with
            // "ffmpeg".
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ProcessHelper.GetInstance().KillProcess("ffmpeg");
        }

        void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            ProcessHelper.GetInstance().KillProcess("ffmpeg");
        }

        /// <summary>
        /// 获得挂载点
        /// </summary>
        public IExtensionCollection<App> Extensions
        {
            get;
            private set;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // When Start returns false, ShowFirstInstance is called and this process shuts down
            // before any extension is attached.
            if (!Sytazo.SingeInstance.SingleInstance.Start())
            {
                Sytazo.SingeInstance.SingleInstance.ShowFirstInstance();
                Application.Current.Shutdown();
                return;
            }

            ProcessHelper.GetInstance().KillProcess("ffmpeg");
            base.OnStartup(e);
            // ExceptionExtension is added first so its logging handlers are in place while
            // BootstrappExtension runs the bootstrapper inside its Attach.
            this.Extensions.Add(new ExceptionExtension());
            this.Extensions.Add(new BootstrappExtension());
            this.Extensions.Add(new AutoUpdateExtension());
            this.Extensions.Add(new UgeeDriverRecoverExtension());

            Sytazo.SingeInstance.SingleInstance.Stop();
        }
    }
}
