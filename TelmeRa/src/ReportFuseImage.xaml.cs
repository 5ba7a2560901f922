/*
 * Code-behind that only loads the XAML: a grid holding a single VisImg image element.
 */
using System.Windows.Controls;

namespace TelmeRa
{
    /// <summary>
    /// ReportFuseImage.xaml 的交互逻辑
    /// </summary>
    public partial class ReportFuseImage : UserControl
    {
        public ReportFuseImage()
        {
            InitializeComponent();
        }
    }
}
