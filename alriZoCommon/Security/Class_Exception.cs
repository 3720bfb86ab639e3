/*
 * Records exceptions in an XML file that holds the whole list. Each save deserializes the list,
 * adds one record and rewrites the file. SaveException stamps the current user's UID and swallows
 * every failure, so logging never throws. AppendRecord is shared with the behavior log, and each
 * caller holds its own lock around it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using alriZo.Model;

namespace alriZo.Common.Security
{
    /// <summary>
    /// 异常记录：追加到本地异常文件
    /// </summary>
    public static class Class_Exception
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// 保存一条异常记录
        /// </summary>
        /// <param name="code">功能模块编号</param>
        /// <param name="level">异常级别</param>
        /// <param name="when">发生时间</param>
        /// <param name="text">异常描述</param>
        public static void SaveException(string code, int level, DateTime when, string text)
        {
            try
            {
                UserException record = new UserException();
                record.UID = Class_User.UID.ToString();
                record.OptModelID = code;
                record.ExcLevel = level;
                record.ExcDate = when;
                record.ExcDescription = text;
                lock (_lock)
                {
                    // If exceptionPath has not been set, opening the file throws, and the record
                    // is dropped silently.
                    AppendRecord(Paths.exceptionPath, record);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 读出文件中的记录列表，追加一条后写回
        /// </summary>
        internal static void AppendRecord<T>(string path, T record)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<T>));
            List<T> list = null;
            if (File.Exists(path))
            {
                try
                {
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        list = serializer.Deserialize(stream) as List<T>;
                    }
                }
                catch
                {
                    // An unreadable or malformed file counts as empty, so its old records are lost
                    // when the file is rewritten with only the new record.
                    list = null;
                }
            }
            if (list == null)
                list = new List<T>();
            list.Add(record);
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            // Create truncates the file and writes the complete list again, so every save rewrites
            // all earlier records.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                serializer.Serialize(stream, list);
            }
        }
    }
}
