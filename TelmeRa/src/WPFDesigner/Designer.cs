/*
 * The layout designer of the report cover and of each report page: a canvas that holds its
 * DesignerComponents in the order they were added, enumerates them in that order, and keeps one of
 * them selected. A press on an empty part of the canvas clears the selection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WPFDesigner
{
    /// <summary>
    /// 设计器画布
    /// </summary>
    public class Designer : Canvas, IEnumerable<DesignerComponent>
    {
        /// <summary>
        /// 组件集合（按添加顺序）
        /// </summary>
        private readonly List<DesignerComponent> components = new List<DesignerComponent>();

        public Designer()
        {
            // A background makes the empty canvas hit-testable, so a press there clears the selection.
            Background = Brushes.Transparent;
        }

        /// <summary>
        /// 添加组件
        /// </summary>
        /// <param name="component"></param>
        public void Add(DesignerComponent component)
        {
            components.Add(component);
            Children.Add(component);
        }

        /// <summary>
        /// 移除组件
        /// </summary>
        /// <param name="component"></param>
        public void Remove(DesignerComponent component)
        {
            component.IsSelected = false;
            components.Remove(component);
            Children.Remove(component);
        }

        /// <summary>
        /// 清空组件
        /// </summary>
        public void Clear()
        {
            foreach (DesignerComponent component in components)
            {
                component.IsSelected = false;
            }
            components.Clear();
            Children.Clear();
        }

        /// <summary>
        /// 选中指定组件，其余组件取消选中
        /// </summary>
        /// <param name="component">要选中的组件，null 时全部取消</param>
        public void Select(DesignerComponent component)
        {
            foreach (DesignerComponent item in components)
            {
                item.IsSelected = item == component;
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (e.OriginalSource == this)
            {
                Select(null);
            }
        }

        public IEnumerator<DesignerComponent> GetEnumerator()
        {
            return components.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
