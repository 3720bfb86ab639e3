/*
 * Base window that applies the shared WindowNormalStyle resource in its constructor. Once the
 * window has loaded, it looks up the close button and the title border in the WindowNormalTemplate
 * resource and wires them to close and drag the window. Subclasses get this styled frame without
 * adding their own handlers. The template must contain elements named btnClose and borderTitle,
 * because a missing one casts to null and the event subscription then throws.
 */
using System.Windows;
using System.Windows.Controls;

namespace alriZo
{
    /// <summary>
    /// BaseWinNormal继承自Window类，该类应用Normal Window窗体模板，标准窗体
    /// </summary>
    public class BaseWinNormal : Window
    {
        public BaseWinNormal()
        {
            this.InitializeStyle();
            this.Loaded += (e, p) =>
            {
                //当窗体加载后，才能通过FindName方法，获取模板中的控件，因此之前无法通过Template.FindName的方式获取控件
                this.InitializeElement();
            };
        }

        void w(object e, RoutedEventArgs p)
        {
            InitializeElement();
        }

        /// <summary>
        /// 应用模板
        /// </summary>
        private void InitializeStyle()
        {
            this.Style = (Style)Application.Current.Resources["WindowNormalStyle"];
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitializeElement()
        {
            // FindName with this window as the templated parent returns the elements created for
            // this window, so it only works once the template has been applied.
            ControlTemplate windowTemplate = (ControlTemplate)Application.Current.Resources["WindowNormalTemplate"];
            InitControl(windowTemplate);
        }

        /// <summary>
        /// 初始化控件的作用，手动实现部分的功能
        /// </summary>
        /// <param name="windowTemplate"></param>
        private void InitControl(ControlTemplate windowTemplate)
        {
            Button btnClose = (Button)windowTemplate.FindName("btnClose", this);
            Border borderTitle = (Border)windowTemplate.FindName("borderTitle", this);

            btnClose.Click += (e, p) =>
            {
                this.Close();
            };
            borderTitle.MouseLeftButtonDown += (s1, e1) =>
            {
                // DragMove requires the left button to be down, and a MouseLeftButtonDown handler
                // always meets that condition.
                this.DragMove();
            };

        }

        /// <summary>
        /// 重写OnClosing方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }
    }
}
