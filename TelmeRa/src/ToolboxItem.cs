/*
 * A toolbox entry that, once pressed and dragged with the left button, serializes its content to
 * XAML and starts a copy drag-and-drop carrying a DragObject. When its parent is a WrapPanel, the
 * drop also carries a desired size of 1.3 times the panel's item size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelmeRa
{
    public class ToolboxItem : ContentControl
    {
        static ToolboxItem()
        {
            // Makes the control pick up a style keyed by its own type rather than
            // ContentControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolboxItem), new FrameworkPropertyMetadata(typeof(ToolboxItem)));
        }

        Point? dragStartPoint = null;
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // Remembers the press; any later move with the left button still down starts the drag.
            dragStartPoint = e.GetPosition(this);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Releasing the button forgets the press, so plain hover moves never start a drag.
            if (e.LeftButton != MouseButtonState.Pressed)
                dragStartPoint = null;

            if (dragStartPoint.HasValue)
            {
                string xaml = System.Windows.Markup.XamlWriter.Save(Content);
                DragObject data = new DragObject();
                data.Xaml = xaml;
               
                var panel = System.Windows.Media.VisualTreeHelper.GetParent(this) as System.Windows.Controls.WrapPanel; 
                if (panel!=null)
                {

                    double scale=1.3;

                    // An ItemWidth of 50 and an ItemHeight of 40 give a desired size of 65 by 52.
                    data.DesiredSize = new Size(panel.ItemWidth * scale, panel.ItemHeight * scale);                  
                }
  
                // DoDragDrop returns only when the drop ends; Handled stops the move event from
                // bubbling further.
                DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
                e.Handled = true;
            }
        }
    }
}
