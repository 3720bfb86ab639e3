/*
 * Builds a template special-topic list from products fetched from the remote service. ExeDATX
 * loads the default list, requests products for a fixed set of type IDs, parses the returned
 * DataSet into Resource objects and hands them to Exedat. Exedat rewrites each product's icon,
 * level picture and detail file locations into relative paths starting with the "*****" token and
 * adds them to a separate SpecialList saved to the given location. Save writes
 * alriZoList.SpecialList with BinaryFormatter to a fixed file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using alriZo.Servers;
using alriZo.ViewModel.Local.Info;
using alriZo.ViewModel.Local.List;

namespace alriZo.ViewModel
{
    public class CreateDAT
    {
        private string _strPath;

        /// <summary>
        /// 下载路径
        /// </summary>
        public string strPath
        {
            get { return _strPath; }
            set { _strPath = value; }
        }

        /// <summary>
        /// 测试名称的生成DAT文件
        /// </summary>
        public void ExeDATX(String sTemp)
        {
            // strPath only keeps the target for callers; Exedat receives sTemp directly.
            strPath = sTemp;
            //加载默认的专题数据
            alriZoList.Load();
            //加载远程的数据
            DataSet ds = null;
            long[] arrType = new long[] { 59, 64, 65, 66, 67, 68, 69, 97, 98, 99, 168, 46, 47, 48, 49, 50, 51, 100, 101, 102, 169, 170, 52, 53, 54, 55, 56, 57, 103, 104, 105, 171, 172, 40, 41, 42, 43, 44, 45, 106, 107, 108, 70, 71, 72, 73, 74, 75, 109, 110, 111 };
            // The type IDs are sent as given; a non-Success state or a null DataSet ends the call
            // silently, so nothing is written.
            alriZo.Servers.Class_ServiceEnum.WebState webState = alriZo.Servers.Class_ServiceFunction.ProductGetByProID("demo_user", "<PASSWORD_HASH>", arrType, ref ds);
            if (webState != alriZo.Servers.Class_ServiceEnum.WebState.Success || ds == null)
                return;

            List<Resource> ListResource = Resource.ParseDataset(ds);

            Exedat(ListResource, sTemp);
        }

        /// <summary>
        /// 替换混成的专题文件
        /// </summary>
        /// <param name="ListResource"></param>
        /// <param name="sTemp"></param>
        private static void Exedat(List<Resource> ListResource, String sTemp)
        {
            //模板在单独的专题列表中生成，不加入用户的专题列表
            SpecialList template = new SpecialList();
            // Each resource is modified in place before it is added, and the template is saved
            // after every resource rather than once at the end.
            foreach (Resource itemres in ListResource)
            {
                ////文件使用真实路径
                string icon = itemres.ProductData.ProductInfo.IconLocation;
                string sproducttype = itemres.ProductData.ProductInfo.ProductType.Trim();
                string _Product = itemres.ProductData.ProductInfo.ProductName;
                string _Edition = itemres.ProductData.ProductInfo.Edition;
                // Takes the text after the last '/', e.g. "img/p/a.png" gives "a.png"; with no '/'
                // LastIndexOf returns -1 and the whole string is kept.
                string sIcon = icon.Substring(icon.LastIndexOf('/') + 1, icon.Length - (icon.LastIndexOf('/') + 1));
                // Locations become "*****\Product\Edition\file", the same token ClassFinal
                // replaces with a local folder path; e.g. product P, edition E and a.png give
                // "*****\P\E\a.png".
                string IconPath = "*****\\" + _Product + "\\" + _Edition + "\\" + sIcon;

                //修改产品头部的封面
                itemres.ProductData.ProductInfo.IconLocation = IconPath;

                string LevelName = string.Empty;
                for (int i = 0; i < itemres.ProductData.ProductLevel.Count; i++)
                {
                    LevelName = itemres.ProductData.ProductLevel[i].LevelName;
                    string LPicPath = itemres.ProductData.ProductLevel[i].LPicSaveLocation;
                    string _LPicSaveLocation = LPicPath.Substring(LPicPath.LastIndexOf('/') + 1, LPicPath.Length - (LPicPath.LastIndexOf('/') + 1));
                    // Level pictures go one folder deeper, under the level's own name.
                    string _LPath = "*****\\" + _Product + "\\" + _Edition + "\\" + LevelName + "\\" + _LPicSaveLocation;
                    itemres.ProductData.ProductLevel[i].LPicSaveLocation = _LPath;
                }

                ////如果等级存在则只修改等级对应的路径
                for (int i = 0; i < itemres.ProductData.ProductDetail.Count(); i++)
                {
                    string DatDescription = itemres.ProductData.ProductDetail[i].DatDescription;
                    // A detail's level is looked up by ProLevelID; when none matches, LevelName is
                    // empty and the .alrizo file sits directly under the edition folder instead of
                    // a level folder.
                    Pro_Level level = Pro_Level.GetLevel(itemres.ProductData.ProductLevel, itemres.ProductData.ProductDetail[i].ProLevelID);
                    LevelName = level == null ? string.Empty : level.LevelName;
                    string DatStoreAdd = string.Empty;
                    ////循环dat文件地址
                    if (LevelName == string.Empty)
                    {
                        DatStoreAdd = "*****\\" + _Product + "\\" + _Edition + "\\"  + DatDescription + ".alrizo";
                    }
                    else
                    {
                        DatStoreAdd = "*****\\" + _Product + "\\" + _Edition + "\\" + LevelName + "\\" + DatDescription + ".alrizo";
                    }
                    itemres.ProductData.ProductDetail[i].DatStoreAdd = DatStoreAdd;
                }


                //向默认的专题添加数据
                template.AddResource(itemres);
                //保存专题文件夹
                template.Save(sTemp);
            }
        }


        /// <summary>
        /// 测试名称的生成DAT文件
        /// </summary>
        public static void Save()
        {
            // FileMode.Create overwrites an existing file at this fixed absolute path, and what
            // gets written is the list held by alriZoList, not the template built by Exedat.
            string file = @"E:\SpecialList_2.0.dat";

            //重新写入新的文件
            using (FileStream fs = new FileStream(file, FileMode.Create))
            {
                BinaryFormatter binFormat = new BinaryFormatter();
                binFormat.Serialize(fs, alriZoList.SpecialList);
            }
        }
    }
}
