/*
 * Window that hosts a WinForms UcNotepad control for one file, showing the file name in its title
 * label and giving its own close, minimize and maximize buttons. The maximize image is switched
 * both in its click handler and on every size change, so it matches the window state however that
 * state was changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Forms.Integration;
using System.IO;

namespace alriZo
{
    /// <summary>
    /// winNotepad.xaml 的交互逻辑
    /// </summary>
    public partial class winNotepad : System.Windows.Window
    {
        public winNotepad(string varfilePath)
        {
            this.InitializeComponent();
            FileInfo objNotepad = new FileInfo(varfilePath);
            // Name is the last path segment; for example C:\docs\a.txt gives a.txt.
            lTitle.Content = objNotepad.Name;

            UcNotepad objUCnotepad = new UcNotepad(this, varfilePath);
            // UcNotepad receives this window and the path; WindowsFormsHost takes a WinForms
            // control as its Child.
            this.windowsFormsHost.Child = objUCnotepad;
        }

        #region 窗体移动/关闭/最小化/最大化

        private void imgClose_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void imgMax_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                this.imgMax.Source = new BitmapImage(new Uri("Resources/Images/windows/BtnMax.png", UriKind.Relative));
            }
            else
            {
                this.WindowState = WindowState.Maximized;
                this.imgMax.Source = new BitmapImage(new Uri("Resources/Images/windows/BtnNonal.png", UriKind.Relative));
            }
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 当窗体缩放时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Uses the same image for each state as imgMax_MouseDown: BtnNonal when maximized,
            // BtnMax otherwise.
            if (this.WindowState == WindowState.Maximized)
            {
                this.imgMax.Source = new BitmapImage(new Uri("Resources/Images/windows/BtnNonal.png", UriKind.Relative));
            }
            else
            {
                this.imgMax.Source = new BitmapImage(new Uri("Resources/Images/windows/BtnMax.png", UriKind.Relative));
            }
        }
        #endregion
    }
}
