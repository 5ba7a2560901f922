/*
 * Code-behind for a window that holds only the testPro progress bar; it just loads the XAML.
 */
namespace TelmeRa
{
    /// <summary>
    /// ProgressWin.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressWin : System.Windows.Window
    {
        public ProgressWin()
        {
            InitializeComponent();
        }
    }
}
