/*
 * Wraps a ProCommonModel that links a resource-library course, by ID and name, to a product ID,
 * and exposes its fields through forwarding properties. The static GetCommonID overloads wrap a
 * list of models, either all of them or only those matching a course ID, a course name, the first
 * course name found among tree nodes, or any long-valued property chosen by name through
 * reflection. Each result keeps the input order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using alriZo.Base;
using alriZo.Model;

namespace alriZo.ViewModel.Local.Info
{
    /// <summary>
    /// 公共资源对应表
    /// </summary>
    [Serializable]
    public class Pro_CommonID
    {
        #region 【字段】
        private readonly ProCommonModel _proCommonID;  //公共资源对应表
        #endregion

        #region 【属性】
        /// <summary>
        /// 资源库对象标识
        /// </summary>
        public long DDID
        {
            // Reads and writes go straight to the wrapped model, so changes are seen by everyone
            // holding the same model.
            get { return _proCommonID.CourseID; }
            set { _proCommonID.CourseID = value; }
        }

        /// <summary>
        /// 学习目标名称
        /// </summary>
        public string MetaName
        {
            get { return _proCommonID.CourseName; }
            set { _proCommonID.CourseName = value; }
        }

        /// <summary>
        /// 产品id
        /// </summary>
        public long ProID
        {
            get { return _proCommonID.ProID; }
            set { _proCommonID.ProID = value; }
        }
        #endregion

        #region 【初始化信息】
        /// <summary>
        /// 实例化对象
        /// </summary>
        public Pro_CommonID() { }

        /// <summary>
        /// 实例化对象
        /// </summary>
        public Pro_CommonID(ProCommonModel proCommonID)
        {
            this._proCommonID = proCommonID;
        }

        /// <summary>
        /// 实例化对象
        /// </summary>
        public Pro_CommonID(DataRow dataRow)
        {

        }
        #endregion

        #region 【获取公共资源】
        /// <summary>
        /// 获取公共资源
        /// </summary>
        public static List<Pro_CommonID> GetCommonID(List<ProCommonModel> proCommonID)
        {
            List<Pro_CommonID> commonID = new List<Pro_CommonID>();
            foreach (ProCommonModel pro in proCommonID)
            { commonID.Add(new Pro_CommonID(pro)); }
            return commonID;
        }

        /// <summary>
        /// 获取公共资源:层次结构识别
        /// </summary>
        public static List<Pro_CommonID> GetCommonID(List<ProCommonModel> proCommonID, long courseID)
        {
            List<Pro_CommonID> commonID = new List<Pro_CommonID>();
            foreach (ProCommonModel pro in proCommonID)
            {
                if (pro.CourseID == courseID)
                {
                    commonID.Add(new Pro_CommonID(pro));
                }
            }
            return commonID;
        }

        /// <summary>
        /// 获取公共资源:学科识别
        /// </summary>
        public static List<Pro_CommonID> GetCommonID(List<ProCommonModel> proCommonID, string courseName)
        {
            List<Pro_CommonID> commonID = new List<Pro_CommonID>();
            foreach (ProCommonModel pro in proCommonID)
            {
                // The name match is exact and case-sensitive, because String.Equals compares
                // ordinally; a model whose CourseName is null throws here.
                if (pro.CourseName.Equals(courseName))
                {
                    commonID.Add(new Pro_CommonID(pro));
                }
            }
            return commonID;
        }

        /// <summary>
        /// 获取公共资源:层次结构识别
        /// </summary>
        public static List<Pro_CommonID> GetCommonID(List<ProCommonModel> proCommonID, List<Pro_Node> proNode)
        {
            List<Pro_CommonID> commonID = new List<Pro_CommonID>();
            // An empty model list or node list returns an empty list without searching.
            if (proCommonID.Count > 0 && proNode.Count > 0)
            {
                long courseID = -1;
                // Nodes are scanned in order, and for each node the first model with the same
                // course name supplies the ID. The search stops only once that ID is positive.
                // Example: if node A matches CourseID 0 and node B matches CourseID 7, the scan
                // goes past A and ends with 7.
                foreach (Pro_Node node in proNode)
                {
                    foreach (ProCommonModel pro in proCommonID)
                    {
                        if (node.NodeName.Equals(pro.CourseName))
                        {
                            courseID = pro.CourseID;
                            break;
                        }
                    }
                    if (courseID > 0) { break; }
                }
                // If no node matches, courseID stays -1 and the filter returns only models whose
                // CourseID is -1.
                commonID = GetCommonID(proCommonID, courseID);
            }
            return commonID;
        }

        /// <summary>
        /// 获取公共资源:层次结构识别
        /// </summary>
        public static List<Pro_CommonID> GetCommonID(List<ProCommonModel> proCommonID, long parentID, string propertyName)
        {
            List<Pro_CommonID> commonID = new List<Pro_CommonID>();
            PropertyInfo propertyInfo;
            foreach (ProCommonModel pro in proCommonID)
            {
                // The property is looked up by name on each model's runtime type. An unknown name
                // gives a null PropertyInfo and a NullReferenceException, and a boxed value that
                // is not a long, such as an int, throws InvalidCastException at the cast.
                propertyInfo = pro.GetType().GetProperty(propertyName);
                if ((long)propertyInfo.GetValue(pro, null) == parentID)
                {
                    commonID.Add(new Pro_CommonID(pro));
                }
            }
            return commonID;
        }
        #endregion
    }
}
