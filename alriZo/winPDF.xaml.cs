/*
 * Shows one PDF file in a MoonPdfPanel with page navigation, zoom controls and its own minimize,
 * maximize and close controls. The constructor stores the path and sets the title. Loaded opens
 * the file, fills the page combo with "page/total" items and starts a 200 ms timer. Each tick
 * reads the panel's current page to rewrite the combo text and to dim or enable the first,
 * previous, next, last and zoom buttons. Typing a digit in the combo swaps it for a textbox, and
 * Enter there jumps to the typed page. Closing the window stops the timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MoonPdfLib;

namespace alriZo
{
    /// <summary>
    /// Interaction logic for winPDF.xaml
    /// </summary>
    public partial class winPDF : Window
    {
        /// <summary>
        /// Path passed to the constructor; the file is opened only once the window has loaded, so a
        /// path that names no file fails in winPDF_Loaded, not here.
        /// </summary>
        string _filePath;
        /// <summary>
        /// Stays 0 until winPDF_Loaded reads TotalPages; after that the tick treats it as the last
        /// page number.
        /// </summary>
        int pageCount = 0;
        /// <summary>
        /// Exposes the XAML-declared panel to other code in the same assembly.
        /// </summary>
        internal MoonPdfPanel MoonPdfPanel
        {
            get { return moonPdfPanel; }
        }


        /// <summary>
        /// Null until winPDF_Loaded runs, which is why winPDF_Closed checks for null before
        /// stopping it.
        /// </summary>
        DispatcherTimer tmrToolPanel = null;
        public winPDF(string filePath)
        {
            InitializeComponent();
            _filePath = filePath;
            // FileInfo only parses the path and does not require the file to exist, so Name is
            // just the last segment: for docs\a.pdf it is "a.pdf". A null path throws here, before
            // any handler is attached.
            FileInfo fileInfo = new FileInfo(_filePath);
            lTitle.Content = fileInfo.Name;
            this.Loaded += new RoutedEventHandler(winPDF_Loaded);
            this.Closed += new EventHandler(winPDF_Closed);
        }

        private void winPDF_Loaded(object sender, RoutedEventArgs e)
        {
            // Opening must precede reading TotalPages, or pageCount and the combo list would be built
            // from an empty panel.
            moonPdfPanel.OpenFile(_filePath);
            pageCount = moonPdfPanel.TotalPages;
            List<string> llSource = new List<string>();
            // Builds one item per page, so for 3 pages the list is "1/3", "2/3", "3/3". Item index
            // is page minus one, which cmbGoto_SelectionChanged relies on.
            for (int i = 1; i <= pageCount; i++)
            {
                string item = i.ToString() + "/" + pageCount.ToString();
                llSource.Add(item);
            }
            cmbGoto.ItemsSource = llSource;
            // Moving the selection from none to 0 raises SelectionChanged, which calls
            // GotoPage(1).
            cmbGoto.SelectedIndex = 0;
            tmrToolPanel = new DispatcherTimer();
            // The window polls instead of reacting to panel events, so after scrolling or a button
            // click the combo text and button states catch up within about 200 ms.
            tmrToolPanel.Interval = TimeSpan.FromMilliseconds(200);
            tmrToolPanel.Tick += new EventHandler(tmrToolPanel_Tick);
            tmrToolPanel.Start();
        }

        /// <summary>
        /// 窗口关闭时停止计时器
        /// </summary>
        private void winPDF_Closed(object sender, EventArgs e)
        {
            if (tmrToolPanel != null)
                tmrToolPanel.Stop();
        }

        /**
         * 循环监听toolpanel
         */
        private void tmrToolPanel_Tick(object sender, EventArgs e)
        {
            // The page buttons' Click handlers change no button states, so this tick is where the
            // navigation buttons are synced to the page.
            int index = moonPdfPanel.GetCurrentPageNumber();
            // Uses the same format as the combo items, so page 2 of 5 shows "2/5".
            cmbGoto.Text = index.ToString() + "/" + pageCount.ToString();//循环设置当前页经
            // With a one-page file, index equals both 1 and pageCount, so all four navigation
            // buttons end up dimmed and disabled.
            if (index == 1)
            {
                btnBegin.Opacity = 0.5;
                btnBegin.IsEnabled = false;
                btnPageUp.Opacity = 0.5;
                btnPageUp.IsEnabled = false;
            }
            else
            {
                btnBegin.Opacity = 1;
                btnBegin.IsEnabled = true;
                btnPageUp.Opacity = 1;
                btnPageUp.IsEnabled = true;
            }
            if (index == pageCount)
            {
                btnEnd.Opacity = 0.5;
                btnEnd.IsEnabled = false;
                btnPageDown.Opacity = 0.5;
                btnPageDown.IsEnabled = false;
            }
            else
            {
                btnEnd.Opacity = 1;
                btnEnd.IsEnabled = true;
                btnPageDown.Opacity = 1;
                btnPageDown.IsEnabled = true;
            }
            // The zoom checks only ever disable. The exact float comparisons match only when the
            // zoom is exactly 4.0 or 1.0. Re-enabling is left to the zoom and fit click handlers.
            if (moonPdfPanel.CurrentZoom == 4.0f)
            {
                btnZoomIn.IsEnabled = false;
                btnZoomIn.Opacity = 0.5;
            }
            if (moonPdfPanel.CurrentZoom == 1.0f)
            {
                btnZoomOut.IsEnabled = false;
                btnZoomOut.Opacity = 0.5;
            }
        }
        #region 文件操作方法
        /// <summary>
        /// 检查当前文件是否打开
        /// </summary>
        /// <returns></returns>
        internal bool IsFileOpen()
        {
            // Reports an open file when the panel's CurrentFilename is non-empty, without checking
            // the file on disk.
            return !string.IsNullOrEmpty(moonPdfPanel.CurrentFilename);
        }
        #endregion


        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgMax_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles between maximized and normal and swaps the icon. Window_SizeChanged sets the
            // same icon from WindowState, so both paths agree.
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;//放大
                imgMax.Source = new BitmapImage(new Uri("Resources/Images/windows/BtnNonal.png", UriKind.Relative));
            }
            else
            {
                this.WindowState = WindowState.Maximized;//缩小
                imgMax.Source = new BitmapImage(new Uri("Resources/Images/windows/BtnMax.png", UriKind.Relative));
            }
            //最大化缩小的时候重绘pdf大小
            if (moonPdfPanel.ZoomType == ZoomType.FitToWidth)
            {
                moonPdfPanel.ZoomToHeight();
            }
            if (moonPdfPanel.ZoomType == ZoomType.FitToHeight)
            {
                moonPdfPanel.ZoomToWidth();
            }
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPageDown_Click(object sender, RoutedEventArgs e)
        {
            // Paging is left to the panel; the combo text and the first, previous, next and last
            // button states update on the next tick.
            moonPdfPanel.GotoNextPage();
        }
        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPageUp_Click(object sender, RoutedEventArgs e)
        {
            moonPdfPanel.GotoPreviousPage();
        }
        /// <summary>
        /// 第一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBegin_Click(object sender, RoutedEventArgs e)
        {
            moonPdfPanel.GotoFirstPage();
        }
        /// <summary>
        /// 最后一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEnd_Click(object sender, RoutedEventArgs e)
        {
            moonPdfPanel.GotoLastPage();
        }
        /// <summary>
        /// 下拉框点击按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbGoto_KeyDown(object sender, KeyEventArgs e)
        {
            // Only top-row keys D1–D9 set the text. D0, numpad digits and other keys leave
            // txtGoto.Text as it was.
            switch (e.Key)
            {
                case Key.D1:
                    txtGoto.Text = "1";
                    break;
                case Key.D2:
                    txtGoto.Text = "2";
                    break;
                case Key.D3:
                    txtGoto.Text = "3";
                    break;
                case Key.D4:
                    txtGoto.Text = "4";
                    break;
                case Key.D5:
                    txtGoto.Text = "5";
                    break;
                case Key.D6:
                    txtGoto.Text = "6";
                    break;
                case Key.D7:
                    txtGoto.Text = "7";
                    break;
                case Key.D8:
                    txtGoto.Text = "8";
                    break;
                case Key.D9:
                    txtGoto.Text = "9";
                    break;
            }
            // The text is usually empty after Enter clears it. txtGoto_LostFocus does not clear
            // it, though, so leftover digits make any key reopen the textbox with that text.
            if (txtGoto.Text.Length > 0)
            {
                txtGoto.Visibility = Visibility.Visible;
                cmbGoto.Visibility = Visibility.Hidden;
                // The caret goes to the end so that further digits append: pressing 1 and then
                // typing 2 gives "12".
                txtGoto.SelectionStart = txtGoto.Text.Length;
                txtGoto.Focus();
                // Marks the key handled so the combo does not process it as well.
                e.Handled = true;
            }

        }
        /// <summary>
        /// 下拉框索引改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbGoto_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Maps the item index back to a page number, so index 0 is page 1. No selection (-1)
            // gives 0.
            int i = cmbGoto.SelectedIndex + 1;
            moonPdfPanel.GotoPage(i);
        }
        /// <summary>
        /// 文件放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Zooming in makes zoom-out and both fit modes available again. The tick disables
            // zoom-in once CurrentZoom reaches exactly 4.0.
            moonPdfPanel.ZoomIn();//放大
            btnZoomOut.IsEnabled = true;
            btnZoomOut.Opacity = 1;
            btnFitWidth.Opacity = 1;
            btnFitWidth.IsEnabled = true;
            btnFitHeight.Opacity = 1;
            btnFitHeight.IsEnabled = true;
        }
        /// <summary>
        /// 文件收缩
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of btnZoomIn_Click; the tick disables zoom-out once CurrentZoom reaches
            // exactly 1.0.
            moonPdfPanel.ZoomOut();//缩小
            btnZoomIn.IsEnabled = true;
            btnZoomIn.Opacity = 1;
            btnFitWidth.Opacity = 1;
            btnFitWidth.IsEnabled = true;
            btnFitHeight.Opacity = 1;
            btnFitHeight.IsEnabled = true;
        }
        /// <summary>
        /// 满高
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFitHeight_Click(object sender, RoutedEventArgs e)
        {
            // The chosen fit button disables itself and re-enables the other, so after a fit click
            // exactly one fit button is disabled until a zoom click re-enables both.
            btnFitHeight.Opacity = 0.5;
            btnFitHeight.IsEnabled = false;
            btnFitWidth.Opacity = 1;
            btnFitWidth.IsEnabled = true;
            btnZoomIn.IsEnabled = true;
            btnZoomIn.Opacity = 1;
            btnZoomOut.IsEnabled = true;
            btnZoomOut.Opacity = 1;
            moonPdfPanel.ZoomToHeight();//适合高度
        }
        /// <summary>
        /// 满宽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFitWidth_Click(object sender, RoutedEventArgs e)
        {
            btnFitWidth.Opacity = 0.5;
            btnFitWidth.IsEnabled = false;
            btnFitHeight.Opacity = 1;
            btnFitHeight.IsEnabled = true;
            btnZoomIn.IsEnabled = true;
            btnZoomIn.Opacity = 1;
            btnZoomOut.IsEnabled = true;
            btnZoomOut.Opacity = 1;
            moonPdfPanel.ZoomToWidth();//适应宽度
        }
        /// <summary>
        /// 监听文本框事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtGoto_KeyDown(object sender, KeyEventArgs e)
        {
            // Stays 0 when the text fails the checks, and then no navigation happens.
            int i = 0;
            if (e.Key == Key.Return)
            {
                // Accepts digits only, so signs, spaces and empty text are ignored without
                // navigating. A run of digits too long for an int is ignored the same way.
                Regex reg = new Regex("^\\d+$");//数字|整数
                bool isMatch = reg.IsMatch(txtGoto.Text);
                if (isMatch && int.TryParse(txtGoto.Text, out i))
                {
                    // Only the upper bound is checked. With 5 pages, "7" is ignored and "3" goes
                    // to page 3, while "0" passes this check.
                    if (moonPdfPanel.TotalPages >= i)
                    {
                        moonPdfPanel.GotoPage(i);
                    }
                }
                // Clearing the text matters because cmbGoto_KeyDown reopens the textbox whenever
                // the text is non-empty. Any Enter, valid page or not, returns to the combo.
                txtGoto.Text = "";
                //切换回下拉框显示
                txtGoto.Visibility = Visibility.Hidden;
                cmbGoto.Visibility = Visibility.Visible;
                //并聚焦下拉框
                cmbGoto.Focus();

            }
        }
        /// <summary>
        /// 文本框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtGoto_LostFocus(object sender, RoutedEventArgs e)
        {
            // Swaps back to the combo without clearing txtGoto.Text, unlike the Enter path.
            txtGoto.Visibility = Visibility.Hidden;
            cmbGoto.Visibility = Visibility.Visible;
            cmbGoto.Focus();
        }

        /// <summary>
        /// Runs on every resize, so the icon also tracks state changes not made through imgMax.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                imgMax.Source = new BitmapImage(new Uri("Resources/Images/windows/BtnNonal.png", UriKind.Relative));
            }
            else
            {
                imgMax.Source = new BitmapImage(new Uri("Resources/Images/windows/BtnMax.png", UriKind.Relative));
            }
        }
    }
}
