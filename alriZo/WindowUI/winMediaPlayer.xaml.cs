using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.IO;

using alriZo.ViewModel.Local.Data;
using alriZo.Common;
using alriZo.Common.Enums;
using VLC.Player;

namespace alriZo.WindowUI
{
    /// <summary>
    /// winMediaPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class winMediaPlayer : BaseWinSmall
    {
        /// <summary>
        /// Stays null when the VLC player cannot be created; Play and window_Closing check for that
        /// before using it.
        /// </summary>
        private VLCPlayer vlcPlayer = null;

        #region 播放器初始化

        public winMediaPlayer()
        {
            InitializeComponent();

            this.InitVLCPlayer();
        }

        private void InitVLCPlayer()
        {
            // VLC is given an "alriZo" folder under Common Program Files as its plugins path.
            string pluginsPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"alriZo");

            try
            {
                this.vlcPlayer = new VLCPlayer(pluginsPath, this, false);
            }
            catch (Exception e)
            {
                Class_Message.ShowDialog("初始化播放器：\r\n" + e.Message, "播放器", CustomMsgEnum.MsgBtn.BtnOk);
                // Returning here leaves RootGrid without the player row or control.
                return;
            }

            // The player gets its own grid row before it is added as a child.
            this.RootGrid.RowDefinitions.Add(new RowDefinition());
            this.RootGrid.Children.Add(this.vlcPlayer);
        }

        /// <summary>
        /// 定义播放规则
        /// 视频                                窗口大小:400*210
        /// 音频                                最小窗口大小：650*450
        /// </summary>
        /// <param name="FileName"></param>
        public void Play(string FileName)
        {
            // 播放器未能建立（已提示过），不播放
            if (this.vlcPlayer == null)
                return;
            FileTypeEnum.iYourFileType type = ViewModel.Local.List.alriZoList.FilterList.GetFileType(FileName);
            //视频类型
            if (type == FileTypeEnum.iYourFileType.Video)
            {
                // Video gets a fixed 400 x 210 window.
                isMax = false;
                this.Width = 400;
                this.Height = 210;

                this.vlcPlayer.Play(FileName);
            }
            //音频类型
            else if (type == FileTypeEnum.iYourFileType.Audio)
            {
                // Audio only sets a minimum size of 650 x 450, so the window can still grow beyond
                // it.
                isMax = true;

                this.MinHeight = 450d;
                this.MinWidth = 650d;
           
                // Files that are neither video nor audio fall through, and nothing plays.
                this.vlcPlayer.Play(FileName);
            }
        }
        
        #endregion

        /// <summary>
        /// 方法描述：窗口关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.vlcPlayer != null)
            {
                this.vlcPlayer.Close();
            }
        }
    }
}
