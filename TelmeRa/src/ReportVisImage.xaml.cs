/*
 * Code-behind that only loads the XAML: a grid holding a single VisImg image element.
 */
using System.Windows.Controls;

namespace TelmeRa
{
    /// <summary>
    /// ReportVisImage.xaml 的交互逻辑
    /// </summary>
    public partial class ReportVisImage : UserControl
    {
        public ReportVisImage()
        {
            InitializeComponent();
        }
    }
}
