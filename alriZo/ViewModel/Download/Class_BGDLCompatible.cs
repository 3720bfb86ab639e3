using System.Collections.Generic;
using alriZo.Model.FilesInfo;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System;
namespace alriZo.ViewModel.Download
{
	public class Class_BGDLCompatible
	{
		private List<Class_DownLoadRecord_Resource> listDownLoadRecord_Resource = new List<Class_DownLoadRecord_Resource>();
		private List<Class_DownLoadResourceRecord> listDownLoadResourceRecord = new List<Class_DownLoadResourceRecord>();
		public Class_BGDLCompatible()
		{
			this.ReadResourceId();
		}
		public List<Class_DownLoadRecord_Resource> ListDownLoadRecord_Resource
		{
			get
			{
				return this.listDownLoadRecord_Resource;
			}
			set
			{
				this.listDownLoadRecord_Resource = value;
			}
		}
		public List<Class_DownLoadResourceRecord> ListDownLoadResourceRecord
		{
			get
			{
				return this.listDownLoadResourceRecord;
			}
			set
			{
				this.listDownLoadResourceRecord = value;
			}
		}
		public bool ReadResourceId()
		{
			bool result;
			try
			{
				if (File.Exists(Class_BGDLManageObject.StrDLRootPath + "ResourceRecord.dat"))
				{
					FileStream fileStream = new FileStream(Class_BGDLManageObject.StrDLRootPath + "ResourceRecord.dat", FileMode.Open);
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					this.ListDownLoadRecord_Resource = (List<Class_DownLoadRecord_Resource>)binaryFormatter.Deserialize(fileStream);
					fileStream.Close();
				}
				if (File.Exists(Class_BGDLManageObject.StrDLRootPath + "ResourceRecord.xml"))
				{
					FileStream fileStream = new FileStream(Class_BGDLManageObject.StrDLRootPath + "ResourceRecord.xml", FileMode.OpenOrCreate);
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<Class_DownLoadResourceRecord>));
					this.ListDownLoadResourceRecord = (xmlSerializer.Deserialize(fileStream) as List<Class_DownLoadResourceRecord>);
					fileStream.Close();
				}
			}
			catch (Exception exception)
			{
				Class_BGDLManageObject.StrLastException = exception.ToString();
				result = false;
				return result;
			}
			result = true;
			return result;
		}
		public bool Transformation()
		{
			bool result;
			try
			{
				foreach (Class_DownLoadRecord_Resource current in this.ListDownLoadRecord_Resource)
				{
					if (current.BResourceStatus)
					{
						Class_BGResourcePackDLRecord _BGResourcePackDLRecord = new Class_BGResourcePackDLRecord();
						_BGResourcePackDLRecord.StrResourcePackId = current.LResourceId.ToString();
						_BGResourcePackDLRecord.StrResourcePackVersion = "1.0";
						_BGResourcePackDLRecord.BResourcePackStatus = current.BResourceStatus;
						_BGResourcePackDLRecord.StrResourcePackXmlPath = current.StrResourceXmlPath;
						lock (Class_BGDLManageObject.ListBGResourcePackDLRecord)
						{
							bool flag = false;
							if (!Class_BGDLManage.ExistsResourcePackId(current.LResourceId.ToString(), ref flag))
							{
								result = false;
								return result;
							}
							if (!flag)
							{
								Class_BGDLManageObject.ListBGResourcePackDLRecord.Add(_BGResourcePackDLRecord);
							}
						}
					}
					else
					{
						List<long> list = new List<long>();
						List<long> list2 = new List<long>();
						Class_BGDLResourcePack _BGDLResourcePack = new Class_BGDLResourcePack();
						_BGDLResourcePack.AddDownLoadResourceTask(new long[]
						{
							current.LResourceId
						}, ref list, ref list2);
					}
				}
				foreach (Class_DownLoadResourceRecord current2 in this.ListDownLoadResourceRecord)
				{
					if (current2.BResourceStatus)
					{
						Class_BGResourcePackDLRecord _BGResourcePackDLRecord2 = new Class_BGResourcePackDLRecord();
						_BGResourcePackDLRecord2.StrResourcePackId = current2.LResourceId.ToString();
						_BGResourcePackDLRecord2.StrResourcePackVersion = "1.0";
						_BGResourcePackDLRecord2.BResourcePackStatus = current2.BResourceStatus;
						_BGResourcePackDLRecord2.StrResourcePackXmlPath = current2.SResourceXmlPath;
						lock (Class_BGDLManageObject.ListBGResourcePackDLRecord)
						{
							bool flag2 = false;
							if (!Class_BGDLManage.ExistsResourcePackId(current2.LResourceId.ToString(), ref flag2))
							{
								result = false;
								return result;
							}
							if (!flag2)
							{
								Class_BGDLManageObject.ListBGResourcePackDLRecord.Add(_BGResourcePackDLRecord2);
							}
						}
					}
					else
					{
						List<long> list3 = new List<long>();
						List<long> list4 = new List<long>();
						Class_BGDLResourcePack _BGDLResourcePack2 = new Class_BGDLResourcePack();
						_BGDLResourcePack2.AddDownLoadResourceTask(new long[]
						{
							current2.LResourceId
						}, ref list3, ref list4);
					}
				}
				// 旧记录全部转换后才删除旧记录文件
				this.CleanResourcePackData();
			}
			catch (Exception)
			{
				result = false;
				return result;
			}
			result = true;
			return result;
		}
		public bool CleanResourcePackData()
		{
			bool result;
			try
			{
				if (File.Exists(Class_BGDLManageObject.StrDLRootPath + "ResourceRecord.xml"))
				{
					File.Delete(Class_BGDLManageObject.StrDLRootPath + "ResourceRecord.xml");
				}
				if (File.Exists(Class_BGDLManageObject.StrDLRootPath + "ResourceRecord.dat"))
				{
					File.Delete(Class_BGDLManageObject.StrDLRootPath + "ResourceRecord.dat");
				}
				if (File.Exists(Class_BGDLManageObject.StrDLRootPath + "DwonLoadIcoSouceData.dat"))
				{
					File.Delete(Class_BGDLManageObject.StrDLRootPath + "DwonLoadIcoSouceData.dat");
				}
				if (File.Exists(Class_BGDLManageObject.StrDLRootPath + "DownLoadSpecialSubjectRecord.dat"))
				{
					File.Delete(Class_BGDLManageObject.StrDLRootPath + "DownLoadSpecialSubjectRecord.dat");
				}
				if (File.Exists(Class_BGDLManageObject.StrDLRootPath + "DownLoadResourceSourceData.dat"))
				{
					File.Delete(Class_BGDLManageObject.StrDLRootPath + "DownLoadResourceSourceData.dat");
				}
				if (File.Exists(Class_BGDLManageObject.StrDLRootPath + "DownLoadFileInfo.dat"))
				{
					File.Delete(Class_BGDLManageObject.StrDLRootPath + "DownLoadFileInfo.dat");
				}
			}
			catch
			{
				result = false;
				return result;
			}
			result = true;
			return result;
		}
	}
}
