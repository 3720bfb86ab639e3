/*
 * Converts a DataSet to and from a GZip-compressed byte array of its XML with the schema included,
 * so the receiving side rebuilds the same tables and column types.
 */
using System.Data;
using System.IO;
using System.IO.Compression;

namespace alriZo.Data
{
    /// <summary>
    /// 服务数据处理：数据集与压缩字节之间的转换（GZip 压缩的带架构 DataSet XML）
    /// </summary>
    public static class ProcessData
    {
        /// <summary>
        /// 将数据集压缩为字节数组
        /// </summary>
        public static byte[] CompressDataSet(DataSet ds)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // leaveOpen is true so the MemoryStream outlives the GZipStream. The GZipStream
                // must be disposed first so its final block is flushed before ToArray reads the
                // bytes.
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
                {
                    ds.WriteXml(zip, XmlWriteMode.WriteSchema);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 将字节数组解压为数据集
        /// </summary>
        public static DataSet DecompressDataSet(byte[] data)
        {
            DataSet ds = new DataSet();
            using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                ds.ReadXml(zip, XmlReadMode.ReadSchema);
            }
            return ds;
        }
    }
}
