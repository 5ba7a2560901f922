/*
 * One item of a Designer: it wraps a FrameworkElement and lets the user select it, move it with the
 * mouse (a press on the content itself, or on the frame when the content keeps the press, as a
 * TextBox does) and resize it from the handles of its frame, as CanMove, CanHResize and CanVResize
 * allow. Its own Canvas.Left/Top are bound both ways to its content's, because callers set and
 * read the position on either of them. Resizing sets the content's Width and Height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace WPFDesigner
{
    /// <summary>
    /// 设计器组件
    /// </summary>
    public class DesignerComponent : ContentControl
    {
        /// <summary>
        /// 最小尺寸
        /// </summary>
        private const double MinSize = 10;

        /// <summary>
        /// Backing value of IsSelected; the frame only exists while it is true and the component
        /// sits under an adorner layer.
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// Created when the component is selected and an adorner layer is found; cleared again on
        /// deselection, so at most one frame belongs to the component.
        /// </summary>
        private DesignerAdorner adorner;

        /// <summary>
        /// Which of left/top, content width and content height the current mouse capture changes;
        /// BeginDrag sets all three together.
        /// </summary>
        private bool dragMove, dragH, dragV;
        /// <summary>
        /// Press point in parent coordinates.
        /// </summary>
        private Point dragStart;
        /// <summary>
        /// Position and size at the press; each mouse move is applied to these rather than added to
        /// the last move, so steps do not add up.
        /// </summary>
        private double startLeft, startTop, startWidth, startHeight;

        /// <summary>
        /// 可移动
        /// </summary>
        public bool CanMove { get; set; }

        /// <summary>
        /// 可水平缩放
        /// </summary>
        public bool CanHResize { get; set; }

        /// <summary>
        /// 可垂直缩放
        /// </summary>
        public bool CanVResize { get; set; }

        public DesignerComponent(FrameworkElement content)
        {
            Content = content;
            // The Canvas places the component, not its content, so a position set on the content
            // reaches the Canvas through this binding, and a drag that sets the component's
            // position writes back to the content.
            SetBinding(Canvas.LeftProperty, new Binding() { Source = content, Path = new PropertyPath(Canvas.LeftProperty), Mode = BindingMode.TwoWay });
            SetBinding(Canvas.TopProperty, new Binding() { Source = content, Path = new PropertyPath(Canvas.TopProperty), Mode = BindingMode.TwoWay });
        }

        /// <summary>
        /// 是否选中（选中时显示边框与缩放手柄）
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Null while the component is not yet in a visual tree; then no frame is shown,
                // and a later assignment of true creates it.
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
                if (value && adorner == null && layer != null)
                {
                    adorner = new DesignerAdorner(this);
                    layer.Add(adorner);
                }
                else if (!value && adorner != null)
                {
                    // Looks the layer up again because the component may have left it since the
                    // frame was added.
                    AdornerLayer.GetAdornerLayer(adorner.AdornedElement)?.Remove(adorner);
                    adorner = null;
                }
            }
        }

        /// <summary>
        /// The preview pass runs before the content sees the press, so even content that keeps the
        /// press, such as a TextBox, gets selected; Designer.Select also deselects every other
        /// component.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            Designer designer = Parent as Designer;
            if (designer != null)
            {
                designer.Select(this);
            }
            else
            {
                IsSelected = true;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // When the content already handled the press, the component is not moved from here;
            // only the frame can move it then.
            if (!e.Handled)
            {
                e.Handled = BeginDrag(CanMove, false, false, e);
            }
        }

        /// <summary>
        /// 开始拖动：移动和/或缩放
        /// </summary>
        internal bool BeginDrag(bool move, bool hResize, bool vResize, MouseButtonEventArgs e)
        {
            FrameworkElement content = Content as FrameworkElement;
            // Returning false leaves the press unhandled when nothing may change.
            if (!(move || hResize || vResize) || content == null)
            {
                return false;
            }
            dragMove = move;
            dragH = hResize;
            dragV = vResize;
            // Measured against the parent canvas, which stays still while the component moves
            // under the pointer.
            dragStart = e.GetPosition(Parent as IInputElement);
            // Left and Top are NaN until first set; they count as 0.
            startLeft = double.IsNaN(Canvas.GetLeft(this)) ? 0 : Canvas.GetLeft(this);
            startTop = double.IsNaN(Canvas.GetTop(this)) ? 0 : Canvas.GetTop(this);
            // ActualWidth is used because Width may be unset (NaN) on auto-sized content.
            startWidth = content.ActualWidth;
            startHeight = content.ActualHeight;
            // The capture is the drag state: OnMouseMove acts only while it is held, and it keeps
            // moves coming when the pointer leaves the component.
            CaptureMouse();
            return true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            FrameworkElement content = Content as FrameworkElement;
            if (!IsMouseCaptured || content == null)
            {
                return;
            }
            // With startLeft 50 and a press at x 100, a move to x 130 gives dx 30 and Left 80; a
            // move to x 20 gives dx -80, and Left is clamped to 0.
            Point point = e.GetPosition(Parent as IInputElement);
            double dx = point.X - dragStart.X;
            double dy = point.Y - dragStart.Y;
            if (dragMove)
            {
                Canvas.SetLeft(this, Math.Max(0, startLeft + dx));
                Canvas.SetTop(this, Math.Max(0, startTop + dy));
            }
            if (dragH)
            {
                // With startWidth 40 and dx -35 the width would be 5, so it is held at MinSize 10.
                content.Width = Math.Max(MinSize, startWidth + dx);
            }
            if (dragV)
            {
                content.Height = Math.Max(MinSize, startHeight + dy);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseCaptured)
            {
                // Releasing the capture ends the drag, so later moves are ignored.
                ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 选中边框：边框本身用于移动，右、下及右下角手柄用于缩放
        /// </summary>
        private class DesignerAdorner : Adorner
        {
            /// <summary>
            /// Thickness of the frame, which is drawn this far outside each edge of the component;
            /// Handle is the side of each square handle.
            /// </summary>
            private const double Frame = 3;
            private const double Handle = 8;

            private readonly VisualCollection visuals;
            private readonly Border frame, right, bottom, corner;

            public DesignerAdorner(DesignerComponent component) : base(component)
            {
                visuals = new VisualCollection(this);
                bool h = component.CanHResize;
                bool v = component.CanVResize;
                // The frame is always visible but only moves the component when CanMove is set; a
                // null cursor leaves the pointer unchanged.
                frame = AddPart(component, component.CanMove, false, false, true, component.CanMove ? Cursors.SizeAll : null, null);
                right = AddPart(component, false, h, false, h, Cursors.SizeWE, Brushes.White);
                bottom = AddPart(component, false, false, v, v, Cursors.SizeNS, Brushes.White);
                corner = AddPart(component, false, h, v, h && v, Cursors.SizeNWSE, Brushes.White);
            }

            private Border AddPart(DesignerComponent component, bool move, bool hResize, bool vResize, bool visible, Cursor cursor, Brush background)
            {
                Border part = new Border()
                {
                    BorderBrush = Brushes.DodgerBlue,
                    BorderThickness = new Thickness(background == null ? Frame : 1),
                    Background = background,
                    Cursor = cursor,
                    Visibility = visible ? Visibility.Visible : Visibility.Collapsed
                };
                // The handle is outside the component's visual tree, so the press is routed here
                // and BeginDrag captures the mouse for the component, whose OnMouseMove then
                // performs the resize.
                part.MouseLeftButtonDown += (sender, e) => e.Handled = component.BeginDrag(move, hResize, vResize, e);
                visuals.Add(part);
                return part;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                double w = AdornedElement.RenderSize.Width;
                double h = AdornedElement.RenderSize.Height;
                // For a 100 by 40 component the frame is at (-3,-3) sized 106 by 46, and the right
                // handle at (96,16) sized 8 by 8, centred on the right edge.
                frame.Arrange(new Rect(-Frame, -Frame, w + 2 * Frame, h + 2 * Frame));
                right.Arrange(new Rect(w - Handle / 2, (h - Handle) / 2, Handle, Handle));
                bottom.Arrange(new Rect((w - Handle) / 2, h - Handle / 2, Handle, Handle));
                corner.Arrange(new Rect(w - Handle / 2, h - Handle / 2, Handle, Handle));
                return finalSize;
            }

            /// <summary>
            /// The parts are not in the logical tree; these overrides are what let WPF render them
            /// and route hits to them.
            /// </summary>
            protected override int VisualChildrenCount
            {
                get { return visuals.Count; }
            }

            protected override Visual GetVisualChild(int index)
            {
                return visuals[index];
            }
        }
    }
}
