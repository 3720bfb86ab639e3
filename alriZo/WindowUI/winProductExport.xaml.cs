/*
 * Exports a course node's products to a chosen folder as zip files, one per class group, together
 * with the list of users granted access. Window_Loaded fills a grouped list from the node's
 * products and creates the selection lists, so it must run before the handlers that use them.
 * Group check boxes add or remove every product of a group in _selectedCourseID, user check boxes
 * track nicks in selectedUsers, and btnFile_Click loads the candidate users from an .alrizo file.
 * btnExport_Click writes the chosen users, closes the window and runs ExeOutport through
 * SubBaseForm, showing a success message when it returns "ok".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using alriZo.Common;
using alriZo.Model;
using alriZo.ViewModel;
using alriZo.ViewModel.Local.Data;
using alriZo.Common.Enums;
using alriZo.Common.FilesInfo;
using alriZo.Servers;
using alriZo.Common.UserInfo;
using System.Windows.Interop;
using System.Reflection.Emit;
using alriZo.UI;
using alriZo.Common.Security;
using System.Dynamic;
using System.Windows.Threading;
using alriZo.ViewModel.Local.Entity;


namespace alriZo.WindowUI
{
    /// <summary>
    /// winProductExport.xaml 的交互逻辑
    /// </summary>
    public partial class winProductExport : BaseWinSmall
    {
        private string _outputDirectory = string.Empty;     //输出路径
        private Class_Node _courseNode = null;              //课程节点
        public Class_Node CourseNode
        {
            get { return _courseNode; }
            set { _courseNode = value; }
        }

        /// <summary>
        /// 授权的班级
        /// </summary>
        private List<long> _selectedCourseID = null;

        /// <summary>
        /// 授权的权限列表
        /// </summary>
        private List<UserModel> _selectedUser = null;
        public List<UserModel> SelectedUser
        {
            get { return _selectedUser; }
        }

        /// <summary>
        /// Users read from the chosen authorization file; it stays null until btnFile_Click
        /// succeeds, and then no users are gathered for export.
        /// </summary>
        private List<UserModel> allUsers = null;
        private List<string> selectedUsers = new List<string>();//授予的权限

        /// <summary>
        /// 构造函数
        /// </summary>
        public winProductExport()
        {
            InitializeComponent();
        }

        public winProductExport(Class_Node node)
            :this()
        {
            _courseNode = node;
        }

        /// <summary>
        /// 程序加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            tbCourseName.Text = _courseNode.NodeName;
            // The products are taken with "as", so a value of any other type reaches InitialCourse
            // as null.
            BaseCollection<Class_Folder> product = _courseNode.GetProducts(true) as BaseCollection<Class_Folder>;
            InitialCourse(product);
            _selectedCourseID = new List<long>();
            _selectedUser = new List<UserModel>();
        }

        /// <summary>
        /// 授权文件导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFile_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Multiselect = false;
            // Only a single .alrizo file can be picked; Cancel leaves the current user list
            // unchanged.
            ofd.Filter = "授权文件(.alrizo)|*.alrizo";
            ofd.DefaultExt = ".alrizo";
            System.Windows.Forms.DialogResult result = ofd.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            string inputDirectory = ofd.FileName.Trim();
            allUsers = UserManager.ReadEmpowerUserList(inputDirectory);
            // The right-hand tree shows the loaded users; its check boxes feed selectedUsers by
            // Nick through their Tag.
            treeViewRight.ItemsSource = allUsers;
           
        }

        /// <summary>
        /// 资源导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
		
            System.Windows.Forms.FolderBrowserDialog folderdlg = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = folderdlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            _outputDirectory = folderdlg.SelectedPath.Trim();

			 //输出权限说明文件
            if (allUsers != null)
            {
                // Users are matched to the checked boxes by Nick.
                foreach (UserModel item in allUsers)
                {
                    if (selectedUsers.Contains(item.Nick))
                        SelectedUser.Add(item);
                }
            }
            if (SelectedUser != null)
            {
                // The user list goes to the output folder before any archive is built.
                UserManager.WriteEmpowerUserList(SelectedUser, _outputDirectory);
            }

            SubBaseForm subForm = new SubBaseForm("正在加载数据,请稍候...");
            // ExeOutport runs through SubBaseForm.NonParmAndHasReturnMethod, and the string it
            // returns decides whether the success message appears.
            SubBaseForm.DelegateNonParmAndHasReturn del = new SubBaseForm.DelegateNonParmAndHasReturn(ExeOutport);
            this.Close();
            object obj = subForm.NonParmAndHasReturnMethod(del);

            if (obj.ToString() == "ok")
            {
				//完成提示
                Class_Message.ShowDialog(string.Format("专题资源导出成功！"), "资源导出", CustomMsgEnum.MsgBtn.Btn1);
            }

           
           

        }

        /// <summary>
        /// 执行导出
        /// </summary>
        /// <returns></returns>
        private string ExeOutport()
        {
            string unit = "";
            string gunit = "";
            // 同一班级学期的产品收在一起，每组压缩一次（逐个压缩时同名的压缩包会被后一个覆盖）
            Dictionary<string, List<FileInfo>> groups = new Dictionary<string, List<FileInfo>>();
            List<FileInfo> infos = null;
            for (int i = 0; i < listViewCourse.Items.Count; i++)
            {
                Class_Folder info = (Class_Folder)listViewCourse.Items[i];

                // Example: GroupField "一班[上学期]" gives unit "一班上学期", which becomes the archive
                // name. Products whose group is exactly "全班级[全学期]" are never exported.
                gunit = info.GroupField;
                unit = gunit.Replace("[", "").Replace("]", "");
                if (gunit != "全班级[全学期]")
                {
                    // 只导出勾选的班级分组中的产品
                    if (_selectedCourseID.Contains(info.ItemID))
                    {
                        // The first product of a group creates that group's list and later ones
                        // join it, so each group yields one archive.
                        if (!groups.TryGetValue(unit, out infos))
                            groups[unit] = infos = new List<FileInfo>();
                        string path = info.ItemName;

                        // ItemName is used as a file path. Within a group, files with the same
                        // Name are added once, keeping the first.
                        FileInfo f = new FileInfo(path);
                        FileInfo old = infos.Find(p => p.Name == f.Name);
                        if (old == null)
                            infos.Add(f);
                    }
                }
            }
            foreach (KeyValuePair<string, List<FileInfo>> group in groups)
            {
                //把选中的文件夹压缩到硬盘

                string outfile = _outputDirectory + "\\" + group.Key + ".zip";
                // The source folder is the same for every group: the data folder, then the user's
                // nick, then "专题".
                string sourceDirectory = Paths.DataFolder + "\\" + Class_User.Nick + "\\专题\\";
                // With output folder D:\out and key "一班上学期", the archive is D:\out\一班上学期.zip.
                alriZo.ViewModel.ZipFolder.ZipFile(group.Value, sourceDirectory, outfile);
            }
            return "ok";

        }

        //班级选择(当分组中的所有项被选中时分组被选中，分组中的所有项取消时，分组的状态取消)
        private void cbCheck_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cbCheck = (CheckBox)sender;
            string gunit = cbCheck.Tag.ToString();
            for (int i = 0; i < listViewCourse.Items.Count; i++)
            {
                Class_Folder info = (Class_Folder)listViewCourse.Items[i];

                // Group membership compares GroupField with the check box Tag, ignoring case.
                if (gunit.Equals(info.GroupField, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Group items are also selected in the list so the choice is visible, and each
                    // ID is recorded only once.
                    listViewCourse.SelectedItems.Add(listViewCourse.Items[i]);

                    if (!_selectedCourseID.Contains(info.ItemID))
                        _selectedCourseID.Add(info.ItemID);
                }

            }
        }

        private void cbCheck_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cbCheck = (CheckBox)sender;
            string gunit = cbCheck.Tag.ToString();
            for (int i = 0; i < listViewCourse.Items.Count; i++)
            {
                Class_Folder info = (Class_Folder)listViewCourse.Items[i];

                if (gunit.Equals(info.GroupField, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Deselects the group's items and drops their IDs, so ExeOutport skips that
                    // group.
                    listViewCourse.SelectedItems.Remove(listViewCourse.Items[i]);

                    if (_selectedCourseID.Contains(info.ItemID))
                        _selectedCourseID.Remove(info.ItemID);
                }

            }
        }


        private void ListViewItem_PreviewMouseButton(object sender, RoutedEventArgs e)
        {
            // prevent mouse button events.
            e.Handled = true;
        }


        //权限选择
        private void cbUserCheck_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cbCheck = (CheckBox)sender;
            string usernick = cbCheck.Tag.ToString();

            // Nicks are kept without duplicates.
            if (!selectedUsers.Contains(usernick))
                selectedUsers.Add(usernick);
        }

        private void cbUserCheck_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cbCheck = (CheckBox)sender;
            string usernick = cbCheck.Tag.ToString();

            if (selectedUsers.Contains(usernick))
                selectedUsers.Remove(usernick);
        }

        /// <summary>
        /// 初始化课程资源
        /// </summary>
        /// <param name="course"></param>
        private void InitialCourse(BaseCollection<Class_Folder> course)
        {
            CollectionViewSource src = new CollectionViewSource();
            src.Source = course;
            // Grouping by GroupField forms the groups that the group check boxes and ExeOutport
            // work on. The list binds to the view source, not to the collection itself, so the
            // grouping applies.
            src.GroupDescriptions.Add(new PropertyGroupDescription("GroupField"));

            Binding bind = new Binding();
            bind.Source = src;
            BindingOperations.SetBinding(listViewCourse, ListView.ItemsSourceProperty, bind);

            // FindResource throws if no GroupSelectStyle resource is found.
            object resource = this.FindResource("GroupSelectStyle");                   //获取分组样式资源
            GroupStyle groupStyle = new GroupStyle();
            groupStyle.ContainerStyle = resource as Style;
            listViewCourse.GroupStyle.Add(groupStyle);
        }

       
    }
}
