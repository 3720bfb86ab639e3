/*
 * A read-only WinForms viewer that loads a whole text file into a multiline text box with no word
 * wrap. ReadText decodes the bytes as strict UTF-8 and falls back to the system default code page
 * when that decoding fails. The constructor then normalises line endings before display. The file
 * is read synchronously in the constructor, so a missing or unreadable file makes construction
 * throw.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace alriZo
{
    /// <summary>
    /// 文本文件（.txt .ini .log）查看控件
    /// </summary>
    public class UcNotepad : UserControl
    {
        private TextBox txtContent;

        /// <summary>
        /// 读入文本文件并显示
        /// </summary>
        /// <param name="owner">所在窗口</param>
        /// <param name="varfilePath">文件路径</param>
        public UcNotepad(System.Windows.Window owner, string varfilePath)
        {
            this.txtContent = new TextBox();
            this.txtContent.Multiline = true;
            this.txtContent.ReadOnly = true;
            this.txtContent.BackColor = System.Drawing.SystemColors.Window;
            this.txtContent.ScrollBars = ScrollBars.Both;
            this.txtContent.WordWrap = false;
            this.txtContent.Font = new System.Drawing.Font("宋体", 10.5F);
            this.txtContent.Dock = DockStyle.Fill;
            this.Controls.Add(this.txtContent);

            // 文本框只认 \r\n 换行
            this.txtContent.Text = ReadText(varfilePath).Replace("\r\n", "\n").Replace("\n", "\r\n");
            // Puts the caret at the start of the text with nothing selected.
            this.txtContent.Select(0, 0);
        }

        /// <summary>
        /// 按 UTF-8 读；不是合法的 UTF-8 时按系统默认编码（中文系统为 GBK）读
        /// </summary>
        private static string ReadText(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            try
            {
                // The second argument, throwOnInvalidBytes = true, makes any invalid byte sequence
                // raise DecoderFallbackException instead of being replaced, and that exception is
                // what triggers the fallback below.
                string text = new UTF8Encoding(false, true).GetString(data);
                // GetString keeps a leading byte-order mark as the character U+FEFF, so it is
                // trimmed here to keep it out of the text.
                return text.TrimStart('\uFEFF');
            }
            catch (DecoderFallbackException)
            {
                return Encoding.Default.GetString(data);
            }
        }
    }
}
