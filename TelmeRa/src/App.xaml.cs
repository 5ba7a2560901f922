/*
 * The program's start: shows MainWindow and hands it the file named on the command line, if any,
 * which MainWindow opens once it has loaded.
 */
using System.Windows;

namespace TelmeRa
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            TelmeRa.MainWindow main = new TelmeRa.MainWindow();
            // Windows that MainWindow creates while it is built would otherwise count as the main one.
            MainWindow = main;
            if (e.Args.Length > 0)
            {
                main.TempDuty = e.Args[0];
            }
            main.Show();
        }
    }
}
