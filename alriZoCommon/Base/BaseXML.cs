/*
 * Saves and loads object graphs with BinaryFormatter, and turns a DataSet's XML into a typed list.
 * BinarySerialize creates the target folder, overwrites the file and reports failure as false.
 * BinaryDeserialize lets every error reach the caller. EntityDeserialize feeds DataSet.GetXml to
 * an XmlSerializer for List<T>, so the element names must match what that serializer expects.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace alriZo.Base
{
    /// <summary>
    /// 序列化与反序列化
    /// </summary>
    public static class BaseXML
    {
        /// <summary>
        /// 二进制序列化到文件
        /// </summary>
        /// <param name="file">文件路径</param>
        /// <param name="graph">要保存的对象</param>
        /// <returns>T:成功；F:失败</returns>
        public static bool BinarySerialize(string file, object graph)
        {
            try
            {
                string dir = Path.GetDirectoryName(file);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // FileMode.Create truncates an existing file, and FileShare.None blocks other
                // opens while writing. Every object in the graph must be marked serializable or
                // Serialize throws.
                using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    new BinaryFormatter().Serialize(stream, graph);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 从文件二进制反序列化
        /// </summary>
        /// <param name="file">文件路径</param>
        /// <returns>读出的对象</returns>
        public static object BinaryDeserialize(string file)
        {
            // A missing file or unreadable content throws here, so callers must catch.
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// 将数据集（ArrayOf&lt;T&gt; / &lt;T&gt; 结构）转换为实体列表 List&lt;T&gt;
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="ds">数据集</param>
        /// <returns>List&lt;T&gt;</returns>
        public static object EntityDeserialize<T>(DataSet ds)
        {
            // The root element must be ArrayOf followed by T's type name, or Deserialize throws
            // InvalidOperationException. The result is typed object and needs a cast to List<T>.
            XmlSerializer serializer = new XmlSerializer(typeof(List<T>));
            using (StringReader reader = new StringReader(ds.GetXml()))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}
