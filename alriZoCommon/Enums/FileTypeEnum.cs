/*
 * Two plain enums: the kind of item in a file-system view, from a whole computer down to a file,
 * and the kind of a data file by content. Values count up from 0 in order.
 */
namespace alriZo.Common.Enums
{
    /// <summary>
    /// 文件类型枚举
    /// </summary>
    public class FileTypeEnum
    {
        /// <summary>
        /// 文件系统对象类型
        /// </summary>
        public enum FileSystemObjectType
        {
            Computer,
            Drive,
            Folder,
            File,
            Other
        }

        /// <summary>
        /// 资料文件类型
        /// </summary>
        public enum iYourFileType
        {
            Document,
            Text,
            Picture,
            Audio,
            Video,
            Subject,
            Topic,
            Other
        }
    }
}
