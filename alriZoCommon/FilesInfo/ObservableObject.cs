/*
 * A base class that reports property changes through RaisePropertyChanged. The event's backing
 * field is NonSerialized, so subscribers are not serialized with the object. The handler is read
 * into a local once, so the null check and the call see the same value.
 */
using System;
using System.ComponentModel;

namespace alriZo.Common.FilesInfo
{
    /// <summary>
    /// 属性变更通知基类
    /// </summary>
    [Serializable]
    public class ObservableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// 属性变更事件（不参与序列化）
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性已变更
        /// </summary>
        /// <param name="name">属性名</param>
        protected void RaisePropertyChanged(string name)
        {
            PropertyChangedEventHandler h = PropertyChanged;
            if (h != null) h(this, new PropertyChangedEventArgs(name));
        }
    }
}
