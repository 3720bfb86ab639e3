// 替身（stand-in）：代替 VLC 播放器封装 VLC.Player，只含 winMediaPlayer 用到的类型和成员。
// 不含 VLC 引擎：用 WPF 自带的 MediaElement 播放文件。
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VLC.Player
{
    /// <summary>
    /// 音视频播放控件
    /// </summary>
    public class VLCPlayer : UserControl
    {
        private readonly MediaElement media;
        private readonly TextBlock title;

        /// <summary>
        /// 创建播放器
        /// </summary>
        /// <param name="pluginsPath">VLC 插件目录（替身不需要插件，不用它）</param>
        /// <param name="owner">所在窗口（替身不用它）</param>
        /// <param name="fullScreen">是否全屏（调用方总传 false，替身不用它）</param>
        public VLCPlayer(string pluginsPath, Window owner, bool fullScreen)
        {
            media = new MediaElement { LoadedBehavior = MediaState.Manual, UnloadedBehavior = MediaState.Close };
            // 音频没有画面，显示文件名
            title = new TextBlock
            {
                Foreground = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            };
            media.MediaOpened += (s, e) => title.Visibility = media.HasVideo ? Visibility.Collapsed : Visibility.Visible;
            media.MediaEnded += (s, e) => State = MediaState.Stop;
            media.MediaFailed += (s, e) =>
            {
                State = MediaState.Stop;
                title.Text = FileName + "\r\n" + e.ErrorException.Message;
                title.Visibility = Visibility.Visible;
            };

            Grid grid = new Grid { Background = Brushes.Black };
            grid.Children.Add(media);
            grid.Children.Add(title);
            Content = grid;
            State = MediaState.Stop;
        }

        /// <summary>正在播放的文件</summary>
        public string FileName { get; private set; }

        /// <summary>播放状态</summary>
        public MediaState State { get; private set; }

        /// <summary>
        /// 播放文件
        /// </summary>
        public void Play(string file)
        {
            FileName = file;
            title.Text = Path.GetFileName(file);
            media.Source = new Uri(Path.GetFullPath(file), UriKind.Absolute);
            media.Play();
            State = MediaState.Play;
        }

        /// <summary>
        /// 停止并释放文件
        /// </summary>
        public void Close()
        {
            media.Stop();
            media.Close();
            State = MediaState.Close;
        }
    }
}
