using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using alriZo.Common.Enums;

namespace alriZo.Common.FilesInfo
{
    /// <summary>
    /// 系统图标：取得文件、文件夹、驱动器和“计算机”在资源管理器中的图标和显示名称
    /// </summary>
    public static class Class_SystemIcon
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        private const uint SHGFI_ICON = 0x000000100;
        private const uint SHGFI_DISPLAYNAME = 0x000000200;
        private const uint SHGFI_TYPENAME = 0x000000400;
        private const uint SHGFI_LARGEICON = 0x000000000;
        private const uint SHGFI_SMALLICON = 0x000000001;
        private const uint SHGFI_PIDL = 0x000000008;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfoW", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("shell32.dll")]
        private static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);

        [DllImport("ole32.dll")]
        private static extern void CoTaskMemFree(IntPtr pv);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// 获得图标
        /// </summary>
        /// <param name="path">文件、文件夹或驱动器的路径</param>
        /// <param name="large">是否大图标</param>
        /// <param name="type">对象类型，“计算机”不用路径</param>
        /// <param name="productType">返回系统的类型名称</param>
        /// <returns>图标，取不到时为null</returns>
        public static ImageSource GetIcon(string path, bool large, FileTypeEnum.FileSystemObjectType type, ref string productType)
        {
            SHFILEINFO info = new SHFILEINFO();
            uint flags = SHGFI_ICON | SHGFI_TYPENAME | (large ? SHGFI_LARGEICON : SHGFI_SMALLICON);
            if (type == FileTypeEnum.FileSystemObjectType.Computer)
            {
                IntPtr pidl;
                if (SHGetSpecialFolderLocation(IntPtr.Zero, (int)Environment.SpecialFolder.MyComputer, out pidl) != 0)
                    return null;
                SHGetFileInfo(pidl, 0, ref info, (uint)Marshal.SizeOf(info), flags | SHGFI_PIDL);
                CoTaskMemFree(pidl);
            }
            else
            {
                SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), flags);
            }
            if (info.hIcon == IntPtr.Zero)
                return null;
            productType = info.szTypeName;
            try
            {
                ImageSource icon = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                icon.Freeze();
                return icon;
            }
            finally
            {
                DestroyIcon(info.hIcon);
            }
        }

        /// <summary>
        /// 获得特殊文件夹的显示名称（如“计算机”）
        /// </summary>
        public static string GetDisplayName(Environment.SpecialFolder folder)
        {
            IntPtr pidl;
            if (SHGetSpecialFolderLocation(IntPtr.Zero, (int)folder, out pidl) != 0)
                return folder.ToString();
            SHFILEINFO info = new SHFILEINFO();
            SHGetFileInfo(pidl, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_PIDL | SHGFI_DISPLAYNAME);
            CoTaskMemFree(pidl);
            return info.szDisplayName;
        }
    }
}
