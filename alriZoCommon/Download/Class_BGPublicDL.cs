/*
 * Wraps each step of an HTTP file download so that every failure becomes a false return instead of
 * an exception: building a GET request, getting a response that may start partway into the file,
 * opening the local file, and copying bytes. Results come back through ref parameters. For a
 * resumed download, the length returned by the append overload of CreateFileStream is passed as
 * the start position to CreateHttpWebResponse. That method also fills in the file's total size
 * when the caller passes 0. WriteFile then copies either one block per call, looping until the
 * read length is 0, or the whole body at once.
 */
using System;
using System.IO;
using System.Net;

namespace alriZo.Common.Download
{
    /// <summary>
    /// 资源包下载的公共 HTTP 操作：建立请求、从指定位置取得响应、打开写入文件、按块复制
    /// 每个方法出错时返回 false，不向调用方抛出异常
    /// </summary>
    public class Class_BGPublicDL
    {
        /// <summary>
        /// 每次读取的字节数（下载线程按 512 字节计算限速）
        /// </summary>
        private const int IBlockSize = 512;

        /// <summary>
        /// 创建 GET 请求
        /// </summary>
        /// <param name="varStrUrl">文件地址</param>
        /// <param name="varOHWRequest">返回的请求</param>
        /// <returns>T:成功；F:地址无效</returns>
        public bool CreateHttpWebRequest(string varStrUrl, ref HttpWebRequest varOHWRequest)
        {
            try
            {
                varOHWRequest = (HttpWebRequest)WebRequest.Create(varStrUrl);
                varOHWRequest.Method = "GET";
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 从指定位置取得响应
        /// </summary>
        /// <param name="varLStartPos">起始字节（续传时为本地已有长度）</param>
        /// <param name="varLTotalBytes">文件总长度；为 0 时由响应填入（起始位置 + 响应长度）</param>
        /// <param name="varOHWRequest">请求</param>
        /// <param name="varOHWResponse">返回的响应</param>
        /// <returns>T:成功；F:连接失败或长度未知</returns>
        public bool CreateHttpWebResponse(long varLStartPos, ref long varLTotalBytes, HttpWebRequest varOHWRequest, ref HttpWebResponse varOHWResponse)
        {
            try
            {
                // Only a positive start adds a Range header. For a start of 1000, the request asks
                // for byte 1000 to the end, and a server that honours it sends only the rest.
                if (varLStartPos > 0)
                    varOHWRequest.AddRange(varLStartPos);
                try
                {
                    varOHWResponse = (HttpWebResponse)varOHWRequest.GetResponse();
                }
                catch (WebException ex)
                {
                    // 请求的起始位置已到文件末尾：本地文件已完整，没有剩余内容
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    // Status 416 means the range starts at or past the end of the file. With a
                    // start of 5000 on a 5000-byte file, the local copy is already complete. The
                    // error response is handed back as success, and the caller then owns and must
                    // close it.
                    if (varLStartPos > 0 && response != null && response.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                    {
                        varOHWResponse = response;
                        if (varLTotalBytes == 0)
                            varLTotalBytes = varLStartPos;
                        return true;
                    }
                    // Any other failure closes the error response so its connection is released.
                    if (response != null)
                        response.Close();
                    return false;
                }

                // A nonzero total passed in is kept unchanged. With a total of 0, a start of 1000
                // and a ContentLength of 4000, the total becomes 5000. A server that sends no
                // length reports -1, and that case fails.
                if (varLTotalBytes == 0)
                {
                    // 长度未知时无法判断下载完成
                    if (varOHWResponse.ContentLength < 0)
                    {
                        varOHWResponse.Close();
                        varOHWResponse = null;
                        return false;
                    }
                    varLTotalBytes = varLStartPos + varOHWResponse.ContentLength;
                }
            }
            catch
            {
                // Exceptions from AddRange or any other step also end here.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 以追加方式打开文件，返回本地已有的长度（续传起点）
        /// </summary>
        /// <param name="varStrPath">文件路径</param>
        /// <param name="varOStream">返回的写入流</param>
        /// <param name="varLExistingLength">本地已有的字节数</param>
        /// <returns>T:成功；F:打开失败</returns>
        public bool CreateFileStream(string varStrPath, ref Stream varOStream, ref long varLExistingLength)
        {
            try
            {
                // Append creates a missing file and positions at its end, so Length is the byte
                // count already on disk, 0 for a new file. FileShare.Read lets other readers open
                // the file meanwhile.
                varOStream = new FileStream(varStrPath, FileMode.Append, FileAccess.Write, FileShare.Read);
                varLExistingLength = varOStream.Length;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 新建文件（已存在则清空）
        /// </summary>
        /// <param name="varStrPath">文件路径</param>
        /// <param name="varOStream">返回的写入流</param>
        /// <returns>T:成功；F:创建失败</returns>
        public bool CreateFileStream(string varStrPath, ref Stream varOStream)
        {
            try
            {
                // Create truncates an existing file to zero length, so a restart discards any
                // bytes already downloaded.
                varOStream = new FileStream(varStrPath, FileMode.Create, FileAccess.Write, FileShare.Read);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 复制一块数据
        /// </summary>
        /// <param name="varOWriteStream">写入流</param>
        /// <param name="varOReadStream">读取流</param>
        /// <param name="varIReadLength">本次读取的字节数，读到末尾时为 0</param>
        /// <returns>T:成功；F:读写失败</returns>
        public bool WriteFile(Stream varOWriteStream, Stream varOReadStream, ref int varIReadLength)
        {
            try
            {
                // A Read may return fewer than 512 bytes. A result of 0 means end of stream, and
                // then nothing is written.
                byte[] buffer = new byte[IBlockSize];
                varIReadLength = varOReadStream.Read(buffer, 0, buffer.Length);
                if (varIReadLength > 0)
                    varOWriteStream.Write(buffer, 0, varIReadLength);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 复制整个响应内容
        /// </summary>
        /// <param name="varOWriteStream">写入流</param>
        /// <param name="varOHWResponse">响应</param>
        /// <returns>T:成功；F:读写失败</returns>
        public bool WriteFile(Stream varOWriteStream, HttpWebResponse varOHWResponse)
        {
            try
            {
                // Only the response stream is disposed here; the write stream stays open and
                // belongs to the caller.
                using (Stream readStream = varOHWResponse.GetResponseStream())
                {
                    readStream.CopyTo(varOWriteStream);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
