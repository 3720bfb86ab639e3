/*
 * Builds and lazily fills a tree of view-model nodes for the local file system: a root holds a
 * computer node, the computer node holds one node per drive, and folders and filtered files sit
 * below the drives. GetLocalDriver creates the top of the tree and preloads each drive's folders.
 * LoadChildren rebuilds a node's children from disk and skips hidden entries. Setting IsExpanded
 * loads folders one level ahead for each child, and GetSubItems reloads a folder with its files
 * included. Each node keeps a ParentNode link and a Children collection, and IsExpanded and
 * IsSelected raise change notifications for binding.
 */
namespace alriZo.ViewModel.Local.Computer
{
    using alriZo.Common.FilesInfo;
    using alriZo.ViewModel.Local.List;
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Media;
    using FileSystemObjectType = alriZo.Common.Enums.FileTypeEnum.FileSystemObjectType;

    public class Class_Computer : ObservableObject
    {
        private bool _isExpanded;
        private bool _isSelected;
        /// <summary>
        /// Only the private constructor sets this to true; HasDummyChild looks for it on a sole
        /// child.
        /// </summary>
        private bool _isSpecial = false;

        public Class_Computer()
        {
            this.Children = new BaseCollection<Class_Computer>();
            this._isSpecial = false;
        }

        /// <summary>
        /// Builds a special placeholder node that has no Children collection, so only its
        /// _isSpecial flag should be read.
        /// </summary>
        private Class_Computer(bool IsSpecial)
        {
            this._isSpecial = true;
        }

        /// <summary>
        /// Takes the node name from the last path segment, so C:\Docs\a.txt gives a.txt, and then
        /// runs the three-argument constructor before setting FileType.
        /// </summary>
        public Class_Computer(string varSPath, FileSystemObjectType varObType) : this(Path.GetFileName(varSPath), varSPath, varObType)
        {
            // 搜索结果也带文件类型，双击时按类型打开
            if (varObType == FileSystemObjectType.File)
                this.FileType = alriZoList.FilterList.GetProductType(varSPath);
        }

        public Class_Computer(string varSName, string varSPath, FileSystemObjectType varObType)
        {
            this.Children = new BaseCollection<Class_Computer>();
            this.NodeName = varSName;
            this.NodePath = varSPath;
            this.FSOType = varObType;
            // Drives, folders and the computer node keep an empty size; only files get a value
            // below.
            this.NodeSize = "";
            switch (varObType)
            {
                case FileSystemObjectType.Drive:
                    this.NodeType = "驱动器";
                    break;

                case FileSystemObjectType.Folder:
                    this.NodeType = "文件夹";
                    break;

                case FileSystemObjectType.File:
                    {
                        this.NodeType = "文件";
                        FileInfo info = new FileInfo(varSPath);
                        // Rounds bytes up to whole kilobytes and formats them with the current
                        // culture's group separator, so 1500 bytes gives 2 KB, 0 bytes gives 0 KB
                        // and 2,500,000 bytes gives 2,442 KB.
                        this.NodeSize = string.Format("{0} KB", Math.Ceiling((decimal)info.Length / 1024M).ToString("N0"));
                        break;
                    }
            }
            this._isSpecial = false;
            string tempProductType = "";
            // The product type returned through ref is thrown away here, and FileType is set by
            // callers instead.
            this.NodeIcon = Class_SystemIcon.GetIcon(varSPath, false, varObType, ref tempProductType);
        }

        /// <summary>
        /// Replaces the folder's children with its folders and filtered files only when asked;
        /// otherwise it returns whatever Children already holds.
        /// </summary>
        public BaseCollection<Class_Computer> GetSubItems(Class_Computer varObFolder, bool varBLoadSubItem)
        {
            if (varBLoadSubItem)
            {
                this.LoadChildren(varObFolder, false, true);
            }
            return varObFolder.Children;
        }

        public Class_Computer GetLocalDriver()
        {
            // The returned root is an invisible container whose single child is the computer node.
            Class_Computer root = new Class_Computer();
            root.Children = new BaseCollection<Class_Computer>();
            Class_Computer computer;
            string mySpecialFolderVolumeLabel = Class_SystemIcon.GetDisplayName(Environment.SpecialFolder.MyComputer);
            string mySpecialFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            computer = new Class_Computer(mySpecialFolderVolumeLabel, mySpecialFolderPath, FileSystemObjectType.Computer);
            // The computer node has no children yet, so the expansion load this triggers finds
            // nothing to do.
            computer.IsExpanded = true;
            root.Children.Add(computer);
            computer.ParentNode = root;
            string driveType = "驱动器";
            // driveType is reassigned for every drive because the switch covers each DriveType
            // value.
            foreach (DriveInfo info in DriveInfo.GetDrives())
            {
                switch (info.DriveType)
                {
                    case DriveType.CDRom:
                        driveType = "DVD/CD-ROM 驱动器";
                        break;

                    case DriveType.Fixed:
                        driveType = "本地磁盘";
                        break;

                    case DriveType.Network:
                        driveType = "网络磁盘";
                        break;

                    case DriveType.NoRootDirectory:
                        driveType = "驱动器";
                        break;

                    case DriveType.Ram:
                        driveType = "RAM磁盘";
                        break;

                    case DriveType.Removable:
                        driveType = "可移动磁盘";
                        break;

                    case DriveType.Unknown:
                        driveType = "未知磁盘";
                        break;
                }
                // Reading VolumeLabel can throw, for example on a drive with no media; the
                // exception is swallowed and the type name is kept.
                try
                {
                    if ((info.VolumeLabel != null) && (info.VolumeLabel.Trim() != ""))
                    {
                        driveType = info.VolumeLabel;
                    }
                }
                catch
                {
                }
                // Produces names such as 本地磁盘 (C:) by trimming the backslash from the drive name
                // C:\.
                string driveName = string.Format("{0} ({1})", driveType, info.Name.TrimEnd(new char[] { '\\' }));
                Class_Computer item = new Class_Computer(driveName, info.RootDirectory.Name, FileSystemObjectType.Drive);
                computer.Children.Add(item);
                item.ParentNode = computer;
                // Preloads only the drive's folders, so the tree can show that the drive has
                // content before the user expands it.
                this.LoadChildren(item, false, false);
            }
            return root;
        }

        /// <summary>
        /// With varBGrandChild false it rebuilds varObNode's own children; with true it rebuilds
        /// the children of each existing child instead. Any exception, such as a denied directory,
        /// ends the load silently and leaves the children added so far.
        /// </summary>
        private void LoadChildren(Class_Computer varObNode, bool varBGrandChild, bool varBLoadFile)
        {
            try
            {
                if (!varBGrandChild)
                {
                    if (varObNode.Children.Count > 0)
                    {
                        varObNode.Children.Clear();
                    }
                    foreach (string directoryPath in Directory.GetDirectories(varObNode.NodePath))
                    {
                        // FileInfo attributes also report directory attributes, so hidden folders
                        // are left out of the tree.
                        if ((new FileInfo(directoryPath).Attributes & FileAttributes.Hidden) != 0)
                        {
                            continue;
                        }
                        Class_Computer item = new Class_Computer(Path.GetFileName(directoryPath), directoryPath, FileSystemObjectType.Folder);
                        item.ParentNode = varObNode;
                        varObNode.Children.Add(item);
                    }
                    if (varBLoadFile)
                    {
                        foreach (string filePath in Directory.GetFiles(varObNode.NodePath))
                        {
                            Class_Computer item;
                            if ((new FileInfo(filePath).Attributes & FileAttributes.Hidden) != 0)
                            {
                                continue;
                            }
                            // Compares the extension in lower case, so .TXT and .txt match the
                            // same filter entry.
                            if (alriZoList.FilterList.AllFilter.Contains(Path.GetExtension(filePath).ToLower()))
                            {
                                item = new Class_Computer(Path.GetFileName(filePath), filePath, FileSystemObjectType.File);
                                item.FileType = alriZoList.FilterList.GetProductType(filePath);
                                item.ParentNode = varObNode;
                                varObNode.Children.Add(item);
                            }
                        }
                    }
                }
                else
                {
                    foreach (Class_Computer item in varObNode.Children)
                    {
                        // Each child gets its folders but never its files, whatever varBLoadFile
                        // says.
                        this.LoadChildren(item, false, varBLoadFile);
                    }
                }
            }
            catch
            {
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this._isExpanded;
            }
            set
            {
                if (value != this._isExpanded)
                {
                    this._isExpanded = value;
                    base.RaisePropertyChanged("IsExpanded");
                }
                // Runs on every set, including collapse and unchanged values, and refreshes the
                // folders of each child from disk.
                this.LoadChildren(this, true, false);
            }
        }

        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                if (value != this._isSelected)
                {
                    this._isSelected = value;
                    base.RaisePropertyChanged("IsSelected");
                }
            }
        }

        public bool HasDummyChild
        {
            get
            {
                // Only a single child that was built by the private constructor counts as a dummy
                // child.
                return (this.Children.Count == 1) && this.Children[0]._isSpecial;
            }
        }

        public string NodeName { get; set; }

        public ImageSource NodeIcon { get; set; }

        public string NodePath { get; set; }

        public string NodeSize { get; set; }

        public Class_Computer ParentNode { get; set; }

        public BaseCollection<Class_Computer> Children { get; set; }

        public FileSystemObjectType FSOType { get; set; }

        public string NodeType { get; set; }

        public string FileType { get; set; }

        public bool CanRefresh
        {
            get
            {
                // Always false, so no node reports itself as refreshable.
                return false;
            }
        }
    }
}
