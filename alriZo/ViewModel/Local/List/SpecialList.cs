/*
 * Saves and loads the special list through the binary Save and Load of Class_Product. It uses the
 * current user's special-list file unless an export path is given. All three methods catch every
 * exception and report it as false. On load, an empty or absent list triggers a refresh chosen by
 * the user's authority codes, while a non-empty list is initialised instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using alriZo.Common.Enums;
using alriZo.ViewModel.Common;
using alriZo.Model;
using alriZo.Model.FilesInfo;
using alriZo.ViewModel.Local;
using alriZo.ViewModel.Local.Data;

namespace alriZo.ViewModel.Local.List
{
    [Serializable]
    public class SpecialList : Class_Product
    {
        public SpecialList()
            : base(UIListTypeEnum.UIType.SpecialUI)
        {
        }

        public bool Save()
        {
            bool ret = false;
            string path = string.Empty;
            try
            {
                path = alriZoFile.SPECIALLIST_FILE;
                ret = base.Save(path);
            }
            catch
            {
                ret = false;
            }

            return ret;

        }

        public bool Save(string strExportpath)
        {
            bool ret = false;
            try
            {
                ret = base.Save(strExportpath);
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        public bool Load()
        {
            bool ret = false;
            string path = string.Empty;
            try
            {
                path = alriZoFile.SPECIALLIST_FILE;
                object obj = base.Load(path);
                Class_NodeList list = null;
                // A missing file gives an empty list. An object of another type becomes null
                // through as, so the Count check below throws and Load returns false.
                if (obj != null)
                {
                    list = obj as Class_NodeList;
                }
                else
                {
                    list = new Class_NodeList();
                }
                this.Nodes = list;

                if (this.Nodes.Count == 0)
                {
                    // Codes are matched with surrounding commas, so ",2," does not match ",12,".
                    // For example, ",3,14," matches both groups and both refreshes run, while a
                    // string without a leading and trailing comma misses the codes at its edges.
                    if (Class_User.UserAuthority.Contains(",2,") || Class_User.UserAuthority.Contains(",3,") ||
                        Class_User.UserAuthority.Contains(",4,") || Class_User.UserAuthority.Contains(",5,") ||
                        Class_User.UserAuthority.Contains(",6,") || Class_User.UserAuthority.Contains(",7,") ||
                        Class_User.UserAuthority.Contains(",8,") || Class_User.UserAuthority.Contains(",9,") ||
                        Class_User.UserAuthority.Contains(",10,") || Class_User.UserAuthority.Contains(",11,"))
                        RefreshResource(8001);

                    if (Class_User.UserAuthority.Contains(",12,") || Class_User.UserAuthority.Contains(",13,") ||
                        Class_User.UserAuthority.Contains(",14,") || Class_User.UserAuthority.Contains(",15,") ||
                        Class_User.UserAuthority.Contains(",16,"))
                        RefreshResource(8011);
                }
                else
                {
                    Init();
                }
                // True even when no authority code matched and the list stays empty.
                ret = true;

            }
            catch
            {
                ret = false;
            }

            return ret;
        }
    }
}
