/*
 * Holds the download subsystem's process-wide state as static properties: observable pack
 * collections that raise change notifications, plain lists of source data, icons, download records
 * and expander entries, and one shared instance of each manager or worker. Every member is created
 * on first use of the class, so all callers share the same objects, though public setters let any
 * of them be replaced. The lists do no locking of their own; the icon worker, for example, locks
 * ListBGResourcePackIco around its query. StrDLRootUrl is read from App.config once and is null
 * when the key is missing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using alriZo.Model.FilesInfo;
using alriZo.Common.Download;
using System.Collections.ObjectModel;
using alriZo.ViewModel.DownLoad;
using alriZo.Download;
using belraNo;


namespace alriZo.ViewModel.Download
{
    public static class Class_BGDLManageObject
    {
        public static ObservableCollection<Class_BGMResourcePack> MBGResourcePackList { get; set; } = new ObservableCollection<Class_BGMResourcePack>();
        public static ObservableCollection<Class_BGSResourcePack> SBGResourcePackList { get; set; } = new ObservableCollection<Class_BGSResourcePack>();
        public static List<Class_BGResourcePackSourceData> ListBGResourcePackSourceData { get; set; } = new List<Class_BGResourcePackSourceData>();
        public static List<Class_BGResourceIco> ListBGResourcePackIco { get; set; } = new List<Class_BGResourceIco>();
        public static List<Class_BGResourcePackDLRecord> ListBGResourcePackDLRecord { get; set; } = new List<Class_BGResourcePackDLRecord>();
        public static List<Class_FGUcResourcePackDownLoadExpander> ListFGUcResourcePackDownLoadExpander { get; set; } = new List<Class_FGUcResourcePackDownLoadExpander>();
        public static List<Class_FGUcResourcePackFinishExpander> ListFGUcResourcePackFinishExpander { get; set; } = new List<Class_FGUcResourcePackFinishExpander>();
        public static Class_DLUIManageObject ODLUIManageObject { get; set; } = new Class_DLUIManageObject();
        public static Class_BGResourcePackManage OBGResourcePackManage { get; set; } = new Class_BGResourcePackManage();
        public static Class_FGResourcePackManage OFGResourcePackManage { get; set; } = new Class_FGResourcePackManage();
        public static Class_BGDLCreateCauseDirectory OBGDLCreateCauseDirectory { get; set; } = new Class_BGDLCreateCauseDirectory();
        public static Class_BGDLResourcePackCauseFile OBGDLResourcePackCauseFile { get; set; } = new Class_BGDLResourcePackCauseFile();
        /// <summary>
        /// Creating this object only builds its polling thread without starting it; nothing
        /// downloads until WorkingStart is called.
        /// </summary>
        public static Class_BGDLResourcePackCauseIco OBGDLResourcePackCauseIco { get; set; } = new Class_BGDLResourcePackCauseIco();
        public static Class_BGPublicDL OPublicDownLoad { get; set; } = new Class_BGPublicDL();
        public static Class_BGDLScheule OBGDLScheule { get; set; } = new Class_BGDLScheule();
        public static Class_BGDLSpeed OBGDLSpeed { get; set; } = new Class_BGDLSpeed();
        public static Class_FGResourcePackISStart OAllISStart { get; set; } = new Class_FGResourcePackISStart();
        /// <summary>
        /// Starts empty rather than null, so readers can use it without a null check.
        /// </summary>
        public static String StrLastException { get; set; } = "";
        /// <summary>
        /// Root address that pack download URLs are built from (App.config appSettings "DLRootUrl", ends with "/").
        /// </summary>
        public static String StrDLRootUrl { get; set; } = System.Configuration.ConfigurationManager.AppSettings["DLRootUrl"];
        public static String StrDLRootPath { get; set; } = "";
        /// <summary>
        /// Default of 1024000, which is 1000 × 1024.
        /// </summary>
        public static long LLimitByte { get; set; } = 1024000;
        public static int ISleepTime { get; set; } = 30000;
    }
}
