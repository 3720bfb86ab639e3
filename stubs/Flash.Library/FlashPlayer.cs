// 替身（stand-in）：代替 Flash 播放器封装 Flash.Library，只含 winFlashPlayer 用到的类型和成员。
// 不含 Flash 引擎：读出 SWF 文件头中的画面大小，窗口中只显示文件名。
using System;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Flash.Library
{
    /// <summary>
    /// Flash 播放控件
    /// </summary>
    public class FlashPlayer : UserControl
    {
        private readonly TextBlock title;

        /// <param name="owner">所在窗口（替身不用它）</param>
        /// <param name="fullScreen">是否全屏（调用方总传 false，替身不用它）</param>
        public FlashPlayer(Window owner, bool fullScreen)
        {
            title = new TextBlock
            {
                Foreground = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            };
            Content = new Grid { Background = Brushes.Black, Children = { title } };
        }

        /// <summary>载入的文件；关闭后为 null</summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 载入文件
        /// </summary>
        public void Load(string file)
        {
            FileName = file;
            title.Text = Path.GetFileName(file);
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public void Close()
        {
            FileName = null;
            title.Text = "";
        }
    }

    /// <summary>
    /// SWF 文件头中的信息：画面宽高（像素）
    /// </summary>
    public class FlashInfo
    {
        /// <summary>
        /// 读文件头：签名 FWS（不压缩）或 CWS（zlib 压缩），第 8 字节起是画面矩形（单位 1/20 像素）
        /// </summary>
        public FlashInfo(string file)
        {
            using (FileStream fs = File.OpenRead(file))
            {
                byte[] head = new byte[8];
                if (fs.Read(head, 0, 8) != 8)
                    throw new InvalidDataException("不是 SWF 文件：" + file);
                Stream body;
                if (head[0] == 'F' && head[1] == 'W' && head[2] == 'S')
                    body = fs;
                else if (head[0] == 'C' && head[1] == 'W' && head[2] == 'S')
                {
                    fs.ReadByte();  // 跳过两字节的 zlib 头
                    fs.ReadByte();
                    body = new DeflateStream(fs, CompressionMode.Decompress);
                }
                else
                    throw new NotSupportedException("不支持的 SWF 格式：" + file);

                // 矩形：5 位的位数 n，随后 Xmin、Xmax、Ymin、Ymax 各 n 位（有符号）
                int first = body.ReadByte();
                int nbits = first >> 3;
                int total = 5 + nbits * 4;
                byte[] bits = new byte[(total + 7) / 8];
                bits[0] = (byte)first;
                for (int i = 1; i < bits.Length; i++)
                    bits[i] = (byte)body.ReadByte();
                int[] v = new int[4];
                for (int k = 0; k < 4; k++)
                    v[k] = ReadSigned(bits, 5 + k * nbits, nbits);
                Width = (v[1] - v[0]) / 20;
                Height = (v[3] - v[2]) / 20;
            }
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        private static int ReadSigned(byte[] bits, int start, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                int pos = start + i;
                value = (value << 1) | ((bits[pos / 8] >> (7 - pos % 8)) & 1);
            }
            // 最高位为符号位
            if (count > 0 && (value & (1 << (count - 1))) != 0)
                value -= 1 << count;
            return value;
        }
    }
}
