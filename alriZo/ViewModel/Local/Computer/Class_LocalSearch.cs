using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace alriZo.ViewModel.Local.Computer
{
    /// <summary>
    /// Searches a set of root folders depth-first on one background thread. It reports each folder
    /// through UpdatePath and each match through UpdateResult, both called on that thread, so both
    /// delegates must be set before StartSearch.
    /// </summary>
    public class Class_LocalSearch
    {
        /// <summary>
        /// Name: UpdatePath
        /// Type: alriZo.ViewModel.Local.Computer.Class_LocalSearch.UpdatePathInfo
        /// Description: 更新正在检索的目录.
        /// </summary>
        public UpdatePathInfo UpdatePath;
        /// <summary>
        /// Name: UpdateResult
        /// Type: alriZo.ViewModel.Local.Computer.Class_LocalSearch.UpdateResultInfo
        /// Description: 更新检索结果.
        /// </summary>
        public UpdateResultInfo UpdateResult;
        // Name: m_FolderCollection
        // Type: Stack<String>
        // Description: 目录缓存堆栈.
        private Stack<String> m_FolderCollection = new Stack<string>();
        // Name: m_Files
        // Type: List<string>
        private List<string> m_Files = new List<string>();
        // Name: Running.
        // Type: bool
        // Default: false.
        // Description: 搜索是否正在进行.
        public Boolean Running
        {
            get
            {
                return this.bRunning;
            }
            set
            {
                this.bRunning = value;
            }
        }
        private Boolean bRunning = false;
        // Name: m_SearchFileType
        // Type: String[] -- None.
        private String[] m_SearchFileType = null;
        // Name: m_PTSSearchFile
        // Type: ParameterizedThreadStart -- new 
        // Description: 搜索文件线程对象.
        private ParameterizedThreadStart m_PTSSearchFile = null;
        // Name: m_ThdSearchFile
        // Type: Thread -- new 
        // Description: 搜索文件线程的一个实例运行的线程.
        private Thread m_ThdSearchFile = null;

        /// <summary>
        /// Name: StartSearch(String[] searchFileType, String[] searchPath)
        /// Parameter: String[] searchFileType, 指定搜索的文件类型, String[] searchPath 指定搜索的路径, 若为 null 则表示全盘搜索.
        /// Description: 开始搜索文件.
        /// </summary>
        public void StartSearch(String[] searchFileType, String[] searchPath)
        {
            // An empty type list would walk every folder without ever reporting a match, so it is
            // refused up front.
            if (null == searchFileType || 0 == searchFileType.Length)
            {
                throw new Exception("搜索的文件类型未设定");
            }

            if (null != this.m_ThdSearchFile) // 如果有上一次搜索的线程（正在运行或已结束）, 停止并释放它.
            {
                this.StopSearch();
            }

            // Leftover folders from an earlier run are dropped once its thread has ended, so the
            // new search starts only from the given roots.
            if (this.m_FolderCollection.Count > 0)
            {
                this.m_FolderCollection.Clear();
            }

            this.bRunning = true;

            this.m_SearchFileType = searchFileType;

            // A null or empty searchPath means every drive returned by DriveInfo.GetDrives.
            if (null == searchPath || 0 == searchPath.Length)
            {
                this.SearchFiles();
            }
            else
            {
                this.SearchFiles(searchPath);
            }
        }
        /// <summary>
        /// Name: StopSearch()
        /// Return: NULL.
        /// Description: 终止搜索包括搜索文件和创建文件列表的线程.
        /// </summary>
        public void StopSearch()
        {
            if (null != this.m_ThdSearchFile)
            {
                // The thread is released so the next SearchFiles builds a new one, since a Thread
                // object cannot be started twice. Join waits until it has ended, so it no longer
                // touches the folder stack or the running flag.
                this.m_ThdSearchFile.Abort();
                this.m_ThdSearchFile.Join();
                this.m_ThdSearchFile = null;
            }

            if (null != this.m_PTSSearchFile)
            {
                this.m_PTSSearchFile = null;
            }

            this.bRunning = false;

            // This message is raised on the caller's thread, not the search thread.
            this.UpdatePath("停止搜索！");
        }

        /// <summary>
        /// Name: SearchFiles()
        /// Parameter: NULL.
        /// Return: NULL.
        /// Description: 取得所有的驱动器并开始搜索文件.
        /// </summary>
        private void SearchFiles()
        {
            List<string> m_list = new List<string>();
            // Drive names such as "C:\" become the roots. A drive that cannot be read fails inside
            // the catches below and is skipped.
            foreach (DriveInfo item in System.IO.DriveInfo.GetDrives())
            {
                m_list.Add(item.Name);
            }
            this.SearchFiles(m_list.ToArray());
        }
        /// <summary>
        /// Name: SearchFiles()
        /// Parameter: String[] varObPath
        /// Return: NULL.
        /// </summary>
        private void SearchFiles(string[] varObPath)
        {
            if (null == this.m_PTSSearchFile)
            {
                this.m_PTSSearchFile = new ParameterizedThreadStart(this.FileSearch);
            }

            // A new thread is built only when none is held; StopSearch clears it, and StartSearch
            // stops a held thread first.
            if (null == this.m_ThdSearchFile)
            {
                this.m_ThdSearchFile = new Thread(this.m_PTSSearchFile);
            }

            this.m_ThdSearchFile.Start(varObPath); // 开始搜索.
        }

        private int GetCPUCoreCount()
        {


            return 1;
        }

        /// <summary>
        /// Name: FileSearch()
        /// Parameter: Object varObParam.
        /// Return: NULL.
        /// Description: 搜索文件.
        /// </summary>
        private void FileSearch(Object varObParam)
        {
            // Roots are pushed in order, so the last root is searched first.
            foreach (String strPath in (String[])varObParam)
            {
                this.m_FolderCollection.Push(strPath);
            }

            // Clearing bRunning ends the loop after the current folder, leaving any unvisited
            // folders on the stack.
            while (true == this.bRunning && this.m_FolderCollection.Count > 0)
            {
                String strCurrentPath = this.m_FolderCollection.Pop();
                this.UpdatePath(strCurrentPath);
                foreach (String item in this.m_SearchFileType)
                {
                    // Each non-blank type runs its own GetFiles call, so a file matching two types
                    // is reported twice.
                    if (item.Trim() == "")
                        continue;

                    try
                    {
                        // GetFiles is not recursive here; subfolders are reached through the
                        // stack. An error for one type skips only that type in this folder.
                        String[] tmpstrObFiles = System.IO.Directory.GetFiles(strCurrentPath, item);
                        if (0 < tmpstrObFiles.Length)
                        {
                            foreach (String FilesItem in tmpstrObFiles)
                            {
                                this.UpdateResult(FilesItem);
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }
                try
                {
                    // A folder whose subfolders cannot be listed is skipped, along with its whole
                    // subtree.
                    String[] tmpstrObFolders = System.IO.Directory.GetDirectories(strCurrentPath);
                    if (0 < tmpstrObFolders.Length)
                    {
                        foreach (String item in tmpstrObFolders)
                        {
                            this.m_FolderCollection.Push(item); // 将搜索到的目录放入缓存堆栈.
                        }
                    }
                }
                catch
                {
                }
            }
            // The search is over, so Running reports false from here on.
            this.bRunning = false;
            // Sent both when the stack empties and when bRunning was cleared.
            this.UpdatePath("搜索完成！");
        }

        public delegate void UpdatePathInfo(String Path);

        public delegate void UpdateResultInfo(String Item);
    }
}
