/*
 * Serializable tree node. Each node has its own DDID and names its parent through ParentID, and
 * MetaName carries the node's text. The tree is expressed only through these parent links, and no
 * child list is stored.
 */
using System;

namespace alriZo.Model
{
    /// <summary>
    /// ProNodeModel:
    /// 专用于ProDetailModel类的对象数据内容和两种相当于ProNode类显示独立使用的RspCode数据和DDID数据；
    /// </summary>
    [Serializable]
    public class ProNodeModel
    {

        /// <summary>
        /// Primary Key;
        /// 相当于ProTypeModel的CodeID，标志树结构中命名元素的唯一身份，代码中程序命名无法以数字开头，所以被动采用如下命名方式
        /// </summary>
        private long _ddid;
        /// <summary>
        /// 父节点ID
        /// </summary>
        private long _parentid;
        /// <summary>
        /// 标志树结构中显示的元素，真正的树形节点，也是特殊的ProDetailModel元素，但是该對象相应地节点的有效數據源對象
        /// </summary>
        private string _metaname;
        public long DDID
        {
            set { _ddid = value; }
            get { return _ddid; }
        }


        /// <summary>
        /// ParentID defaults to 0, so a node whose parent was never assigned reads as having parent
        /// 0.
        /// </summary>
        public long ParentID
        {
            set { _parentid = value; }
            get { return _parentid; }
        }


        public string MetaName
        {
            set { _metaname = value; }
            get { return _metaname; }
        }
    }
}
