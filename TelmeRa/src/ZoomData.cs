/*
 * A modal window that shows the monitoring chart enlarged. It takes the chart control into itself;
 * the caller puts it back into its own host after ShowDialog returns.
 */
using System.Windows.Forms;
using ZedGraph;

namespace TelmeRa
{
    /// <summary>
    /// The enlarged view of a ZedGraph chart.
    /// </summary>
    public class ZoomData : Form
    {
        /// <summary>
        /// Shows zedGraph filling a large, resizable window.
        /// </summary>
        public ZoomData(ZedGraphControl zedGraph)
        {
            Text = zedGraph.GraphPane.Title.Text;
            StartPosition = FormStartPosition.CenterScreen;
            Width = 1024;
            Height = 700;
            ShowInTaskbar = false;
            zedGraph.Dock = DockStyle.Fill;
            Controls.Add(zedGraph);
        }

        /// <summary>
        /// Gives the chart back before the window is destroyed, so it is not disposed with it.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Controls.Clear();
            base.OnFormClosed(e);
        }
    }
}
