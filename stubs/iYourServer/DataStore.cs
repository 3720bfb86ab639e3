using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using alriZo.Model;

namespace iYourServer
{
    /// <summary>
    /// 数据目录：users.xml（用户）、nodes.xml（节点，课程与年级节点带 Rights 权限码）、
    /// products.xml（ProModel、ProCommonModel、ProLevelModel、ProDetailModel 记录）、downloads.xml（下载记录，自动创建）。
    /// 每条记录是一个元素，子元素名即列名（与 alriZoModel 中模型的属性名相同）。
    /// </summary>
    public class DataStore
    {
        private readonly string _folder;
        private readonly XDocument _users;
        private readonly XDocument _nodes;
        private readonly XDocument _products;
        private readonly XDocument _downloads;

        /// <summary>
        /// 所有读写都在此锁内进行
        /// </summary>
        public readonly object Sync = new object();

        /// <summary>
        /// 载入数据目录
        /// </summary>
        public DataStore(string folder)
        {
            _folder = folder;
            _users = XDocument.Load(Path.Combine(folder, "users.xml"));
            _nodes = XDocument.Load(Path.Combine(folder, "nodes.xml"));
            _products = XDocument.Load(Path.Combine(folder, "products.xml"));
            string downloads = Path.Combine(folder, "downloads.xml");
            _downloads = File.Exists(downloads) ? XDocument.Load(downloads) : new XDocument(new XElement("Downloads"));
        }

        /// <summary>
        /// 用户记录（UserModel）
        /// </summary>
        public IEnumerable<XElement> Users { get { return _users.Root.Elements("UserModel"); } }

        /// <summary>
        /// 节点记录（ProNodeModel）
        /// </summary>
        public IEnumerable<XElement> Nodes { get { return _nodes.Root.Elements("ProNodeModel"); } }

        /// <summary>
        /// 产品表记录（ProModel、ProCommonModel、ProLevelModel、ProDetailModel）
        /// </summary>
        public IEnumerable<XElement> Rows(string model)
        {
            return _products.Root.Elements(model);
        }

        /// <summary>
        /// 保存用户（修改密码后）
        /// </summary>
        public void SaveUsers()
        {
            _users.Save(Path.Combine(_folder, "users.xml"));
        }

        /// <summary>
        /// 追加一条下载记录并保存
        /// </summary>
        public void AddDownload(XElement record)
        {
            _downloads.Root.Add(record);
            _downloads.Save(Path.Combine(_folder, "downloads.xml"));
        }

        /// <summary>
        /// 文本值；缺少的元素为空串
        /// </summary>
        public static string Text(XElement row, string name)
        {
            XElement e = row.Element(name);
            return e == null ? "" : e.Value;
        }

        /// <summary>
        /// 整数值；缺少的元素为 0
        /// </summary>
        public static long Number(XElement row, string name)
        {
            string s = Text(row, name).Trim();
            return s.Length == 0 ? 0 : long.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 由记录建立数据表：列为模型 alriZo.Model.&lt;model&gt; 的属性（名称与类型相同），记录中缺少的值为 DBNull；
        /// 记录中模型没有的元素（如节点的 Rights）不发送
        /// </summary>
        public static DataTable Table(string model, IEnumerable<XElement> rows)
        {
            Type type = typeof(ProModel).Assembly.GetType("alriZo.Model." + model, true);
            DataTable table = new DataTable(model);
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo p in properties)
                table.Columns.Add(p.Name, p.PropertyType);
            foreach (XElement row in rows)
            {
                DataRow dr = table.NewRow();
                foreach (PropertyInfo p in properties)
                {
                    XElement e = row.Element(p.Name);
                    if (e != null)
                        dr[p.Name] = Convert.ChangeType(e.Value, p.PropertyType, CultureInfo.InvariantCulture);
                }
                table.Rows.Add(dr);
            }
            return table;
        }
    }
}
