/*
 * Window code-behind that only loads its XAML layout and adds no logic.
 */
using System.Windows;

namespace TelmeRa
{
    /// <summary>
    /// IRImageProcess.xaml 的交互逻辑
    /// </summary>
    public partial class IRImageProcess : Window
    {
        public IRImageProcess()
        {
            InitializeComponent();
        }
    }
}
