/*
 * Moves resource download records from an older storage format into the shared pack registry kept
 * by Class_BGDLManageObject. The constructor loads two legacy files from StrDLRootPath into the
 * two list properties: a BinaryFormatter .dat list and an XmlSerializer .xml list. Transformation
 * then walks both lists. Entries whose status flag is true become Class_BGResourcePackDLRecord
 * objects in the registry, and the other entries are queued again as new download tasks. The
 * legacy files are deleted only after both lists are handled, and each step reports failure
 * through its bool result rather than by throwing.
 */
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
		/// <summary>
		/// Both lists start empty, not null, so Transformation simply skips a source whose file is
		/// absent.
		/// </summary>
		private List<Class_DownLoadRecord_Resource> listDownLoadRecord_Resource = new List<Class_DownLoadRecord_Resource>();
		private List<Class_DownLoadResourceRecord> listDownLoadResourceRecord = new List<Class_DownLoadResourceRecord>();
		public Class_BGDLCompatible()
		{
			// The load result is discarded here; on failure the error text is left in
			// StrLastException. If the .dat read succeeded before the .xml read failed, the first
			// list stays filled.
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
		/// <summary>
		/// Returns true when neither file exists, and false after storing the exception text if
		/// either read throws.
		/// </summary>
		public bool ReadResourceId()
		{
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
					// The as cast yields null instead of throwing when the file holds another
					// type; the later loop over a null list then throws and Transformation returns
					// false.
					this.ListDownLoadResourceRecord = (xmlSerializer.Deserialize(fileStream) as List<Class_DownLoadResourceRecord>);
					fileStream.Close();
				}
			}
			catch (Exception exception)
			{
				Class_BGDLManageObject.StrLastException = exception.ToString();
				return false;
			}
			return true;
		}
		/// <summary>
		/// A false return on a failed lookup leaves already added records in the registry and the
		/// legacy files in place. A rerun processes the same entries again, and the existence check
		/// keeps them from being added twice.
		/// </summary>
		public bool Transformation()
		{
			try
			{
				foreach (Class_DownLoadRecord_Resource current in this.ListDownLoadRecord_Resource)
				{
					if (current.BResourceStatus)
					{
						Class_BGResourcePackDLRecord _BGResourcePackDLRecord = new Class_BGResourcePackDLRecord();
						_BGResourcePackDLRecord.StrResourcePackId = current.LResourceId.ToString();
						// Every migrated pack gets the fixed version "1.0".
						_BGResourcePackDLRecord.StrResourcePackVersion = "1.0";
						_BGResourcePackDLRecord.BResourcePackStatus = current.BResourceStatus;
						_BGResourcePackDLRecord.StrResourcePackXmlPath = current.StrResourceXmlPath;
						// Holding the lock across the check and the Add stops another thread
						// locking the same list from adding this id in between.
						lock (Class_BGDLManageObject.ListBGResourcePackDLRecord)
						{
							bool bExists = false;
							// The bool result says whether the lookup itself worked, and the ref
							// flag says whether the id is already registered.
							if (!Class_BGDLManage.ExistsResourcePackId(current.LResourceId.ToString(), ref bExists))
							{
								return false;
							}
							if (!bExists)
							{
								Class_BGDLManageObject.ListBGResourcePackDLRecord.Add(_BGResourcePackDLRecord);
							}
						}
					}
					else
					{
						List<long> listSucceedProductID = new List<long>();
						List<long> listHaveProductID = new List<long>();
						Class_BGDLResourcePack _BGDLResourcePack = new Class_BGDLResourcePack();
						// The two output lists are required by the call and dropped afterwards;
						// each unfinished id becomes its own single-item task.
						_BGDLResourcePack.AddDownLoadResourceTask(new long[]
						{
							current.LResourceId
						}, ref listSucceedProductID, ref listHaveProductID);
					}
				}
				// XML records get the same treatment as the binary ones and differ only in the
				// path property name.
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
							bool bExists = false;
							if (!Class_BGDLManage.ExistsResourcePackId(current2.LResourceId.ToString(), ref bExists))
							{
								return false;
							}
							if (!bExists)
							{
								Class_BGDLManageObject.ListBGResourcePackDLRecord.Add(_BGResourcePackDLRecord2);
							}
						}
					}
					else
					{
						List<long> listSucceedProductID = new List<long>();
						List<long> listHaveProductID = new List<long>();
						Class_BGDLResourcePack _BGDLResourcePack2 = new Class_BGDLResourcePack();
						_BGDLResourcePack2.AddDownLoadResourceTask(new long[]
						{
							current2.LResourceId
						}, ref listSucceedProductID, ref listHaveProductID);
					}
				}
				// 旧记录全部转换后才删除旧记录文件
				this.CleanResourcePackData();
			}
			catch (Exception)
			{
				// Any exception ends the migration with false, and because cleanup runs only after
				// both loops, the legacy files survive.
				return false;
			}
			return true;
		}
		/// <summary>
		/// Deletes six legacy files, four of them never read by this class. The first failed
		/// deletion returns false and leaves the rest in place; Transformation does not inspect
		/// this result.
		/// </summary>
		public bool CleanResourcePackData()
		{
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
				return false;
			}
			return true;
		}
	}
}
