/*
 * Loads file-type filters from the filter file at construction and classifies file names by
 * extension. Each filter has a name and a '|' separated pattern list, and its patterns also feed
 * AllFilter as bare lowercase extensions. GetProductType finds the filter whose patterns hold a
 * name's extension and cuts a two-character label from that filter's name. GetFileType maps the
 * label to a file type, and GetFileIco maps the type to an icon path in the assembly's resources.
 */
using System.Collections.Generic;
using System.Linq;
using alriZo.ViewModel.Common;
using System.Xml.Linq;
using alriZo.Common.Enums;
namespace alriZo.ViewModel.Local.List
{
    public class FilterList
    {
        List<alriZoFilter> fileFilter;
        List<string> allFilter;
        public List<alriZoFilter> FileFilter { get { return fileFilter; } set { fileFilter = value; } }
        public List<string> AllFilter { get { return allFilter; } set { allFilter = value; } }
        public FilterList()
        {
            fileFilter = new List<alriZoFilter>();
            allFilter = new List<string>();
            // The parse result is not checked; a failed parse keeps whatever filters were read
            // before the error.
            ParseFileFilter();
        }
        /// <summary>
        /// 解析文件过滤器
        /// </summary>
        /// <returns></returns>
        private bool ParseFileFilter()
        {
            string filterFilePath = alriZoFile.FILEFILTER_FILE;

            bool fileState = System.IO.File.Exists(filterFilePath);
            bool isTrue = true;
            // A missing file gives empty lists and true, so every name later falls to the default
            // type.
            if (fileState)
            {
                try
                {
                    XDocument doc_Filter = XDocument.Load(filterFilePath);
                    IEnumerable<XElement> nodes = doc_Filter.Descendants("Filter");
                    // A Filter element without a Name or Value child throws on .Value; the catch
                    // then ends the loop, keeps the earlier filters and returns false.
                    foreach (XElement filter in nodes)
                    {
                        alriZoFilter ifilter = new alriZoFilter();
                        ifilter.Name = filter.Element("Name").Value;
                        ifilter.Value = filter.Element("Value").Value;
                        string va = filter.Element("Value").Value;
                        // For example, "*.Doc|*.PDF" adds ".doc" and ".pdf", and empty parts such
                        // as those from "||" are dropped.
                        string[] extensions = va.ToLower().Replace("*.", ".").Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
                        allFilter.AddRange(extensions);
                        fileFilter.Add(ifilter);
                    }
                }
                catch
                {
                    isTrue = false;
                }
            }
            else
            {
                fileFilter = new List<alriZoFilter>();
            }
            return isTrue;
        }

        /// <summary>
        /// 获得文件类别，供显示该文件类别的图片。
        /// </summary>
        /// <param name="varSFileName">目标文件</param>
        /// <returns></returns>
        public string GetProductType(string varSFileName)
        {
            // A name without an extension gives an empty string. Empty entries are removed from
            // the split patterns, so it never matches and falls to the default.
            string strFileEx = System.IO.Path.GetExtension(varSFileName).ToLower();
            // For a wrapped file the inner extension is used; for example, "a.mp4.alrizo" is
            // checked as ".mp4".
            if (strFileEx.Equals(".alrizo", System.StringComparison.CurrentCultureIgnoreCase))
            {
                string file = System.IO.Path.GetFileNameWithoutExtension(varSFileName);
                strFileEx = System.IO.Path.GetExtension(file).ToLower();
            }
            //默认为其他类型的文档
            string ReturnTypeValue = "其他文件";
            string[] fileArray;

            //遍历
            foreach (alriZoFilter filter in fileFilter)
            {
                // For example, "*.MP4|*.avi" gives ".mp4" and ".avi", lowercased like the extension.
                fileArray = filter.Value.ToLower().Split(new char[] { '|', '*' }, System.StringSplitOptions.RemoveEmptyEntries);
                // The first filter in file order that lists the extension wins.
                if (fileArray.Contains(strFileEx))
                {
                    ReturnTypeValue = filter.Name;
                    break;
                }
            }
            // Takes two characters starting four from the end, so a filter name shorter than four
            // characters throws here; the default "其他文件" has length 4 and gives "其他".
            ReturnTypeValue = ReturnTypeValue.Substring(ReturnTypeValue.Length - 4, 2);
            return ReturnTypeValue;
        }
        /// <summary>
        /// 根据文件名字判别得到FileTypeEnum中对应的文件类型.
        /// </summary>
        /// <param name="varSFileName">文件名字.</param>
        /// <returns>文件类型.</returns>
        public FileTypeEnum.iYourFileType GetFileType(string varSFileName)
        {
            FileTypeEnum.iYourFileType fileType = FileTypeEnum.iYourFileType.Document;
            string strFileExt = GetProductType(varSFileName);

            // Labels not listed here, and "课件", leave the type as Document.
            switch (strFileExt)
            {
                case "视频":
                    fileType = FileTypeEnum.iYourFileType.Video;
                    break;
                case "音频":
                    fileType = FileTypeEnum.iYourFileType.Audio;
                    break;
                case "图片":
                    fileType = FileTypeEnum.iYourFileType.Picture;
                    break;
                case "文档":
                    fileType = FileTypeEnum.iYourFileType.Text;
                    break;
                case "课件":
                    fileType = FileTypeEnum.iYourFileType.Document;
                    break;
                case "其他":
                    fileType = FileTypeEnum.iYourFileType.Other;
                    break;
            }
            return fileType;
        }
        /// <summary>
        /// 获得每个文件类型对应的图标
        /// </summary>
        /// <param name="varSFileName"></param>
        /// <returns></returns>
        public string GetFileIco(string varSFileName)
        {
            FileTypeEnum.iYourFileType fileType = this.GetFileType(varSFileName);
            // Pack URI into the alriZo assembly; {0} is filled with the icon file name.
            string icourl = "/alriZo;Component/Resources/Images/Page/{0}";
            // Other, and any type without its own case, gets t_no.png.
            switch (fileType)
            {
                case FileTypeEnum.iYourFileType.Subject:
                    icourl = string.Format(icourl, "t_zhuti.png");
                    break;
                case FileTypeEnum.iYourFileType.Topic:
                    icourl = string.Format(icourl, "t_zhuanti.png");
                    break;
                case FileTypeEnum.iYourFileType.Audio:
                    icourl = string.Format(icourl, "t_music.png");
                    break;
                case FileTypeEnum.iYourFileType.Video:
                    icourl = string.Format(icourl, "t_shipin.png");
                    break;
                case FileTypeEnum.iYourFileType.Text:
                    icourl = string.Format(icourl, "t_wendang.png");
                    break;
                case FileTypeEnum.iYourFileType.Document:
                    icourl = string.Format(icourl, "t_kejian.png");
                    break;
                case FileTypeEnum.iYourFileType.Picture:
                    icourl = string.Format(icourl, "t_tupian.png");
                    break;
                default:
                    icourl = string.Format(icourl, "t_no.png");
                    break;
            }
            return icourl;
        }
    }
}
