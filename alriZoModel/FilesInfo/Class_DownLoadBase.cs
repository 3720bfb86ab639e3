/*
 * Groups an HTTP request, its response, a read stream and a write stream into one settable holder
 * for a download. The class never opens, reads or closes any of them, so whoever assigns these
 * objects must also dispose of them.
 */
using System.IO;
using System.Net;

namespace alriZo.Model.FilesInfo
{
    /// <summary>
    /// 下载基础类.
    /// </summary>
    public class Class_DownLoadBase
    {
        /// <summary>
        /// Every field starts null and changes only through its property setter. No member ties the
        /// request to the response or either stream.
        /// </summary>
        private HttpWebRequest oHWRequest;
        /// <summary>
        /// Http请求.
        /// </summary>
        public HttpWebRequest OHWRequest
        {
            get { return oHWRequest; }
            set { oHWRequest = value; }
        }

        private HttpWebResponse oHWResponse;
        /// <summary>
        /// Http回复.
        /// </summary>
        public HttpWebResponse OHWResponse
        {
            get { return oHWResponse; }
            set { oHWResponse = value; }
        }

        private Stream oReadStream;
        /// <summary>
        /// 读取流.
        /// </summary>
        public Stream OReadStream
        {
            get { return oReadStream; }
            set { oReadStream = value; }
        }

        private Stream oWriteStream;
        /// <summary>
        /// 写入流.
        /// </summary>
        public Stream OWriteStream
        {
            get { return oWriteStream; }
            set { oWriteStream = value; }
        }
    }
}
