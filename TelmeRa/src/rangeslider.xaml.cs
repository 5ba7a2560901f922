/*
 * Combines three 0–100 sliders into one range control. LowerSlider and UpperSlider are two-way
 * bound to LowerValue and UpperValue, and CenterSlider drags the whole span. Any change to either
 * value runs PropertyChanged, which keeps lower ≤ upper, redraws the band and centre thumb through
 * SetProgressBorder, and raises ValueChange. CenterSlider works the other way, turning its
 * position back into both values while isCenterSliderLock stops SetProgressBorder from moving it.
 * The static RangeChangeMode (0 lower, 1 upper, 2 centre) is shared by every instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TelmeRa
{
    public partial class RangeSlider : UserControl
    {
        /// <summary>
        /// 滑块类型 °C、°F
        /// </summary>
        public static int RangeChangeMode = 0;
        public RangeSlider()
        {
            InitializeComponent();
            // The lower thumb's visibility is re-applied on every layout pass, not only when
            // DisableLowerValue changes.
            this.LayoutUpdated += RangeSlider_LayoutUpdated;
        }

        public static readonly RoutedEvent ValueChangeEvent = EventManager.RegisterRoutedEvent("ValueChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RangeSlider));

        /// <summary>
        /// 低位滑块的当前值
        /// </summary>
        public static readonly DependencyProperty
            LowerValueProperty = DependencyProperty.Register(
                "LowerValue",
                typeof(double),
                typeof(RangeSlider),
                new UIPropertyMetadata(10.0, new PropertyChangedCallback(PropertyChanged)));
        /// <summary>
        /// 高位滑块的当前值
        /// </summary>
        public static readonly DependencyProperty
             UpperValueProperty = DependencyProperty.Register(
                 "UpperValue",
                 typeof(double),
                 typeof(RangeSlider),
                 new PropertyMetadata(90.0, new PropertyChangedCallback(PropertyChanged)));

        public static readonly DependencyProperty
            DisableLowerValueProperty = DependencyProperty.Register(
                "DisableLowerValue",
                typeof(bool),
                typeof(RangeSlider),
                new UIPropertyMetadata(false, new PropertyChangedCallback(DisabledLowerValueChanged)));

        public event RoutedEventHandler ValueChange
        {
            add { AddHandler(ValueChangeEvent, value); }
            remove { RemoveHandler(ValueChangeEvent, value); }
        }
        /// <summary>
        /// 低位滑块的值
        /// </summary>
        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }
        /// <summary>
        /// 高位滑块的值
        /// </summary>
        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }
        /// <summary>
        /// 2019.04.30
        /// 为了在图像处理界面中 当选择 模式未中心值
        /// </summary>
        public bool DisableLowerValue
        {
            get { return (bool)GetValue(DisableLowerValueProperty); }
            set { SetValue(DisableLowerValueProperty, value); }
        }

        /// <summary>
        /// 设置低值滑块在 设置中心模式下 不可见
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void DisabledLowerValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangeSlider slider = (RangeSlider)d;
            slider.SetLowerValueVisibility();
        }

        private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangeSlider slider = (RangeSlider)d;

            // The property that was set decides the direction of the correction.
            if (e.Property == RangeSlider.LowerValueProperty)
            {
                RangeChangeMode = slider.isCenterSliderLock ? 2 : 0;
                // Example: with 10 and 90, setting LowerValue to 95 sets UpperValue to 95. That
                // nested call sets RangeChangeMode to 1, finds LowerValue already 95 and raises
                // ValueChange. This outer call then raises it again, so handlers see it twice and
                // the mode ends at 1.
                slider.UpperValue = Math.Max(slider.UpperValue, slider.LowerValue);
            }
            else if (e.Property == RangeSlider.UpperValueProperty)
            {
                RangeChangeMode = slider.isCenterSliderLock ? 2 : 1;
                // Lowering UpperValue below LowerValue pulls LowerValue down with it: upper 5 with
                // lower 10 gives both 5.
                slider.LowerValue = Math.Min(slider.UpperValue, slider.LowerValue);
            }
            slider.SetProgressBorder();
            // The source is a RoutedPropertyChangedEventArgs whose OldValue carries LowerValue and
            // whose NewValue carries UpperValue, both read after the correction.
            RoutedEventArgs args = new RoutedEventArgs(
                RangeSlider.ValueChangeEvent,
                    new RoutedPropertyChangedEventArgs<double>(
                                    slider.LowerValue,
                                    slider.UpperValue));
            slider.RaiseEvent(args);
        }
        /// <summary>
        /// 图像处理界面  用于设置50-50
        /// 2019.05.01
        /// </summary>
        public event EventHandler PressChanged;
        /// <summary>
        /// True only while CenterSlider_ValueChanged writes both values, so the centre thumb is not
        /// resized or moved under the user's drag.
        /// </summary>
        private bool isCenterSliderLock = false;  //50-50滑块
        private void RangeSlider_LayoutUpdated(object sender, EventArgs e)
        {
            SetLowerValueVisibility();
        }

        /// <summary>
        /// Maps the percentages to pixels over ActualWidth minus 10. Example with width 210, lower
        /// 10 and upper 90: thumbs sit at 20 and 180, the right margin is 210-180-10 = 20, MinWidth
        /// is 170, and the centre value is 20/(210-170)*100 = 50.
        /// </summary>
        private void SetProgressBorder()
        {
            if (this.ActualWidth > 10)
            {
                double LowerThumbPosition = (ActualWidth - 10) * LowerValue / 100;
                double UpperThumbPosition = (ActualWidth - 10) * UpperValue / 100;
                double indicatorSize = UpperThumbPosition;
                UpperThumbPosition = ActualWidth - UpperThumbPosition;
                //Control the binder offset
                progressBorder.Margin = new Thickness(LowerThumbPosition, 0, UpperThumbPosition - 10, 0);
                // Detached while CenterSlider.Value is assigned, so this update does not run
                // CenterSlider_ValueChanged and feed back into the two values.
                CenterSlider.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(CenterSlider_ValueChanged);
                if (!isCenterSliderLock)
                {
                    CenterSlider.MinWidth = indicatorSize - LowerThumbPosition + 10;
                    // When the span fills the width, for example 0 to 100, MinWidth equals
                    // ActualWidth. The division is then skipped and the old centre value is kept.
                    if (ActualWidth - CenterSlider.MinWidth != 0)
                    {
                        CenterSlider.Value = (LowerThumbPosition) / (ActualWidth - CenterSlider.MinWidth) * 100;
                    }
                }
                CenterSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(CenterSlider_ValueChanged);
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Recomputed on every render so the band follows size changes as well as value
            // changes.
            SetProgressBorder();
            base.OnRender(drawingContext);
        }


        /// <summary>
        /// Collapsed, so the lower thumb takes no input, but LowerValue keeps its value and still
        /// bounds UpperValue.
        /// </summary>
        public void SetLowerValueVisibility()
        {
            if (DisableLowerValue == true)
            {
                LowerSlider.Visibility = Visibility.Collapsed;
            }
            else
            {
                LowerSlider.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 滑块移动的事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            //小滑块 已经改变了 值
            //该处事件 主要是传值到下一事件
            RoutedEventArgs args = new RoutedEventArgs(RangeSlider.ValueChangeEvent, this);
            // Here the source is this control itself, so handlers must read LowerValue and
            // UpperValue from it rather than from the arguments.
            this.RaiseEvent(args);
        }
        /// <summary>
        /// 2019.05.01 设置图像处理界面50-50按钮值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CenterSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The assignments below run PropertyChanged whenever they change a value, which keeps
            // this at 2 while isCenterSliderLock is set.
            RangeChangeMode = 2; //状态值（中间滑块位置改变）
            isCenterSliderLock = true;
            // The value splits the free track (ActualWidth minus MinWidth) into left and right
            // gaps while the band width stays fixed. Example: width 210, MinWidth 170 and value 75
            // give gaps 30 and 10, so LowerValue is 30*100/200 = 15 and UpperValue is
            // (210-10-10)*100/200 = 95.
            double pixWidth1 = (e.NewValue / 100) * (ActualWidth - CenterSlider.MinWidth);
            double pixWidth2 = ((100.0 - e.NewValue) / 100.0) * (ActualWidth - CenterSlider.MinWidth);
            LowerValue = pixWidth1 * 100 / (ActualWidth - 10);
            UpperValue = ((ActualWidth - pixWidth2) - 10) * 100 / (ActualWidth - 10);
            isCenterSliderLock = false;
        }

        /// <summary>
        /// 2019.05.01 实现按住进度条移动滑块跟随事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LowerSlider_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // PreviewMouseMove tunnels, so this runs before the slider's own handling, but only
            // while the left button is held.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (this.PressChanged != null)
                {
                    // The sender is the boxed int 0 for the lower thumb and 1 for the upper thumb.
                    this.PressChanged(0, e);
                }
                Console.WriteLine("LowerSlider_PreviewMouseMove");
            }
        }

        /// <summary>
        /// 2019.05.01 实现按住进度条移动滑块跟随事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpperSlider_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (this.PressChanged != null)
                {
                    this.PressChanged(1, e);
                }
                Console.WriteLine("UpperSlider_PreviewMouseMove");
            }
        }
    }
}
