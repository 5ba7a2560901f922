/*
 * PageVideo's monitoring chart: while the mouse moves over it, a tooltip shows the time under the
 * cursor and each curve's temperature at its point nearest to that time. ZedMonitor_MouseLeave
 * closes it.
 */
using System;
using System.Text;
using System.Windows.Controls.Primitives;
using ZedGraph;

namespace TelmeRa
{
    public partial class PageVideo
    {
        /// <summary>
        /// Shows the time and the curves' values nearest to the cursor.
        /// </summary>
        private void zedMonitor_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            GraphPane pane = zedMonitor.GraphPane;
            if (pane.CurveList.Count == 0 || !pane.Chart.Rect.Contains(e.Location))
            {
                tootip.IsOpen = false;
                return;
            }
            double x, y;
            pane.ReverseTransform(e.Location, out x, out y);
            StringBuilder text = new StringBuilder(new XDate(x).ToString("HH:mm:ss.fff"));
            foreach (CurveItem curve in pane.CurveList)
            {
                int nearest = -1;
                double distance = double.MaxValue;
                for (int i = 0; i < curve.Points.Count; i++)
                {
                    double d = Math.Abs(curve.Points[i].X - x);
                    if (d < distance)
                    {
                        distance = d;
                        nearest = i;
                    }
                }
                if (nearest >= 0)
                {
                    text.AppendFormat("\n{0}: {1:F1}{2}", curve.Label.Text, curve.Points[nearest].Y, Common.TempUnit);
                }
            }
            // The chart is a WinForms control, so the tooltip is placed from the mouse position
            // inside its host rather than from WPF's mouse.
            tootip.PlacementTarget = wfHost;
            tootip.Placement = PlacementMode.Relative;
            tootip.HorizontalOffset = e.X + 16;
            tootip.VerticalOffset = e.Y + 16;
            tootip.Content = text.ToString();
            tootip.IsOpen = true;
        }
    }
}
