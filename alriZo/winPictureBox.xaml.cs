/*
 * Shows one image file in a window that fills a screen's working area, and lets the user zoom,
 * drag and move the picture between monitors. GIFs go into a GifImageLib control and other files
 * into a WPF Image, both held in PicturePanel. The constructor records the picture's pixel size in
 * PBox and a first screen size in SBox. Window_Loaded then places the window on a screen and picks
 * a starting panel size. Each zoom path resizes PicturePanel relative to PBox, re-centres
 * borderMainPanel on the Canvas using SBox and writes the percentage into laZoom.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace alriZo
{
    public partial class winPictureBox : Window
    {
        /// <summary>
        /// Pixel size of the picture, assigned only in the constructor. Every zoom percentage is
        /// PicturePanel's size divided by this, and every preset multiplies it.
        /// </summary>
        private Size PBox = new Size();//图片大小
        /// <summary>
        /// Size of the working area the window currently covers. Each handler that places the
        /// window on a screen rewrites it, and every centring step subtracts the panel size from
        /// it.
        /// </summary>
        private Size SBox = new Size();//屏幕大小
        /// <summary>
        /// Scratch ratios used by Window_Loaded and FullPrtSc_Click. Both methods reset them before
        /// computing, so no value carries over between calls.
        /// </summary>
        private double iScale = 0;
        private double iwScale = 0;
        private double ihScale = 0;
        /// <summary>
        /// Last mouse position relative to the window. It is set on left button down and refreshed
        /// by DoMove, so each drag step applies only the movement since the previous event.
        /// </summary>
        private Point point;
        /// <summary>
        /// True from a left button press on borderMainPanel until release. The Ctrl branch of
        /// MouseMove also clears it.
        /// </summary>
        private bool IsMove = false;
        /// <summary>
        /// Index into Screen.AllScreens of the screen chosen by Window_Loaded or the screen-switch
        /// handlers. borderMainPanel_MouseMove declares its own local of the same name, so
        /// Ctrl-moving leaves this field as it was.
        /// </summary>
        private int iScreen = 0;

        public winPictureBox(string filePath)
        {
            InitializeComponent();
            string extension = System.IO.Path.GetExtension(filePath);
            // The test is a case-sensitive substring match, so a file named x.GIF takes the plain
            // Image branch below.
            if (extension.IndexOf(".gif") > -1)
            {
                GifImageLib.GifImage image = new GifImageLib.GifImage();
                image.Margin = new Thickness(0);
                // Fill makes the animated image follow PicturePanel's size exactly, because the
                // zoom code only ever resizes the panel.
                image.Stretch = System.Windows.Media.Stretch.Fill;
                image.Source = filePath;
                PictureBox.Children.Add(image);
            }
            else
            {
                Image image = new Image();
                image.Margin = new Thickness(0);
                // UriKind.Absolute makes the Uri constructor throw for a relative path, so
                // filePath must be absolute for non-GIF files.
                image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(filePath, System.UriKind.Absolute));
                PictureBox.Children.Add(image);
            }
            //重新得到屏幕大小
            SBox.Width = System.Windows.Forms.SystemInformation.WorkingArea.Width;
            SBox.Height = System.Windows.Forms.SystemInformation.WorkingArea.Height;
            SBox.Width = SBox.Width;
            SBox.Height = SBox.Height;
            this.Width = SBox.Width;
            this.Height = SBox.Height;

            //得到图片大小
            System.Drawing.Image picture = System.Drawing.Image.FromFile(filePath);
            // System.Drawing reports the size in pixels. PBox therefore holds pixel counts, and
            // 100% zoom sets the panel to that many WPF units.
            PBox.Height = picture.Height;
            PBox.Width = picture.Width;
            PBox.Width = PBox.Width;
            PBox.Height = PBox.Height;
            // 只取大小，用完即释放，文件不再被占用
            picture.Dispose();
        }

        #region Initialize window

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is resized to the chosen screen's working area and moved to its top-left
            // corner, so SBox and the window size always match after this block.
            if (System.Windows.Forms.Screen.AllScreens.Length > 0)
            {
                for (int i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
                {
                    // This takes the first screen whose working area ends more than 400 beyond the
                    // window's Left. With screens 1920 and 1280 wide side by side from 0 and
                    // Left = 1600, screen 0 fails (1600 < 1520 is false) and screen 1 (ending at
                    // 3200) is chosen.
                    if (this.Left < ScreenArea(System.Windows.Forms.Screen.AllScreens[i].WorkingArea).Right - 400)
                    {
                        iScreen = i;
                        break;
                    }
                }
                //多屏幕显示
                System.Windows.Forms.Screen currentScreen = System.Windows.Forms.Screen.AllScreens[iScreen];
                Rect workingArea = ScreenArea(currentScreen.WorkingArea);
                SBox.Height = workingArea.Height;
                SBox.Width = workingArea.Width;
                this.Height = SBox.Height;
                this.Width = SBox.Width;
                this.Top = workingArea.Top;
                this.Left = workingArea.Left;
            }
            else
            {
                //重新得到屏幕大小
                SBox.Width = ScreenArea(System.Windows.Forms.SystemInformation.WorkingArea).Width;
                SBox.Height = ScreenArea(System.Windows.Forms.SystemInformation.WorkingArea).Height;
                this.Width = SBox.Width;
                this.Height = SBox.Height;
            }

            // The first matching branch sets the starting size. Pictures within 20 units of the
            // screen edge are shrunk to fit, very narrow or very short pictures are enlarged, and
            // all others show at 100%.
            iScale = 0;
            iwScale = 0;
            ihScale = 0;
            // 按照原图显示大小
            if (PBox.Width + 20 > SBox.Width)
            {
                // The larger ratio is the one that makes both sides fit. For example, PBox
                // 3000x2000 on SBox 1920x1040 gives iwScale 3000/1900 = 1.579 and ihScale
                // 2000/1020 = 1.961. Dividing by 1.961 yields a panel of about 1530x1020.
                iwScale = PBox.Width / (SBox.Width-20);
                ihScale = PBox.Height / (SBox.Height-20);
                if (iwScale > ihScale)
                    iScale = iwScale;
                else
                    iScale = ihScale;

                PicturePanel.Width = PBox.Width / iScale;
                PicturePanel.Height = PBox.Height / iScale;
            }
            else if (PBox.Height + 20 > SBox.Height)
            {
                // This branch is reached when the width fits but the height is within 20 of the
                // screen. The arithmetic matches the branch above.
                iwScale = PBox.Width / (SBox.Width - 20);
                ihScale = PBox.Height / (SBox.Height - 20);
                if (iwScale > ihScale)
                    iScale = iwScale;
                else
                    iScale = ihScale;

                PicturePanel.Width = PBox.Width / iScale;
                PicturePanel.Height = PBox.Height / iScale;
            }
            else if (PBox.Width < 62)
            {
                // This branch is reached only for pictures that fit the screen. It enlarges by the
                // larger of (side+62)/side. A 40x30 picture gives 102/40 = 2.55 and 92/30 = 3.067,
                // so the panel becomes about 123x92.
                iwScale = (PBox.Width + 62) / PBox.Width;
                ihScale = (PBox.Height + 62) / PBox.Height;
                if (iwScale > ihScale)
                    iScale = iwScale;
                else
                    iScale = ihScale;

                PicturePanel.Width = PBox.Width * iScale;
                PicturePanel.Height = PBox.Height * iScale;
            }
            else if (PBox.Height < 32)
            {
                // This branch applies only when the width is at least 62. A 200x20 picture gives
                // 232/200 = 1.16 and 52/20 = 2.6, so the panel becomes 520x52.
                iwScale = (PBox.Width + 32) / PBox.Width;
                ihScale = (PBox.Height + 32) / PBox.Height;
                if (iwScale > ihScale)
                    iScale = iwScale;
                else
                    iScale = ihScale;

                PicturePanel.Width = PBox.Width * iScale;
                PicturePanel.Height = PBox.Height * iScale;
            }
            else
            {
                PicturePanel.Width = PBox.Width;
                PicturePanel.Height = PBox.Height;
            }

            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);

            // The label uses the height ratio rounded to two places. A 1020-high panel over a
            // 2000-high picture shows 51%.
            laZoom.Text = (Math.Round((PicturePanel.Height / PBox.Height), 2) * 100).ToString() + "%";
        }

        /// <summary>
        /// 屏幕工作区（像素）换算为窗口所用的设备无关单位，缩放比例大于 100% 时两者不同
        /// </summary>
        private Rect ScreenArea(System.Drawing.Rectangle area)
        {
            // TransformFromDevice maps device pixels to WPF units. At 150% display scaling M11 and
            // M22 are 1/1.5, so a 1920x1080 area becomes 1280x720. FromVisual needs the window to
            // be shown, which is why this is only called from Loaded and later handlers.
            System.Windows.Media.Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
            return new Rect(area.Left * m.M11, area.Top * m.M22, area.Width * m.M11, area.Height * m.M22);
        }

        #endregion

        //Zoom & Narrow
        private void Window_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // One wheel notch upward adds twenty steps of 0.1% of PBox, which is 2% of the
            // original size. This happens only while both sides are under five times the original.
            // The check comes before the step, so a panel at 499% ends at 501%.
            if (e.Delta > 0)//Zoom
            {
                if (PicturePanel.Width < PBox.Width * 5 && PicturePanel.Height < PBox.Height * 5)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        PicturePanel.Width += this.PBox.Width * 0.001;
                        PicturePanel.Height += this.PBox.Height * 0.001;
                    }
                    laZoom.Text = (Math.Round((PicturePanel.Height / PBox.Height), 2) * 100).ToString() + "%";
                }
            }
            else//Narrow
            {
                // w and h are the size after a 2% step down. The step is refused when either side
                // would drop below 62x32 units or to 5% of the original. Both refusals return
                // before the re-centring at the end of the method. With PBox 1000x800 and a panel
                // of 70x56, w is 50, so nothing changes.
                double w = PicturePanel.Width - PBox.Width * 0.02;
                double h = PicturePanel.Height - PBox.Height * 0.02;
                if (w < 62 || h < 32)
                {
                    laZoom.Text = (Math.Round((PicturePanel.Height / PBox.Height), 2) * 100).ToString() + "%";
                    return;
                }
                else if (w <= PBox.Width / 20 || h <= PBox.Height / 20)
                {
                    laZoom.Text = "5%";
                    return;
                }
                else
                {
                    // When the step is allowed it removes twenty steps of 0.1% of PBox, mirroring
                    // the zoom-in path.
                    if (PicturePanel.Width > PBox.Width / 20 && PicturePanel.Height > PBox.Height / 20)
                    {
                        for (int i = 0; i < 20; i++)
                        {
                            PicturePanel.Width -= this.PBox.Width * 0.001;
                            PicturePanel.Height -= this.PBox.Height * 0.001;
                        }
                        laZoom.Text = (Math.Round((PicturePanel.Height / PBox.Height), 2) * 100).ToString() + "%";
                    }
                }
            }
            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
        }

        #region 另外几种方式关闭，如放大缩小、ctrl+移动等

        private void ButClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //还原原图比例显示
        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            // The panel returns to the picture's pixel size. The preset menu check marks set by
            // SingleCheck are left unchanged.
            PicturePanel.Width = PBox.Width;
            PicturePanel.Height = PBox.Height;
            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            laZoom.Text = "100%";
        }

        //全窗口显示
        private void FullPrtSc_Click(object sender, RoutedEventArgs e)
        {
            iScale = 0;
            iwScale = 0;
            ihScale = 0;
            // This is the inverse of Window_Loaded's ratio, and it takes the smaller value, so the
            // picture fits inside SBox less 20 in both directions. Small pictures are enlarged
            // too. A 400x300 picture on 1920x1040 gives 4.75 and 3.4, so the panel becomes
            // 1360x1020 and the label shows 340%.
            iwScale = (SBox.Width - 20) / PBox.Width;
            ihScale = (SBox.Height - 20) / PBox.Height;
            if (iwScale < ihScale)
                iScale = iwScale;
            else
                iScale = ihScale;

            PicturePanel.Width = PBox.Width * iScale;
            PicturePanel.Height = PBox.Height * iScale;
            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            laZoom.Text = (Math.Round((PicturePanel.Height / PBox.Height), 2) * 100).ToString() + "%";
        }

        /// <summary>
        /// Makes the zoom presets behave like radio items: every preset is unchecked, then the
        /// clicked one is checked. sender must be a MenuItem or the cast throws.
        /// </summary>
        private void SingleCheck(object sender)
        {
            ZoomIn125.IsChecked = false;
            ZoomIn150.IsChecked = false;
            ZoomIn200.IsChecked = false;
            ZoomIn300.IsChecked = false;
            ZoomIn400.IsChecked = false;
            ZoomOut75.IsChecked = false;
            ZoomOut50.IsChecked = false;
            ZoomOut25.IsChecked = false;
            ((MenuItem)sender).IsChecked = true;
        }

        private void ZoomIn125_Click(object sender, RoutedEventArgs e)
        {
            SingleCheck(sender);
            // Each preset sizes the panel from PBox, not from the current size, so repeated clicks
            // do not compound.
            PicturePanel.Width = PBox.Width * 1.25;
            PicturePanel.Height = PBox.Height * 1.25;
            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            laZoom.Text = "125%";
        }

        private void ZoomIn150_Click(object sender, RoutedEventArgs e)
        {
            SingleCheck(sender);
            PicturePanel.Width = this.PBox.Width * 1.5;
            PicturePanel.Height = this.PBox.Height * 1.5;
            //让图像居中显示
            this.borderMainPanel.SetValue(Canvas.TopProperty, (this.SBox.Height - PicturePanel.Height) / 2);
            this.borderMainPanel.SetValue(Canvas.LeftProperty, (this.SBox.Width - PicturePanel.Width) / 2);
            laZoom.Text = "150%";
        }

        private void ZoomIn200_Click(object sender, RoutedEventArgs e)
        {
            SingleCheck(sender);
            PicturePanel.Width = this.PBox.Width * 2;
            PicturePanel.Height = this.PBox.Height * 2;
            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            laZoom.Text = "200%";
        }

        private void ZoomIn300_Click(object sender, RoutedEventArgs e)
        {
            SingleCheck(sender);
            PicturePanel.Width = this.PBox.Width * 3;
            PicturePanel.Height = this.PBox.Height * 3;
            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            laZoom.Text = "300%";
        }

        private void ZoomIn400_Click(object sender, RoutedEventArgs e)
        {
            SingleCheck(sender);
            PicturePanel.Width = this.PBox.Width * 4;
            PicturePanel.Height = this.PBox.Height * 4;
            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            laZoom.Text = "400%";
        }

        private void ZoomOut75_Click(object sender, RoutedEventArgs e)
        {
            SingleCheck(sender);
            PicturePanel.Width = this.PBox.Width * 0.75;
            PicturePanel.Height = this.PBox.Height * 0.75;
            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            laZoom.Text = "75%";
        }

        private void ZoomOut50_Click(object sender, RoutedEventArgs e)
        {
            SingleCheck(sender);
            PicturePanel.Width = this.PBox.Width * 0.5;
            PicturePanel.Height = this.PBox.Height * 0.5;
            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            laZoom.Text = "50%";
        }

        private void ZoomOut25_Click(object sender, RoutedEventArgs e)
        {
            SingleCheck(sender);
            PicturePanel.Width = this.PBox.Width * 0.25;
            PicturePanel.Height = this.PBox.Height * 0.25;
            //让图像居中显示
            borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
            borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            laZoom.Text = "25%";
        }

        private void borderMainPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsMove = true;
            // Passing null gives the position relative to the window's root, the same frame DoMove
            // uses for later positions.
            point = e.GetPosition(null);
        }

        private void borderMainPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsMove = false;
            // Releasing the button ends the drag and restores the cursor that MouseMove switched
            // to a hand.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        //ctrl按住在多个显示器上移动
        private void borderMainPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // This local shadows the field of the same name, so a screen found here is not
            // remembered for btnScreen_Click or ChangingOver_Click.
            int iScreen = 0;
            try
            {
                System.Windows.Input.Key key = System.Windows.Input.Key.LeftCtrl;
                // Only the left Ctrl key is checked. The right Ctrl key falls through to the plain
                // drag branch.
                bool ctrlDown = System.Windows.Input.Keyboard.IsKeyDown(key);

                if (ctrlDown == true)//动 
                {
                    this.Cursor = System.Windows.Input.Cursors.Hand;
                    IntPtr wpfWindowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                    // After the handle is passed to Class_WinAPI.Move, the window snaps to the
                    // first screen whose working area's right edge lies beyond Left. This test has
                    // no 400-unit allowance, unlike Window_Loaded.
                    alriZo.Common.Class_WinAPI.Move(wpfWindowHandle);
                    if (System.Windows.Forms.Screen.AllScreens.Length > 0)
                    {
                        for (int i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
                        {
                            if (this.Left < ScreenArea(System.Windows.Forms.Screen.AllScreens[i].WorkingArea).Right)
                            {
                                iScreen = i;
                                break;
                            }
                        }
                        //多屏幕显示
                        System.Windows.Forms.Screen currentScreen = System.Windows.Forms.Screen.AllScreens[iScreen];
                        Rect workingArea = ScreenArea(currentScreen.WorkingArea);
                        SBox.Height = workingArea.Height;
                        SBox.Width = workingArea.Width;
                        this.Height = SBox.Height;
                        this.Width = SBox.Width;
                        this.Top = workingArea.Top;
                        this.Left = workingArea.Left;
                    }
                    else
                    {
                        //重新得到屏幕大小
                        SBox.Width = ScreenArea(System.Windows.Forms.SystemInformation.WorkingArea).Width;
                        SBox.Height = ScreenArea(System.Windows.Forms.SystemInformation.WorkingArea).Height;
                        this.Width = SBox.Width;
                        this.Height = SBox.Height;
                    }
                    //让图像居中显示
                    borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
                    borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
                    //停止，避免失去 ctrl被按住的状态
                    this.IsMove = false;
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                }
                else
                {
                    //在此窗口中拖动
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        if (this.IsMove)
                        {
                            this.Cursor = System.Windows.Input.Cursors.Hand;
                            DoMove(borderMainPanel, e);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Shifts the panel by the mouse movement since the last event, then stores the new
        /// position. With point at (100,100) and the mouse now at (110,95), the panel moves 10
        /// right and 5 up.
        /// </summary>
        private void DoMove(Border image, MouseEventArgs e)
        {
            double X = e.GetPosition(null).X - point.X;
            double Y = e.GetPosition(null).Y - point.Y;
            double winLeft = Canvas.GetLeft(image) + X;
            double winTop = Canvas.GetTop(image) + Y;
            Canvas.SetLeft(image, winLeft);
            Canvas.SetTop(image, winTop);
            point = e.GetPosition(null);
        }

        //播放到另外一个显示器
        private void btnScreen_Click(object sender, RoutedEventArgs e)
        {

            // The current screen is found first, then the next one is chosen, wrapping to screen 0
            // after the last. With three screens and the window on screen 2, it moves to screen 0.
            if (System.Windows.Forms.Screen.AllScreens.Length > 1)//有外接显示器
            {
                for (int i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
                {
                    if (this.Left < ScreenArea(System.Windows.Forms.Screen.AllScreens[i].WorkingArea).Right)
                    {
                        iScreen = i;
                        break;
                    }
                }
                // Advancing from the found index works because the loop above has just overwritten
                // iScreen whenever any screen matched.
                if (iScreen < (System.Windows.Forms.Screen.AllScreens.Length - 1))
                {
                    iScreen += 1;
                }
                else
                    iScreen = 0;
                //重新得到屏幕
                System.Windows.Forms.Screen currentScreen = System.Windows.Forms.Screen.AllScreens[iScreen];
                Rect workingArea = ScreenArea(currentScreen.WorkingArea);
                SBox.Height = workingArea.Height;
                SBox.Width = workingArea.Width;
                this.Height = SBox.Height;
                this.Width = SBox.Width;
                this.Top = workingArea.Top;
                this.Left = workingArea.Left;
                //让图像居中显示
                borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
                borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            }
            else
                System.Windows.MessageBox.Show("请连接其他显示设备！", "播放器", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        //快捷菜单窗口迁移
        private void ChangingOver_Click(object sender, RoutedEventArgs e)
        {
            // Same screen rotation as btnScreen_Click, reached from the context menu. With a
            // single screen only the message box appears.
            if (System.Windows.Forms.Screen.AllScreens.Length > 1)//有外接显示器
            {
                for (int i = 0; i < System.Windows.Forms.Screen.AllScreens.Length; i++)
                {
                    if (this.Left < ScreenArea(System.Windows.Forms.Screen.AllScreens[i].WorkingArea).Right)
                    {
                        iScreen = i;
                        break;
                    }
                }
                if (iScreen < (System.Windows.Forms.Screen.AllScreens.Length - 1))
                {
                    iScreen += 1;
                }
                else
                    iScreen = 0;
                //重新得到屏幕
                System.Windows.Forms.Screen currentScreen = System.Windows.Forms.Screen.AllScreens[iScreen];
                Rect workingArea = ScreenArea(currentScreen.WorkingArea);
                SBox.Height = workingArea.Height;
                SBox.Width = workingArea.Width;
                this.Height = SBox.Height;
                this.Width = SBox.Width;
                this.Top = workingArea.Top;
                this.Left = workingArea.Left;
                //让图像居中显示
                borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
                borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            }

            else
                System.Windows.MessageBox.Show("请连接其他显示设备！", "播放器", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        //键盘输入控制窗口
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys nudge the panel 3 units without re-centring. The plus and minus keys
            // repeat the wheel zoom logic for the main-keyboard keys only, so numpad plus and
            // minus do nothing here.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
            else if (e.Key == Key.Right)//右
            {
                double X = Canvas.GetLeft(borderMainPanel) + 3;
                Canvas.SetLeft(borderMainPanel, X);
            }
            else if (e.Key == Key.Left)//左
            {
                double X = Canvas.GetLeft(borderMainPanel) - 3;
                Canvas.SetLeft(borderMainPanel, X);
            }
            else if (e.Key == Key.Up)//上
            {
                double Y = Canvas.GetTop(borderMainPanel) - 3;
                Canvas.SetTop(borderMainPanel, Y);
            }
            else if (e.Key == Key.Down)//下
            {
                double Y = Canvas.GetTop(borderMainPanel) + 3;
                Canvas.SetTop(borderMainPanel, Y);
            }
            else if (e.Key == Key.OemPlus)//放大
            {
                if (PicturePanel.Width < PBox.Width * 5 && PicturePanel.Height < PBox.Height * 5)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        PicturePanel.Width += PBox.Width * 0.001;
                        PicturePanel.Height += PBox.Height * 0.001;
                    }
                    laZoom.Text = (Math.Round((PicturePanel.Height / PBox.Height), 2) * 100).ToString() + "%";
                }              
                //让图像居中显示
                borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
                borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
            }
            else if(e.Key == Key.OemMinus)//缩小
            {
                double w = PicturePanel.Width - PBox.Width * 0.02;
                double h = PicturePanel.Height - PBox.Height * 0.02;
                // On a refused zoom-out the label is refreshed but the panel is not re-centred,
                // because centring sits only in the final branch.
                if (w < 62 || h < 32)
                {
                    laZoom.Text = (Math.Round((PicturePanel.Height / PBox.Height), 2) * 100).ToString() + "%";
                }
                else if (w <= PBox.Width / 20 || h <= PBox.Height / 20)
                {
                    laZoom.Text = "5%";
                }
                else
                {
                    if (PicturePanel.Width > PBox.Width / 20 && PicturePanel.Height > PBox.Height / 20)
                    {
                        for (int i = 0; i < 20; i++)
                        {
                            PicturePanel.Width -= PBox.Width * 0.001;
                            PicturePanel.Height -= PBox.Height * 0.001;
                        }
                        laZoom.Text = (Math.Round((PicturePanel.Height / PBox.Height), 2) * 100).ToString() + "%";
                    }
                    //让图像居中显示
                    borderMainPanel.SetValue(Canvas.TopProperty, (SBox.Height - PicturePanel.Height) / 2);
                    borderMainPanel.SetValue(Canvas.LeftProperty, (SBox.Width - PicturePanel.Width) / 2);
                }
            }
        }
        #endregion
    }
}
