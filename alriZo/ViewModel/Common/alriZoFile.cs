/*
 * Builds the paths of the current user's data files. Each list file lives in a folder named by
 * Class_User.Nick under Paths.DataFolder. The path is recomputed on every read, so it follows the
 * nick at the time of the call.
 */
using System.IO;
using alriZo.Common;
using alriZo.Model;

namespace alriZo.ViewModel.Common
{
    public static class alriZoFile
    {
        static string BASEFILE_PATH
        {
            get { return Paths.DataFolder; }
        }

        static string DEFAULT_PATH
        {
            get { return Path.Combine(BASEFILE_PATH, Class_User.Nick); }
        }
        public static string LOCALSTORE_FILE
        {
            get { return Path.Combine(DEFAULT_PATH, "LocalStore_2.0.dat"); }
        }
        public static string GENERALLIST_FILE
        {
            get { return Path.Combine(DEFAULT_PATH, "GeneralList_2.0.dat"); }
        }
        public static string USERLIST_FILE
        {
            get { return Path.Combine(DEFAULT_PATH, "UserList_2.0.dat"); }
        }
        public static string SUBJECTLIST_FILE
        {
            get { return Path.Combine(DEFAULT_PATH, "SubjectList_2.0.dat"); }
        }
        public static string SPECIALLIST_FILE
        {
            get { return Path.Combine(DEFAULT_PATH, "SpecialList_2.0.dat"); }
        }
        public static string FILEFILTER_FILE
        {
            // Returned as a bare name, so it resolves against the process's current directory and
            // not against the user folder.
            get { return "FileFilter.xml"; }
        }
    }
}
