using System.Windows;

namespace BriroNex;

/// <summary>
///     Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
}
