/*
 * Persists the subject tree as a whole. Save hands the inherited node data to the base class for
 * the subject-list file. Load reads it back, installs it as Nodes and calls Init. Both report any
 * exception as false instead of letting it escape.
 */
using System;
using alriZo.Common.Enums;
using alriZo.ViewModel.Common;
using alriZo.ViewModel.Local.Data;

namespace alriZo.ViewModel.Local.List
{
    /// <summary>
    /// 主题列表：主题产品的节点树，保存在用户的 SubjectList_2.0.dat
    /// </summary>
    [Serializable]
    public class SubjectList : Class_Product
    {
        public SubjectList()
            : base(UIListTypeEnum.UIType.Home)
        {
        }

        /// <summary>
        /// 保存主题列表
        /// </summary>
        public bool Save()
        {
            bool ret = false;
            try
            {
                ret = base.Save(alriZoFile.SUBJECTLIST_FILE);
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 加载主题列表，没有保存的列表时为空列表
        /// </summary>
        public bool Load()
        {
            bool ret = false;
            try
            {
                object obj = base.Load(alriZoFile.SUBJECTLIST_FILE);
                Class_NodeList list = null;
                // If nothing was stored, a new empty list is used, so loading before any save
                // still succeeds.
                if (obj != null)
                    list = obj as Class_NodeList;
                else
                    list = new Class_NodeList();
                this.Nodes = list;
                // Init runs only after Nodes has been replaced, so it sees the list just loaded.
                Init();
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }
    }
}
