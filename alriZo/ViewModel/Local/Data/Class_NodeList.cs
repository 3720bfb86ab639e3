/*
 * Keeps a serializable list of Class_Node items together with the node that owns the list, and
 * adds two lookups over it: by numeric node ID and by node name. Each lookup walks the list in
 * order and returns the first match, or null when nothing matches. With duplicate IDs or names,
 * only the earliest entry is ever found.
 */
using System;
using alriZo.Common.FilesInfo;
using System.Security.Permissions;
using System.Windows;
using alriZo.ViewModel.Local.Entity;
using alriZo.Model;
using alriZo.Common.Enums;
using alriZo.ViewModel.Common;

namespace alriZo.ViewModel.Local.Data
{
    [Serializable()]
    public class Class_NodeList : BaseCollection<Class_Node>
    {
        private Class_Node _parent = null;
        public Class_Node Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }
        public Class_Node this[long ID]
        {
            get
            {
                Class_Node node = null;
                foreach (Class_Node _node in this)
                    if (_node.NodeID == ID)
                    {
                        node = _node;
                        break;
                    }
                return node;
            }
        }
        public Class_Node this[string Name]
        {
            get
            {
                Class_Node node = null;
                foreach (Class_Node _node in this)
                    if (_node.NodeName.Equals(Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        node = _node;
                        break;
                    }
                return node;
            }
        }        
    }
}
