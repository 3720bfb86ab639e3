/*
 * Keeps two parallel resource-pack lists on Class_BGDLManageObject in step: the saved list of
 * Class_BGSResourcePack and the download-thread list of Class_BGMResourcePack. Every method finds
 * entries by matching both id and version and applies the same change to both lists. None of them
 * throws; a failure returns false and leaves the exception text in StrLastException.
 */
using System;
using System.Linq;
using alriZo.Model.FilesInfo;

namespace alriZo.ViewModel.Download
{
    /// <summary>
    /// 资源包列表管理：保存用的列表（SBGResourcePackList）与下载线程用的列表（MBGResourcePackList）同时修改
    /// </summary>
    public class Class_BGResourcePackManage
    {
        /// <summary>
        /// 添加资源包，两个列表共用同一个子项列表，设为下载状态
        /// </summary>
        public bool CreateResourcePack(string varStrResourcePackId, string varStrResourcePackVersion, Class_BGResourceChildList varOBGResourceChildList)
        {
            try
            {
                // Two separate pack objects are built, but both receive the same child-list
                // reference. A change to a child item is therefore visible through both packs.
                Class_BGSResourcePack sBGResourcePack = new Class_BGSResourcePack();
                sBGResourcePack.StrResourcePack_Id = varStrResourcePackId;
                sBGResourcePack.StrResourcePack_Version = varStrResourcePackVersion;
                sBGResourcePack.OBGResourcePackChild_List = varOBGResourceChildList;
                sBGResourcePack.BResourcePackDL_Status = true;

                Class_BGMResourcePack mBGResourcePack = new Class_BGMResourcePack();
                mBGResourcePack.StrResourcePack_Id = varStrResourcePackId;
                mBGResourcePack.StrResourcePack_Version = varStrResourcePackVersion;
                mBGResourcePack.OBGResourcePackChild_List = varOBGResourceChildList;
                mBGResourcePack.BResourcePackDL_Status = true;

                // The saved list is added to first. If the second Add throws, the saved entry
                // stays and the method returns false.
                Class_BGDLManageObject.SBGResourcePackList.Add(sBGResourcePack);
                Class_BGDLManageObject.MBGResourcePackList.Add(mBGResourcePack);
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除资源包：先停止下载并标记删除（下载线程跳过它），再从两个列表中移除
        /// </summary>
        public bool RemoveResourcePack(string varStrResourcePackId, string varStrResourcePackVersion)
        {
            try
            {
                // ToList snapshots the matches, so removing from the list inside the loop does not
                // break the enumeration. All entries with that id and version are removed, and
                // finding none still returns true.
                foreach (Class_BGMResourcePack mBGResourcePack in Class_BGDLManageObject.MBGResourcePackList.Where(p => p.StrResourcePack_Id == varStrResourcePackId && p.StrResourcePack_Version == varStrResourcePackVersion).ToList())
                {
                    // The flags are set on the pack objects themselves. Code still holding a
                    // reference to a pack, such as the download thread, sees it as stopped and
                    // deleted after it leaves the list.
                    mBGResourcePack.BResourcePackDL_Status = false;
                    mBGResourcePack.BResourcePackDelete_Status = true;
                    Class_BGDLManageObject.MBGResourcePackList.Remove(mBGResourcePack);
                }
                foreach (Class_BGSResourcePack sBGResourcePack in Class_BGDLManageObject.SBGResourcePackList.Where(p => p.StrResourcePack_Id == varStrResourcePackId && p.StrResourcePack_Version == varStrResourcePackVersion).ToList())
                {
                    sBGResourcePack.BResourcePackDL_Status = false;
                    sBGResourcePack.BResourcePackDelete_Status = true;
                    Class_BGDLManageObject.SBGResourcePackList.Remove(sBGResourcePack);
                }
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 资源包下载完成：两个列表中都标记为完成
        /// </summary>
        public bool EditResourcePack(string varStrResourcePackId, string varStrResourcePackVersion)
        {
            try
            {
                // No snapshot is needed here because nothing is removed. No match leaves both
                // lists unchanged and still returns true.
                foreach (Class_BGMResourcePack mBGResourcePack in Class_BGDLManageObject.MBGResourcePackList.Where(p => p.StrResourcePack_Id == varStrResourcePackId && p.StrResourcePack_Version == varStrResourcePackVersion))
                    mBGResourcePack.BResourcePackFinish_Status = true;
                foreach (Class_BGSResourcePack sBGResourcePack in Class_BGDLManageObject.SBGResourcePackList.Where(p => p.StrResourcePack_Id == varStrResourcePackId && p.StrResourcePack_Version == varStrResourcePackVersion))
                    sBGResourcePack.BResourcePackFinish_Status = true;
            }
            catch (Exception error)
            {
                Class_BGDLManageObject.StrLastException = error.ToString();
                return false;
            }
            return true;
        }
    }
}
