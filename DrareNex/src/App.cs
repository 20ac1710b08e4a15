/*
 * Allows only one running instance by claiming a named mutex keyed on the executable's module
 * name, then opens the main window with the command-line arguments.
 */
using System.Diagnostics;
using System.Threading;
using System.Windows;

namespace DrareNex
{
  /// <summary>
  /// App.xaml 的交互逻辑
  /// </summary>
  public partial class App : Application
  {
    static Mutex _mutex;
    public App()
    {
      bool createdNew = false;
      // The mutex is requested with initial ownership, so createdNew is false when another process
      // already holds that name.
      _mutex = new System.Threading.Mutex(true,
        Process.GetCurrentProcess().MainModule.ModuleName,
        out createdNew);
      if (!createdNew)
      {
        Application.Current.Shutdown();
      }
    }
    protected override void OnStartup(StartupEventArgs e)
    {
      base.OnStartup(e);
      MainWindow keyWindow = new MainWindow(e.Args);
      keyWindow.Show();
    }
    /// <summary>
    /// Closes this process's mutex handle. It does nothing if no mutex was created.
    /// </summary>
    public static void Reset()
    {
      if (_mutex != null)
        _mutex.Dispose();
    }
  }
}
