/*
 * Window that plays a Flash or video file: the constructor adds a FlashPlayer to a new row of the
 * root grid, Play sizes the window from the file's own dimensions before loading it, and closing
 * the window closes the player.
 */
using System.Windows;
using System.Windows.Controls;
using Flash.Library;

namespace alriZo.WindowUI
{
    /// <summary>
    /// winFlashPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class winFlashPlayer : BaseWinSmall
    {
        FlashPlayer flashPlayer = null;
        public winFlashPlayer()
        {
            InitializeComponent();
            isMax = true;

            //创建Flash播放器
            flashPlayer = new FlashPlayer(this, false);

            //添加视频或Swf播放器
            RootGrid.RowDefinitions.Add(new RowDefinition());
            RootGrid.Children.Add(flashPlayer);
        }

        public void Play(string FileName)
        {
            FlashInfo flashInfo = new FlashInfo(FileName);
            ResizeWindow(flashInfo.Width, flashInfo.Height);
            flashPlayer.Load(FileName);
        }

        private void ResizeWindow(int Width, int Height)
        {
            this.Width = Width;
            // The window is made 39 units taller than the file's height, so a height of 400
            // becomes 439; the width is used as given.
            this.Height = Height + 39;
        }

        private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            flashPlayer.Close();
            DialogResult = false;
        }



    }
}
