using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using alriZo.Data;
using WebState = alriZo.Servers.Class_ServiceEnum.WebState;

namespace iYourServer
{
    /// <summary>
    /// 数据服务的方法（与客户端代理 alriZo.Servers.iYourService.alriZo_Service 同名同参数）。
    /// 返回值为 Class_ServiceEnum.WebState 的整数；数据集用 ProcessData.CompressDataSet 压缩。
    /// 用户名不区分大小写，密码为 MD5 十六进制串，比较时不区分大小写（与客户端一致）。
    /// 权限：节点的 Rights 为权限码列表（",2,3,"），用户的 UserAuthority 含其中任一码才可见该节点下的产品；
    /// 产品所在节点链上每个带 Rights 的节点都须满足。
    /// </summary>
    public class alriZo_Service
    {
        private readonly DataStore _store;

        /// <summary>
        /// 创建
        /// </summary>
        public alriZo_Service(DataStore store)
        {
            _store = store;
        }

        /// <summary>
        /// 用户登录：成功时返回一行用户信息（按列序读取：UID、EMail、Nick、Passwrod、UserAuthority、kindergarten）
        /// </summary>
        public int User_Login(string userID, string passWord, out byte[] dataSet)
        {
            dataSet = null;
            lock (_store.Sync)
            {
                XElement user = CheckUser(userID, passWord);
                if (user == null) return (int)WebState.AuthFailed;

                DataTable table = new DataTable("UserModel");
                table.Columns.Add("UID", typeof(int));
                foreach (string column in new[] { "EMail", "Nick", "Passwrod", "UserAuthority", "kindergarten" })
                    table.Columns.Add(column, typeof(string));
                table.Rows.Add((int)DataStore.Number(user, "UID"), DataStore.Text(user, "EMail"), DataStore.Text(user, "Nick"),
                    DataStore.Text(user, "Passwrod"), DataStore.Text(user, "UserAuthority"), DataStore.Text(user, "kindergarten"));
                dataSet = Compress(table);
                return (int)WebState.Success;
            }
        }

        /// <summary>
        /// 修改密码：用户不存在为 NotFound，原密码不对为 AuthFailed；成功时保存新密码
        /// </summary>
        public int User_ModifyPassword(string userID, string passWord, string newPassword)
        {
            lock (_store.Sync)
            {
                XElement user = FindUser(userID);
                if (user == null) return (int)WebState.NotFound;
                if (CheckUser(userID, passWord) == null) return (int)WebState.AuthFailed;
                user.SetElementValue("Passwrod", newPassword);
                _store.SaveUsers();
                return (int)WebState.Success;
            }
        }

        /// <summary>
        /// 按产品编号取产品（五表）：没有一个编号存在为 NotFound，存在的都无权限为 NoRight
        /// </summary>
        public int Product_GetByProID(string userID, string passWord, long[] proIDs, out byte[] dataSet)
        {
            dataSet = null;
            lock (_store.Sync)
            {
                XElement user = CheckUser(userID, passWord);
                if (user == null) return (int)WebState.AuthFailed;
                List<XElement> known = _store.Rows("ProModel")
                    .Where(p => proIDs != null && proIDs.Contains(DataStore.Number(p, "ProID"))).ToList();
                if (known.Count == 0) return (int)WebState.NotFound;
                List<XElement> allowed = known.Where(p => Allowed(user, Chain(DataStore.Number(p, "SubjectID")))).ToList();
                if (allowed.Count == 0) return (int)WebState.NoRight;
                dataSet = Compress(ProductTables(allowed));
                return (int)WebState.Success;
            }
        }

        /// <summary>
        /// 按课程取产品（五表）：课程即编号为 courseID 的节点，返回其下用户有权限的产品；
        /// 课程不存在或其下无产品为 NotFound，无课程权限为 NoRight
        /// </summary>
        public int Course_GetByUserID(string userID, string passWord, long courseID, out byte[] dataSet)
        {
            dataSet = null;
            lock (_store.Sync)
            {
                XElement user = CheckUser(userID, passWord);
                if (user == null) return (int)WebState.AuthFailed;
                List<XElement> course = Chain(courseID);
                if (course.Count == 0) return (int)WebState.NotFound;
                if (!Allowed(user, course)) return (int)WebState.NoRight;
                List<XElement> products = _store.Rows("ProModel").Where(p =>
                {
                    List<XElement> chain = Chain(DataStore.Number(p, "SubjectID"));
                    return chain.Any(n => DataStore.Number(n, "DDID") == courseID) && Allowed(user, chain);
                }).ToList();
                if (products.Count == 0) return (int)WebState.NotFound;
                dataSet = Compress(ProductTables(products));
                return (int)WebState.Success;
            }
        }

        /// <summary>
        /// 版本比较：proIDs 与 varObProEdition 一一对应；返回时 proIDs 只留服务器上版本不同（且用户有权限）的编号
        /// </summary>
        public int Product_GetNewEdition(string userID, string passWord, ref long[] proIDs, string[] varObProEdition)
        {
            lock (_store.Sync)
            {
                XElement user = CheckUser(userID, passWord);
                if (user == null) return (int)WebState.AuthFailed;
                long[] ids = proIDs ?? new long[0];
                string[] editions = varObProEdition ?? new string[0];
                if (ids.Length != editions.Length) return (int)WebState.ParseFailed;
                List<long> changed = new List<long>();
                for (int i = 0; i < ids.Length; i++)
                {
                    XElement product = _store.Rows("ProModel").FirstOrDefault(p => DataStore.Number(p, "ProID") == ids[i]);
                    if (product == null || !Allowed(user, Chain(DataStore.Number(product, "SubjectID")))) continue;
                    if (DataStore.Text(product, "Edition").Trim() != (editions[i] ?? "").Trim())
                        changed.Add(ids[i]);
                }
                proIDs = changed.ToArray();
                return (int)WebState.Success;
            }
        }

        /// <summary>
        /// 记录下载：每条为 "UID,产品编号,价格,版本"，写入 downloads.xml
        /// </summary>
        public int ProductDownload_Upload(string userID, string passWord, string[] varSProInfos)
        {
            lock (_store.Sync)
            {
                XElement user = CheckUser(userID, passWord);
                if (user == null) return (int)WebState.AuthFailed;
                if (varSProInfos == null || varSProInfos.Any(s => s == null || s.Split(',').Length != 4))
                    return (int)WebState.ParseFailed;
                foreach (string info in varSProInfos)
                {
                    string[] f = info.Split(',');
                    _store.AddDownload(new XElement("Download",
                        new XElement("Time", DateTime.Now.ToString("s")),
                        new XElement("Nick", DataStore.Text(user, "Nick")),
                        new XElement("UID", f[0].Trim()),
                        new XElement("ProID", f[1].Trim()),
                        new XElement("ProPrice", f[2].Trim()),
                        new XElement("Edition", f[3].Trim())));
                }
                return (int)WebState.Success;
            }
        }

        private XElement FindUser(string nick)
        {
            if (nick == null) return null;
            return _store.Users.FirstOrDefault(u => string.Equals(DataStore.Text(u, "Nick"), nick, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 用户存在且密码相同时返回该用户，否则 null
        /// </summary>
        private XElement CheckUser(string nick, string passWord)
        {
            XElement user = FindUser(nick);
            if (user == null || passWord == null) return null;
            return string.Equals(DataStore.Text(user, "Passwrod"), passWord, StringComparison.OrdinalIgnoreCase) ? user : null;
        }

        /// <summary>
        /// 节点链：从编号为 ddid 的节点沿 ParentID 向上，直到顶层；节点不存在时为空
        /// </summary>
        private List<XElement> Chain(long ddid)
        {
            List<XElement> chain = new List<XElement>();
            XElement node = _store.Nodes.FirstOrDefault(n => DataStore.Number(n, "DDID") == ddid);
            while (node != null && !chain.Contains(node))
            {
                chain.Add(node);
                long parent = DataStore.Number(node, "ParentID");
                node = _store.Nodes.FirstOrDefault(n => DataStore.Number(n, "DDID") == parent);
            }
            return chain;
        }

        /// <summary>
        /// 链上每个带 Rights 的节点，用户都持有其中一个权限码
        /// </summary>
        private static bool Allowed(XElement user, List<XElement> chain)
        {
            string authority = DataStore.Text(user, "UserAuthority");
            foreach (XElement node in chain)
            {
                string[] codes = DataStore.Text(node, "Rights").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (codes.Length > 0 && !codes.Any(c => authority.Contains("," + c.Trim() + ",")))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 五表（顺序：节点、公共资源、产品、级别、文件）：产品的节点链、名称与链上节点相同的公共资源行、
        /// 版本编号相同的级别、产品与版本编号相同的文件
        /// </summary>
        private DataTable[] ProductTables(List<XElement> products)
        {
            List<XElement> nodes = new List<XElement>();
            foreach (XElement p in products)
                nodes.AddRange(Chain(DataStore.Number(p, "SubjectID")).Where(n => !nodes.Contains(n)));
            HashSet<string> names = new HashSet<string>(nodes.Select(n => DataStore.Text(n, "MetaName")));
            HashSet<long> editions = new HashSet<long>(products.Select(p => DataStore.Number(p, "PEdtID")));
            HashSet<string> files = new HashSet<string>(products.Select(p => DataStore.Number(p, "ProID") + "/" + DataStore.Number(p, "PEdtID")));
            return new[]
            {
                DataStore.Table("ProNodeModel", nodes),
                DataStore.Table("ProCommonModel", _store.Rows("ProCommonModel").Where(c => names.Contains(DataStore.Text(c, "CourseName")))),
                DataStore.Table("ProModel", products),
                DataStore.Table("ProLevelModel", _store.Rows("ProLevelModel").Where(l => editions.Contains(DataStore.Number(l, "LProEdtID")))),
                DataStore.Table("ProDetailModel", _store.Rows("ProDetailModel").Where(d => files.Contains(DataStore.Number(d, "ProID") + "/" + DataStore.Number(d, "PEdtID")))),
            };
        }

        private static byte[] Compress(params DataTable[] tables)
        {
            DataSet ds = new DataSet("NewDataSet");
            ds.Tables.AddRange(tables);
            return ProcessData.CompressDataSet(ds);
        }
    }
}
