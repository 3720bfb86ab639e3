/*
 * Opens a local file in a viewer chosen by its file type and extension. Both public PlayFile
 * overloads first check that the file exists and show a message if it does not. For a Class_File
 * with the .alrizo extension, the file is first decrypted into the temp folder, and that decrypted
 * path is opened instead. The private PlayFile then dispatches on the type string to a
 * per-category opener, and each opener picks a window or external program by extension.
 */
using System;
using System.IO;

using alriZo.Base;
using alriZo.Common.Security;
using alriZo.Model;
using alriZo.ViewModel.Local.Computer;
using alriZo.ViewModel.Local.Data;
using alriZo.WindowUI;

namespace alriZo.Common
{
    /// <summary>
    /// 播放文件的方法
    /// </summary>
    public class Class_PlayFile
    {
        /// <summary>
        /// 播放文件
        /// </summary>
        /// <param name="file">要播放的文件</param>
        public static void PlayFile(Class_File file)
        {
            if (!BaseIO.IsExistFile(file.FileLocation))
            {
                Class_Message.ShowDialog("对不起！打开的文件不存在！请核实！", "打开文件", Common.Enums.CustomMsgEnum.MsgBtn.BtnOk);
            }
            else
            {
                string fileLocation = file.FileLocation;

                //解密打开加密资料文件
                if (Path.GetExtension(fileLocation).Equals(".alrizo", StringComparison.CurrentCultureIgnoreCase))
                {
                    // From here on the decrypted output path is used, so the viewer opens the temp
                    // copy.
                    fileLocation = DecryptFile(fileLocation);
                }

                PlayFile(file.FileType, fileLocation);
            }
        }

        /// <summary>
        /// Class_Computer items open their NodePath directly, with no decryption step.
        /// </summary>
        public static void PlayFile(Class_Computer file)
        {
            if (!BaseIO.IsExistFile(file.NodePath))
            {
                Class_Message.ShowDialog("对不起！打开的文件不存在！请核实！", "打开文件", Common.Enums.CustomMsgEnum.MsgBtn.BtnOk);
            }
            else
                PlayFile(file.FileType, file.NodePath);
        }

        private static void PlayFile(string fileType, string file)
        {
            switch (fileType)
            {
                // A type string not listed below falls to default, so nothing opens and no message
                // is shown.
                default:
                    break;
                // Audio and video share the same media player window.
                case "音频":
                case "视频": OpenVoiceMovieFile(file); break;
                case "文档": OpenDocumentFile(file); break;
                case "图片": OpenPictureFile(file); break;
                case "课件": OpenCourseFile(file); break;
            }
        }

        /// <summary>
        /// 解密打开文件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private static string DecryptFile(string file)
        {
            // The key comes from Class_User.UserKey.
            string key = Class_User.UserKey;

            string sourceFile = file;

            // The output path is Paths.filePathTemp plus the source name without its last
            // extension. For example, lesson.mp4.alrizo becomes lesson.mp4 in the temp folder,
            // so the viewer sees the inner extension. Decrypting the same name again targets the
            // same path.
            string destFile = Paths.filePathTemp;

            if (Directory.Exists(destFile) == false)
            {
                Directory.CreateDirectory(destFile);
            }

            destFile = Path.Combine(destFile, Path.GetFileNameWithoutExtension(sourceFile));

            // The value returned by EncrytionFile.DecryptFile becomes the path the caller opens.
            return EncrytionFile.DecryptFile(sourceFile, destFile, key);
        }

        /// <summary>
        /// 播放音频或视频文件
        /// </summary>
        /// <param name="file">要播放的文件</param>
        private static void OpenVoiceMovieFile(string file)
        {
            winMediaPlayer videoPlayer = new winMediaPlayer();
            // Play is called before ShowDialog because ShowDialog blocks until the player window
            // closes.
            videoPlayer.Play(file);
            videoPlayer.ShowDialog();
        }

        /// <summary>
        /// 打开文档类文件
        /// </summary>
        /// <param name="file"></param>
        private static void OpenDocumentFile(string file)
        {
            if (Path.GetExtension(file).Equals(".txt", StringComparison.CurrentCultureIgnoreCase)
                || Path.GetExtension(file).Equals(".ini", StringComparison.CurrentCultureIgnoreCase)
                || Path.GetExtension(file).Equals(".log", StringComparison.CurrentCultureIgnoreCase))
            {
                winNotepad win = new winNotepad(file);
                win.ShowDialog();
            }
            else if (Path.GetExtension(file).Equals(".htm", StringComparison.CurrentCultureIgnoreCase) 
                || Path.GetExtension(file).Equals(".xml", StringComparison.CurrentCultureIgnoreCase)
                || Path.GetExtension(file).Equals(".html", StringComparison.CurrentCultureIgnoreCase))
            {
                // These files open in iexplore.exe as a separate process, so this call returns
                // without waiting for it.
                System.Diagnostics.Process.Start("iexplore.exe", file);
            }
            else if (Path.GetExtension(file).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
            {
                winPDF win = new winPDF(file);
                win.ShowDialog();
            }
            else if (Path.GetExtension(file).Equals(".doc", StringComparison.CurrentCultureIgnoreCase) 
                || Path.GetExtension(file).Equals(".docx", StringComparison.CurrentCultureIgnoreCase) 
                || Path.GetExtension(file).Equals(".wps", StringComparison.CurrentCultureIgnoreCase) 
                || Path.GetExtension(file).Equals(".rtf", StringComparison.CurrentCultureIgnoreCase))
            {
                // Word-style documents are handed to Class_ExistsApplication.WordView.
                Class_ExistsApplication.WordView(file);
            }
            else
            {
                // An extension that matches none of the groups above gets this message.
                Class_Message.ShowDialog("暂不支持文件格式！", "文件播放", Common.Enums.CustomMsgEnum.MsgBtn.BtnOk);
            }
        }

        /// <summary>
        /// 打开图片类文件
        /// </summary>
        /// <param name="file"></param>
        private static void OpenPictureFile(string file)
        {
            if (Path.GetExtension(file).Equals(".iu", StringComparison.CurrentCultureIgnoreCase))
            {
                // .iu files open in winMaster with Show, which is not modal. Every other picture
                // opens in a modal winPictureBox.
                winMaster browseWindow = new winMaster(file);
                browseWindow.Show();
            }
            else
            {
                winPictureBox win = new winPictureBox(file);
                win.ShowDialog();
            }
        }

        /// <summary>
        /// 打开课件类文件
        /// </summary>
        /// <param name="file"></param>
        private static void OpenCourseFile(string file)
        {
            if (Path.GetExtension(file).Equals(".ppt", StringComparison.CurrentCultureIgnoreCase) ||
                Path.GetExtension(file).Equals(".dps", StringComparison.CurrentCultureIgnoreCase) ||
                Path.GetExtension(file).Equals(".pps", StringComparison.CurrentCultureIgnoreCase) ||
                Path.GetExtension(file).Equals(".ppsx", StringComparison.CurrentCultureIgnoreCase) ||
                Path.GetExtension(file).Equals(".pptx", StringComparison.CurrentCultureIgnoreCase))
            {
                // PowerPointViewer reports failure with false, and the text in strLastException is
                // then shown to the user.
                if (!Class_ExistsApplication.PowerPointViewer(file))
                {
                    Class_Message.ShowDialog(Class_ExistsApplication.strLastException, "消息提示", Common.Enums.CustomMsgEnum.MsgBtn.BtnOk);
                }
            }
            else if (Path.GetExtension(file).Equals(".swf", StringComparison.CurrentCultureIgnoreCase))
            {
                // Extensions other than the presentation set and .swf fall through both branches,
                // so nothing opens.
                winFlashPlayer player = new winFlashPlayer();
                player.Play(file);
                player.ShowDialog();
            }
        }
    }
}
