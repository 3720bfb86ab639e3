/*
 * Downloads a URL to a local file. It deletes any existing file, creates a new one, reads the HTTP
 * response in 1 KB chunks and appends each chunk to the file. It returns true after the whole
 * stream is copied and false on any exception, closing the file either way.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Data.OleDb;
using System.IO;
using System.Net;
using alriZo.Base;
using alriZo.Model.FilesInfo;

namespace alriZo.ViewModel2.Offline
{
    public class DownLoadHelper
    {
        /// <summary>
        /// download file from network
        /// </summary>
        /// <param name="strFileName">system local path</param>
        /// <param name="strUrl">network sepecial file path</param>
        /// <returns></returns>
        public static bool DownloadFile(string strFileName, string strUrl)
        {
            bool bret = false;
            long lRemoteSize = 0;
            long lLocalSize = 0;
            int iBufferSize = 0;
            BaseIO.DeleteFile(strFileName);
            // Created outside the try, so a failure to create the file throws to the caller
            // instead of returning false. A failed download leaves a partial or empty file in
            // place.
            FileStream fs = new FileStream(strFileName, FileMode.Create);
            long lStartPos = 0;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(strUrl);
                if (iBufferSize > 0)
                    req.AddRange(iBufferSize);
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                lRemoteSize = res.ContentLength;
                Stream r = res.GetResponseStream();
                byte[] b = new byte[1024];
                if (lLocalSize <= 0)
                    lLocalSize += lStartPos;
                while ((iBufferSize = r.Read(b, 0, 1024)) > 0)
                {
                    fs.Write(b, 0, iBufferSize);
                    lLocalSize += iBufferSize;
                }
                fs.Close();
                r.Close();
                bret = true;
            }
            catch
            {
                fs.Close();
                bret = false;
            }
            return bret;
        }
    }
}
