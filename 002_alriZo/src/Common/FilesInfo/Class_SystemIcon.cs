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
    /// 系统图标：由 Windows 外壳取得文件、文件夹、驱动器的图标与特殊文件夹的显示名称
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

        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_DISPLAYNAME = 0x200;
        private const uint SHGFI_TYPENAME = 0x400;
        private const uint SHGFI_PIDL = 0x8;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfoW", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("shell32.dll")]
        private static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("ole32.dll")]
        private static extern void CoTaskMemFree(IntPtr pv);

        /// <summary>
        /// 取得图标
        /// </summary>
        /// <param name="path">文件、文件夹或驱动器的路径</param>
        /// <param name="large">T:大图标；F:小图标</param>
        /// <param name="type">对象类型（“我的电脑”没有路径，按特殊文件夹取得）</param>
        /// <param name="productType">返回外壳的类型名称</param>
        /// <returns>图标，取不到时为 null</returns>
        public static ImageSource GetIcon(string path, bool large, FileTypeEnum.FileSystemObjectType type, ref string productType)
        {
            SHFILEINFO info = new SHFILEINFO();
            uint flags = SHGFI_ICON | SHGFI_TYPENAME | (large ? SHGFI_LARGEICON : SHGFI_SMALLICON);
            if (type == FileTypeEnum.FileSystemObjectType.Computer)
            {
                IntPtr pidl;
                if (SHGetSpecialFolderLocation(IntPtr.Zero, (int)Environment.SpecialFolder.MyComputer, out pidl) != 0) return null;
                SHGetFileInfo(pidl, 0, ref info, (uint)Marshal.SizeOf(info), flags | SHGFI_PIDL);
                CoTaskMemFree(pidl);
            }
            else
            {
                SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), flags);
            }
            if (info.hIcon == IntPtr.Zero) return null;

            productType = info.szTypeName;
            ImageSource icon = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            DestroyIcon(info.hIcon);
            return icon;
        }

        /// <summary>
        /// 取得特殊文件夹（如“我的电脑”）的显示名称
        /// </summary>
        /// <param name="folder">特殊文件夹</param>
        /// <returns>显示名称，取不到时为空字符串</returns>
        public static string GetDisplayName(Environment.SpecialFolder folder)
        {
            IntPtr pidl;
            if (SHGetSpecialFolderLocation(IntPtr.Zero, (int)folder, out pidl) != 0) return string.Empty;
            SHFILEINFO info = new SHFILEINFO();
            SHGetFileInfo(pidl, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_PIDL | SHGFI_DISPLAYNAME);
            CoTaskMemFree(pidl);
            return info.szDisplayName ?? string.Empty;
        }
    }
}
