/*
 * Provides a borderless-style base window. The constructor merges the BaseWinStyleSmall.xaml
 * dictionary, applies its "WindowStyle" style and keeps that style's control template. Once the
 * window loads, named template parts are looked up and wired to actions: close, drag by the title
 * bar, and optionally maximize and minimize. The isMax and isMin flags are read only at that
 * point, so they must be set before the window loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace alriZo
{
    public class BaseWinSmall : Window
    {
        private ResourceDictionary myWindowResouce;
        private ControlTemplate myTemplate;
        public bool isMax { get; set; }
        public bool isMin { get; set; }

        public BaseWinSmall()
        {
            myWindowResouce = new ResourceDictionary();
            myWindowResouce.Source = new Uri("alriZo;component/Resources/Theme/Default/BaseWinStyleSmall.xaml", UriKind.Relative);
            Resources.MergedDictionaries.Add(myWindowResouce);
            this.Style = (Style)myWindowResouce["WindowStyle"];
            // This assumes the sixth setter of the style holds the template. A style with fewer
            // setters throws here, and a non-Setter entry at that index gives a null reference
            // when Value is read.
            this.myTemplate = (ControlTemplate)(this.Style.Setters[5] as Setter).Value;
            // Template parts only exist once the template has been applied, so FindName calls are
            // deferred until Loaded.
            this.Loaded += (e, p) =>
            {
                this.InitializeEvent();
            };
        }

        private void InitializeEvent()
        {
            // FindName is given this as the templated parent. A missing part returns null, and
            // that null fails later when its event is subscribed.
            var btnClose = (Button)this.myTemplate.FindName("btnclose", this);
            var bordTitle = (Border)this.myTemplate.FindName("bordTitle", this);

            btnClose.Click += (e, p) =>
            {
                this.Close();
            };

            ((Border)this.myTemplate.FindName("bordTitle", this)).MouseLeftButtonDown += (s1, e1) => { this.DragMove(); }; //鼠标拖动窗口

            if (this.isMax)
            {
                //窗体全屏设置
                FullScreenHelper.RepairWpfWindowFullScreenBehavior(this);

                // The maximize button is hidden by default in the template, so it appears only
                // when isMax is true.
                var MaxBtn = (Button)this.myTemplate.FindName("btnMax", this);
                MaxBtn.Visibility = Visibility.Visible;

                // 窗体最大化按钮时触发  
                MaxBtn.Click += (sender, e) =>
                {
                    // The button toggles between Normal and Maximized and swaps the button image
                    // to match each state. Any state other than Normal, including Minimized, is
                    // treated as the maximized branch.
                    if (this.WindowState == WindowState.Normal)
                    {
                        this.WindowState = WindowState.Maximized;

                        Uri uriImgMax = new Uri("pack://application:,,,/Resources/Images/windows/BtnMax.png", UriKind.Absolute);
                        System.Windows.Media.Imaging.BitmapImage img = new System.Windows.Media.Imaging.BitmapImage(uriImgMax);
                        System.Windows.Media.ImageBrush imgbrush = new System.Windows.Media.ImageBrush(img);
                        imgbrush.Stretch = System.Windows.Media.Stretch.None;

                        MaxBtn.Background = imgbrush;
                    }
                    else
                    {
                        this.WindowState = WindowState.Normal;
                        System.Uri uriImgNor = new Uri("pack://application:,,,/Resources/Images/windows/BtnNonal.png", UriKind.Absolute);
                        System.Windows.Media.Imaging.BitmapImage img = new System.Windows.Media.Imaging.BitmapImage(uriImgNor);
                        System.Windows.Media.ImageBrush imgbrush = new System.Windows.Media.ImageBrush(img);
                        imgbrush.Stretch = System.Windows.Media.Stretch.None;
                        MaxBtn.Background = imgbrush;
                    }
                };
            }


            if (this.isMin)
            {
                // Like maximize, this button is only made visible and wired when isMin is true.
                var MinBtn = (Button)this.myTemplate.FindName("btnMin", this);
                MinBtn.Visibility = Visibility.Visible;
                MinBtn.Click += (e, p) => { this.MinWin(); };
            }

        }

        private void MinWin()
        {
            this.WindowState = WindowState.Minimized;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }

    }
}
