/*
 * Code-behind that only loads the XAML: the IRImg image beside lblMax, lblMin and color labels.
 */
using System.Windows.Controls;

namespace TelmeRa
{
    /// <summary>
    /// ReportIRImage.xaml 的交互逻辑
    /// </summary>
    public partial class ReportIRImage : UserControl
    {
        public ReportIRImage()
        {
            InitializeComponent();
        }
    }
}
