/*
 * WPF user control whose only logic is loading its XAML-defined layout.
 */
using System.Windows.Controls;

namespace TelmeRa
{
    /// <summary>
    /// CommentControl.xaml 的交互逻辑
    /// </summary>
    public partial class CommentControl : UserControl
    {
        public CommentControl()
        {
            // Without this call the control renders empty.
            InitializeComponent();
        }
    }
}
