/*
 * Wraps a ProLevelModel as a course level inside a special-topic product and offers static lookups
 * over level lists. The level properties read and write straight through to the wrapped model, so
 * edits land on the shared model object, while ParentPro and ParentLevel are stored on the wrapper
 * only. Levels form a tree in which LSID holds the parent's LevelID, and LProEdtID ties a level to
 * a product edition. The GetLevels overloads either find direct children or walk a whole subtree
 * depth-first.
 */
using System.Collections.Generic;
using System.Data;
using alriZo.Model;

namespace alriZo.ViewModel.Local.Info
{
    /// <summary>
    /// 专题里的产品的级别
    /// </summary>
    [System.Serializable]
    public class Pro_Level
    {
        #region 属性
        //课程级别表标识
        private readonly ProLevelModel _productLevel;
        //父级产品
        private Pro_Info _parentPro;
        //父级
        private Pro_Level _parentLevel;

        /// <summary>
        /// Forwards to _productLevel; the wrapper keeps no copy of these values.
        /// </summary>
        public long LevelID
        {
            get { return _productLevel.LevelID; }
            set { _productLevel.LevelID = value; }
        }
        public long LProEdtID
        {
            get { return _productLevel.LProEdtID; }
            set { _productLevel.LProEdtID = value; }
        }
        public long LSID
        {
            get { return _productLevel.LSID; }
            set { _productLevel.LSID = value; }
        }
        public string LevelName
        {
            get { return _productLevel.LevelName; }
            set { _productLevel.LevelName = value; }
        }
        public string LPicSaveLocation
        {
            get { return _productLevel.LPicSaveLocation; }
            set { _productLevel.LPicSaveLocation = value; }
        }

        public string Ldescription
        {
            get { return _productLevel.Ldescription; }
            set { _productLevel.Ldescription = value; }
        }
        /// <summary>
        /// 父级产品
        /// </summary>
        public Pro_Info ParentPro
        {
            get { return _parentPro; }
            set { _parentPro = value; }
        }

        /// <summary>
        /// 父级级别
        /// </summary>
        public Pro_Level ParentLevel
        {
            get { return _parentLevel; }
            set { _parentLevel = value; }
        }
        #endregion


        #region 构造函数
        /// <summary>
        /// 从数据库返回myProLevel的构造函数
        /// </summary>
        public Pro_Level(ProLevelModel proLevel)
        {
            _productLevel = proLevel;
        }

        /// <summary>
        /// 从数据层返回myProInfo的构造函数
        /// </summary>
        /// <param name="proInfo">父级产品数据</param>
        /// <param name="dataRow">数据行</param>
        public Pro_Level(Pro_Info proInfo, DataRow dataRow)
        {
        }

        /// <summary>
        /// 从数据层返回myProInfo的构造函数
        /// </summary>
        /// <param name="proLevel">父级Level</param>
        /// <param name="dataRow">数据行</param>
        public Pro_Level(Pro_Level proLevel, DataRow dataRow)
        {
        }

        #endregion
        /// <summary>
        /// 根据levelID获得单个课程级别
        /// </summary>
        /// <param name="proLevel"></param>
        /// <param name="levelID"></param>
        /// <returns></returns>
        public static Pro_Level GetLevel(List<Pro_Level> proLevel, long levelID)
        {
            // Linear search returning the first level with the given LevelID, or null when none
            // matches or the list is empty; Exedat uses that null to place a file without a level
            // folder.
            Pro_Level varproLevel = null;
            foreach (var item in proLevel)
            {
                if (item.LevelID == levelID)
                {
                    varproLevel = item;
                    break;
                }
            }
            return varproLevel;
        }

        /// <summary>
        /// 根据ParentID获得多个课程级别,只针对当前父级
        /// </summary>
        /// <param name="proLevel"></param>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public static List<Pro_Level> GetLevels(List<Pro_Level> proLevel, long parentID)
        {
            // Returns only the direct children whose LSID equals parentID, in list order;
            // grandchildren are not included.
            List<Pro_Level> varproLevel = new List<Pro_Level>();
            foreach (var item in proLevel)
            {
                if (item.LSID == parentID)
                {
                    varproLevel.Add(item);
                }
            }
            return varproLevel;
        }

        /// <summary>
        /// 获得当前专题产品的课程级别，包含子级
        /// </summary>
        /// <param name="levelModels"></param>
        /// <param name="editID"></param>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public static List<Pro_Level> GetLevels(List<ProLevelModel> levelModels,long editID, long parentID) 
        {
            // Depth-first in preorder: each matching model is wrapped in a new Pro_Level and
            // followed at once by its own descendants from the same edition, e.g. with A (LevelID
            // 1, LSID 0) and B (LevelID 2, LSID 1), parentID 0 returns [A, B]; the LSID links must
            // not form a cycle, or the recursion never ends.
            List<Pro_Level> varproLevel = new List<Pro_Level>();
            foreach (var item in levelModels)
            {
                if (item.LProEdtID == editID && item.LSID == parentID)
                {
                    varproLevel.Add(new Pro_Level(item));
                    List<Pro_Level> listLevel = GetLevels(levelModels, editID, item.LevelID);
                    if (listLevel.Count > 0)
                        varproLevel.AddRange(listLevel);
                }
            }
            return varproLevel;
        }
        /// <summary>
        /// Same walk over existing Pro_Level objects: the result holds the same instances rather
        /// than new wrappers, so changes made through it reach the input list's items.
        /// </summary>
        public static List<Pro_Level> GetLevels(List<Pro_Level> proLevel, long editID, long parentID)
        {
            List<Pro_Level> varproLevel = new List<Pro_Level>();
            foreach (var item in proLevel)
            {
                if (item.LSID == parentID && item.LProEdtID == editID)
                {
                    varproLevel.Add(item);
                    List<Pro_Level> listLevel = GetLevels(proLevel, editID, item.LevelID);
                    if (listLevel.Count > 0)
                        varproLevel.AddRange(listLevel);
                }
            }
            return varproLevel;
        }

        /// <summary>
        /// 根据ParentID获得多个课程级别,只针对当前父级
        /// </summary>
        /// <param name="proLevel">查询对象</param>
        /// <param name="parentID">父级</param>
        /// <param name="propertyName">LSID,LProEdtID对应</param>
        /// <returns></returns>
        public static List<Pro_Level> GetLevels(List<Pro_Level> proLevel, long parentID, string propertyName)
        {
            // Compares the named property by reflection: propertyName must name a long property
            // such as LSID, LProEdtID or LevelID, because the boxed value is unboxed to long and
            // any other type throws InvalidCastException, while an unknown name yields a null
            // PropertyInfo and a NullReferenceException.
            List<Pro_Level> varproLevel = new List<Pro_Level>();
            foreach (var item in proLevel)
            {
                // The property lookup is repeated for every item in the list.
                System.Reflection.PropertyInfo property = item.GetType().GetProperty(propertyName);
                if ((long)property.GetValue(item, null) == parentID)
                {
                    varproLevel.Add(item);
                }
            }
            return varproLevel;
        }
    }
}
