/*
 * Keeps one download-list control and one finished-list control for binding, and raises
 * PropertyChanged when either is replaced. Each getter first clears the Content property of the
 * control's current parent, so the same instance can be placed into a new host.
 */
using System;
using System.ComponentModel;

namespace belraNo
{
    public class Class_DLUIManageObject : INotifyPropertyChanged
    {
        private UcResourcePackDownLoadList resourcePackDownLoadList = new UcResourcePackDownLoadList();
        private UcResourcePackFinishList resourcePackFinishList = new UcResourcePackFinishList();

        public UcResourcePackDownLoadList ResourcePackDownLoadList
        {
            get
            {
                //修改每次获取值会报错的的问题
                System.Windows.DependencyObject parent = resourcePackDownLoadList.Parent;
                if (parent != null)
                {   //需要将已经加载的控件里的内容取消，才能Get出来
                    // Clearing Content detaches the control from its old host, which is left
                    // empty. Without this, hosting an element that already has a parent throws.
                    parent.SetValue(System.Windows.Controls.ContentControl.ContentProperty, null);
                }
                return resourcePackDownLoadList;             
            }
            set
            {
                // Replacing the control does not detach the old instance.
                resourcePackDownLoadList = value;
                OnPropertyChanged("ResourcePackDownLoadList");
            }
        }


        public UcResourcePackFinishList ResourcePackFinishList
        {
            get
            {
                //修改每次获取值会报错的的问题
                System.Windows.DependencyObject parent = resourcePackFinishList.Parent;
                if (parent != null)
                {   //需要将已经加载的控件里的内容取消，才能Get出来
                    parent.SetValue(System.Windows.Controls.ContentControl.ContentProperty, null);
                }
                return resourcePackFinishList;
            }
            set
            {
                resourcePackFinishList = value;
                OnPropertyChanged("ResourcePackFinishList");
            }
        }


        /// <summary>
        /// The event's backing field is skipped when serializing, so subscribers are not
        /// serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string property)
        {
            // With no subscribers, nothing is raised.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
