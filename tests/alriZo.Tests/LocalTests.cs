/*
 * Tests the local library by running each step in a fresh application domain through
 * ProgramDomain.Run. Static lists, user and paths start empty there, as on a program start, so a
 * later Run sees only what an earlier one saved to disk. Start points the data, temp and user-file
 * paths at the test folder and fills in Class_User. Products and Table build the server's
 * five-table product data, which Resource.ParseDataset turns into resources. Most tests write in
 * one Run and check in the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using alriZo.Base;
using alriZo.Common;
using alriZo.Common.BaseInfo;
using alriZo.Common.Enums;
using alriZo.Common.FilesInfo;
using alriZo.Common.Security;
using alriZo.Common.UserInfo;
using alriZo.Model;
using alriZo.ViewModel;
using alriZo.ViewModel.common;
using alriZo.ViewModel.Local.Computer;
using alriZo.ViewModel.Local.Data;
using alriZo.ViewModel.Local.Info;
using alriZo.ViewModel.Local.List;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace alriZo.Tests
{
    /// <summary>
    /// 本地资源库：列表的加载与保存、导入本地文件、搜索、自建分类、服务器产品入库、专题包导入与导出、打开文件，
    /// 以及它们依赖的规则。每一步在新的应用程序域中运行（如同程序的一次启动，静态的列表、用户和路径都是新的），
    /// 数据目录在每个测试自己的临时目录里；服务地址指向 127.0.0.1 上无人监听的端口。
    /// </summary>
    public class LocalTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder; the Run bodies reach it through the domain data
        /// read by Dir, not through this field.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "alriZoLocalTests", Guid.NewGuid().ToString("N"));

        public LocalTests() { Directory.CreateDirectory(_dir); }

        public void Dispose()
        {
            // Errors are swallowed so a file still held open at the end does not fail a test that
            // passed.
            try { Directory.Delete(_dir, true); } catch { }
        }

        // ---- 1 启动时加载，保存后再次加载 ----

        [Fact]
        public void ListsGetTheirDefaultNodesOnFirstRunAndKeepWhatWasSaved()
        {
            Run(() =>
            {
                Start("teacher", "");
                // After Load on an empty data folder the lists hold only these default nodes.
                alriZoList.Load();
                Assert.Equal(new[] { "全部资源" }, Names(alriZoList.LocalStore.Nodes));
                Assert.Equal(new[] { "文档", "课件", "图片", "音频", "视频" }, Names(alriZoList.GeneralList.Nodes));
                Assert.Equal(new[] { "全部资源", "默认分类" }, Names(alriZoList.UserList.Nodes));
                Assert.Empty(alriZoList.SubjectList.Nodes);
                Assert.Empty(alriZoList.SpecialList.Nodes);
                // 保存思维导图后的入库（winMaster）：文件进普通列表和总库，两者都保存
                alriZoList.AddResource(NewFile("春游.iu"));
                // Each product goes to the list its type names; the 教具 product goes to none.
                foreach (Resource r in Resource.ParseDataset(Products("1.0")))
                    alriZoList.AddResource(r);
                // Only the user list is saved by hand here, yet the next Run finds all five list
                // files.
                alriZoList.UserList.Save();
            });
            Run(() =>
            {
                Start("teacher", "");
                // Each list is stored as <name>_2.0.dat in the user's own folder under the data
                // folder.
                foreach (string name in new[] { "LocalStore", "GeneralList", "UserList", "SubjectList", "SpecialList" })
                    Assert.True(File.Exists(Path.Combine(UserFolder, name + "_2.0.dat")), name);
                alriZoList.Load();
                // 读到保存的列表时 Load 报告成功
                Assert.True(alriZoList.LocalStore.Load());
                Assert.True(alriZoList.GeneralList.Load());
                Assert.Equal("春游.iu", alriZoList.GeneralList.Nodes["图片"].Files.Single().ItemName);
                Assert.Equal(new[] { "探索课程" }, Names(alriZoList.SpecialList.Nodes));
                Assert.Equal(new[] { "节日" }, Names(alriZoList.SubjectList.Nodes));
                // In the store check below the newest file comes first, and a product's files are
                // added one by one. So 301's three files come out reversed (说明, 颜色卡, 颜色歌) after
                // the later products' 小熊, 新年歌 and 拍手歌, and 春游.iu, added first, is last.
                Assert.Equal(new[] { "全部资源", "默认分类" }, Names(alriZoList.UserList.Nodes));
                // 总库：产品文件与导入的文件，最新的在前
                Assert.Equal(new[] { "小熊.jpg", "新年歌.mp3", "拍手歌.mp3", "说明.txt", "颜色卡.txt", "颜色歌.txt", "春游.iu" },
                    alriZoList.LocalStore.Nodes["全部资源"].Files.Select(f => f.ItemName).ToArray());
            });
            // 另一个用户有自己的列表
            Run(() =>
            {
                // A different nick means a different folder under the data folder, so none of
                // teacher's saved items are seen.
                Start("teacher2", "");
                alriZoList.Load();
                Assert.Empty(alriZoList.GeneralList.Nodes["图片"].Files);
                Assert.Empty(alriZoList.SpecialList.Nodes);
            });
        }

        // ---- 2 导入本地文件 ----

        [Fact]
        public void ImportedFilesLandInTheNodeOfTheirTypeAndInTheStore()
        {
            Run(() =>
            {
                Start("teacher", "");
                alriZoList.Load();
                // winLocalImport.AddResource：每个选中的文件 new Class_File(Class_Computer) → GeneralList.AddFiles，页面随后保存两个列表。
                // Class_Computer 带 WPF 的 ImageSource，Mono 下不能加载；Class_File(路径) 以同样的路径、名称和类型建项
                List<Class_File> picked = new[] { "春天.mp4", "儿歌.MP3", "教案 一.docx", "花.jpg", "备注.xyz" }
                    .Select(name => new Class_File(NewFile(name))).ToList();
                // 单选（AddResource(Class_Computer)）与多选（AddResource(IList)）；返回值表示加入成功
                Assert.True(alriZoList.GeneralList.AddFiles(picked[0]));
                // The list overload adds the other four in order.
                Assert.True(alriZoList.GeneralList.AddFiles(picked.Skip(1).ToList()));
                // 再次加入类型不明的文件（按文件名，或直接进总库）：成功，仍只在总库的最前面
                Assert.True(alriZoList.GeneralList.AddFiles(new[] { picked[4].FileLocation }));
                // Both store overloads add 备注.xyz again, and the store keeps one entry for it at
                // the front. Newest first, the store reads 备注, 花, 教案 一, 儿歌, 春天, the reverse of the
                // picked order.
                Assert.True(alriZoList.LocalStore.AddFiles(picked[4]) && alriZoList.LocalStore.AddFiles(picked.Skip(4)));
                // Both lists are saved before the domain ends, as the import page does.
                alriZoList.GeneralList.Save();
                alriZoList.LocalStore.Save();

                // 导入窗口的搜索：结束（“搜索完成！”）后不再是搜索中，再搜一次照常进行
                Class_LocalSearch search = new Class_LocalSearch();
                // The search reports hits and progress through callbacks while it runs
                // asynchronously; the final progress text marks its end.
                List<string> found = new List<string>();
                // An AutoResetEvent resets after each wait, so each of the two searches gets its
                // own completion signal.
                AutoResetEvent done = new AutoResetEvent(false);
                search.UpdateResult = f => found.Add(Path.GetFileName(f));
                search.UpdatePath = p => { if (p == "搜索完成！") done.Set(); };
                for (int i = 0; i < 2; i++)
                {
                    // Only *.mp4 files under the files folder are reported; 春天.mp4 is the only one
                    // there.
                    search.StartSearch(new[] { "*.mp4" }, new[] { Path.Combine(Dir, "files") });
                    // Waits up to ten seconds for the completion text.
                    Assert.True(done.WaitOne(10000));
                    // Running is false once the completion text has arrived, and the second pass
                    // finds the file again.
                    Assert.False(search.Running);
                }
                // One hit per search, two searches.
                Assert.Equal(new[] { "春天.mp4", "春天.mp4" }, found);
            });
            Run(() =>
            {
                Start("teacher", "");
                alriZoList.Load();
                Class_NodeList nodes = alriZoList.GeneralList.Nodes;
                // Each file sits in the node named after its type; the upper-case .MP3 still
                // counts as audio.
                Assert.Equal("春天.mp4", nodes["视频"].Files.Single().ItemName);
                Assert.Equal("儿歌.MP3", nodes["音频"].Files.Single().ItemName);
                Assert.Equal("教案 一.docx", nodes["文档"].Files.Single().ItemName);
                Assert.Equal("花.jpg", nodes["图片"].Files.Single().ItemName);
                // None of the picked files has the courseware type.
                Assert.Empty(nodes["课件"].Files);
                Class_File video = nodes["视频"].Files[0];
                Assert.Equal(Path.Combine(Dir, "files", "春天.mp4"), video.FileLocation);
                Assert.Equal("普通", video.ItemType);
                Assert.Equal(FileSourceEnum.FileSource.SYSTEM_FILE, video.ItemSource);
                // Each file's FileParent is the collection that holds it, restored after loading.
                Assert.Same(nodes["视频"].Files, video.FileParent);
                // 类型不明的文件只进总库；总库里最新导入的在前
                Assert.Equal(new[] { "备注.xyz", "花.jpg", "教案 一.docx", "儿歌.MP3", "春天.mp4" },
                    alriZoList.LocalStore.Nodes["全部资源"].Files.Select(f => f.ItemName).ToArray());
            });
        }

        // ---- 3 搜索（编辑后的名称与说明） ----

        [Fact]
        public void SearchFindsImportedFilesByAWordOfTheirNameOrDescription()
        {
            Run(() =>
            {
                Start("teacher", "");
                alriZoList.Load();
                // The path-array overload puts the three files in the general list and in the
                // store.
                alriZoList.AddResource(new[] { NewFile("春天来了.mp4"), NewFile("春天的花.jpg"), NewFile("秋游.docx") });
                // PageBase.File_Edit：winProductEdit 改综合列表里的项，再写到两个列表并保存
                Class_File autumn = alriZoList.GeneralList.Nodes["文档"].Files.Single();
                autumn.ItemName = "秋游-修订.docx";
                // The new description contains 春天, which lets this file match the later search for
                // that word.
                autumn.ItemDescription = "落叶 春天之后";
                // The edit goes to both lists; the store is what SearchStore reads.
                alriZoList.GeneralList.ModifyItem(autumn);
                alriZoList.LocalStore.ModifyItem(autumn);
                alriZoList.GeneralList.Save();
                alriZoList.LocalStore.Save();
            });
            Run(() =>
            {
                Start("teacher", "");
                alriZoList.Load();
                // PageBase.LocalStore_Search
                Assert.Equal(new[] { "秋游-修订.docx", "春天的花.jpg", "春天来了.mp4" },
                    alriZoList.LocalStore.SearchStore("春天").Select(f => f.ItemName).ToArray());
                // Matches come newest first and include description hits. 秋游-修订.docx leads the 春天
                // results because it was the last of the three added, not because of the edit,
                // while 修订 matches only its new name.
                Assert.Equal(new[] { "秋游-修订.docx" }, alriZoList.LocalStore.SearchStore("修订").Select(f => f.ItemName).ToArray());
                Assert.Empty(alriZoList.LocalStore.SearchStore("冬天"));
            });
        }

        // ---- 4 自建分类 ----

        [Fact]
        public void ANewCategoryIsKeptAndATakenNameIsRefused()
        {
            Run(() =>
            {
                Start("teacher", "");
                alriZoList.Load();
                // The indexer looks a child up by name and gives null when none matches.
                Class_Node node = alriZoList.UserList.Nodes["默认分类"];
                // winNodeEditor.ConfirmResult / AddNode，随后页面保存用户列表
                Assert.Null(node.Nodes["语言活动"]);
                Class_Node item = new Class_Node();
                // The ID is the current tick count.
                item.NodeID = DateTime.Now.Ticks;
                item.NodeName = "语言活动";
                // Parent is the collection the node is added to, not the owning node.
                item.Parent = node.Nodes;
                item.CanRefresh = false;
                item.CanRemove = true;
                item.CanRename = true;
                node.Nodes.Add(item);
                node.IsExpanded = true;
                // Save returns true on success; only the user list holds categories.
                Assert.True(alriZoList.UserList.Save());
            });
            Run(() =>
            {
                Start("teacher", "");
                alriZoList.Load();
                Class_Node node = alriZoList.UserList.Nodes["默认分类"];
                // Single shows the saved category came back exactly once.
                Class_Node item = node.Nodes.Single();
                Assert.Equal("语言活动", item.NodeName);
                Assert.True(item.CanRemove && item.CanRename && !item.CanRefresh);
                Assert.Same(node.Nodes, item.Parent);
                // After loading, each node points at its collection, and each collection at the
                // node that owns it.
                Assert.Same(node, node.Nodes.Parent);
                // 同名（不分大小写）的分类已存在：ConfirmResult 拒绝
                Assert.NotNull(node.Nodes["语言活动"]);
                // The same lookup through the list finds the loaded node, so a second category of
                // that name is caught before it is added.
                Assert.NotNull(alriZoList.UserList.Nodes["默认分类"].Nodes["语言活动"]);
                // 哈希集合里也认得同一 ID、同名的节点
                Assert.Contains(new Class_Node { NodeID = item.NodeID, NodeName = "语言活动" }, new HashSet<Class_Node> { item });
                // 默认节点不能改名、删除
                Assert.False(alriZoList.UserList.Nodes["全部资源"].CanRename || alriZoList.UserList.Nodes["默认分类"].CanRemove);
            });
        }

        // ---- 5 服务器的产品入库、更新、删除 ----

        [Fact]
        public void AProductFromTheServerIsAddedUpdatedAndDeleted()
        {
            Run(() =>
            {
                Start("teacher", ",8,");
                alriZoList.Load();
                Resource color = Resource.ParseDataset(Products("1.0"))[0];
                // 下载时建立的产品目录（Class_BGDLCreateCauseDirectory）
                string location = Directory.CreateDirectory(Path.Combine(UserFolder, "专题", "认识颜色")).FullName;
                // ProductLocation points at the folder created here under the user's 专题 folder,
                // which DeleteResource later removes.
                color.ProductData.ProductInfo.ProductLocation = location;
                // A 专题 product lands under its course, 探索课程, then under the grade node named by
                // its SubjectID, 8004 for 大班.
                alriZoList.AddResource(color);

                Class_Node course = alriZoList.SpecialList.Nodes.Single();
                Assert.Equal("探索课程", course.NodeName);
                // A course node built from server products can be refreshed.
                Assert.True(course.CanRefresh);
                Class_Folder product = course.Nodes["大班"].Folders.Single();
                // GroupField joins ProClass and ProSeasonal: 大班 and 上学期 give 大班[上学期].
                Assert.Equal(new object[] { 301L, "认识颜色", "专题", "1.0", "大班[上学期]" },
                    new object[] { product.ItemID, product.ItemName, product.ItemType, product.ItemEdition, product.GroupField });
                // Files without a level (ProLevelID 0) hang directly on the product folder.
                Assert.Equal("说明.txt", product.Files.Single().ItemName);
                Class_Folder lesson = product.Folders.Single();
                // A level becomes a folder named product-level. A level whose LSID is another
                // level's ID, such as 游戏 under 30111, nests inside that level's folder.
                Assert.Equal("认识颜色-第一课", lesson.ItemName);
                Assert.Equal("颜色歌.txt", lesson.Files.Single().ItemName);
                Assert.Equal("认识颜色-游戏", lesson.Folders.Single().ItemName);
                Assert.Equal("颜色卡.txt", lesson.Folders[0].Files.Single().ItemName);
                // The three detail files of product 301 also go to the store.
                Assert.Equal(3, alriZoList.LocalStore.Nodes["全部资源"].Files.Count);

                // 更新：下载管理先取回要下载的产品，下载完再入库
                Resource newer = Resource.ParseDataset(Products("1.1"))[0];
                // UpdateResource hands back a resource sharing the newer one's ProductData, so
                // edits to it reach the same objects.
                Resource fetched = (Resource)alriZoList.UpdateResource(newer);
                Assert.Same(newer.ProductData, fetched.ProductData);
                fetched.ProductData.ProductInfo.ProductLocation = location;
                // Adding the 1.1 edition again replaces the 1.0 entry: one folder, one file on it,
                // still three files in the store.
                alriZoList.AddResource(fetched);
                product = course.Nodes["大班"].Folders.Single();
                Assert.Equal("1.1", product.ItemEdition);
                Assert.Equal("说明.txt", product.Files.Single().ItemName);
                Assert.Equal(3, alriZoList.LocalStore.Nodes["全部资源"].Files.Count);
            });
            Run(() =>
            {
                Start("teacher", ",8,");
                alriZoList.Load();
                // The 1.1 edition was saved by AddResource itself; nothing called Save in the
                // previous Run.
                Assert.Equal("1.1", alriZoList.SpecialList.Nodes["探索课程"].Nodes["大班"].Folders.Single().ItemEdition);
                // 下载管理删除资源包
                Assert.True(alriZoList.DeleteResource("专题", 301));
                // DeleteResource takes the product type and ID. It removes the folder from the
                // list, the files from the store and the directory from disk.
                Assert.Empty(alriZoList.SpecialList.Nodes["探索课程"].Nodes["大班"].Folders);
                Assert.Empty(alriZoList.LocalStore.Nodes["全部资源"].Files);
                Assert.False(Directory.Exists(Path.Combine(UserFolder, "专题", "认识颜色")));
            });
            Run(() =>
            {
                // A third start shows the deletion was saved.
                Start("teacher", ",8,");
                alriZoList.Load();
                Assert.Empty(alriZoList.SpecialList.Nodes["探索课程"].Nodes["大班"].Folders);
                Assert.Empty(alriZoList.LocalStore.Nodes["全部资源"].Files);
            });
        }

        [Fact]
        public void AProductGoesToTheListItsTypeNames()
        {
            Run(() =>
            {
                Start("teacher", "");
                alriZoList.Load();
                // The five products in order: two special, one theme, one general and one teaching
                // aid.
                List<Resource> resources = Resource.ParseDataset(Products("1.0"));
                Assert.Equal(new[] { "专题", "专题", "主题", "普通", "教具" }, resources.Select(r => r.ProductData.ProductInfo.ProductType).ToArray());
                foreach (Resource r in resources)
                    alriZoList.AddResource(r);

                // Both special products belong to course 8001 and split into the grade nodes given
                // by their SubjectIDs.
                Class_Node course = alriZoList.SpecialList.Nodes.Single();
                Assert.Equal(new[] { "大班", "小班" }, Names(course.Nodes));
                Assert.Equal("小手拍拍", course.Nodes["小班"].Folders.Single().ItemName);
                // The theme product goes under node 节日, SubjectID 31, with no course level in
                // between.
                Class_Folder festival = alriZoList.SubjectList.Nodes.Single().Folders.Single();
                Assert.Equal(new[] { "节日", "过新年", "主题" }, new[] { alriZoList.SubjectList.Nodes["节日"].NodeName, festival.ItemName, festival.ItemType });
                // 普通产品的文件直接挂在节点下
                Class_Node books = alriZoList.GeneralList.Nodes["绘本"];
                // A general product adds its files, not a folder, to the node of its SubjectID,
                // here 绘本.
                Assert.Equal("小熊.jpg", books.Files.Single().ItemName);
                Assert.Empty(books.Folders);
                // 其他类型不进任何列表
                Assert.DoesNotContain(alriZoList.LocalStore.Nodes["全部资源"].Files, f => f.ItemName == "木偶.txt");
            });
        }

        // ---- 6 专题包导入 ----

        [Fact]
        public void ASpecialPackForAnAllowedGradeIsImportedAndOneForAnotherGradeIsNot()
        {
            Run(() =>
            {
                // 另一台机器上的模板列表（CreateDAT 的写法：路径以 ***** 开头）
                Start("maker", "");
                alriZoList.Load();
                // The packs folder lies under the shared test folder, so the next Run, as another
                // user, finds it.
                string packs = Directory.CreateDirectory(Path.Combine(Dir, "packs")).FullName;
                // The template list holds products 301 and 302 with paths starting with *****; see
                // Template.
                Template(Path.Combine(packs, "SpecialList_2.0.dat"));
                File.WriteAllText(Path.Combine(packs, "颜色歌.txt"), "红黄蓝");
                // The lesson file in the pack is encrypted with ImportKey, not with any user's
                // key.
                EncrytionFile.EncryptFile(Path.Combine(packs, "颜色歌.txt"), Path.Combine(packs, "颜色歌.txt.alrizo"), ImportKey);
                // Entry names use backslashes and follow the template layout: product, edition,
                // level, file. The cover entry only needs some content, so the lesson text is
                // reused.
                Zip(Path.Combine(packs, "大班上学期.zip"),
                    "SpecialList_2.0.dat", Path.Combine(packs, "SpecialList_2.0.dat"),
                    @"认识颜色\1.0\cover.png", Path.Combine(packs, "颜色歌.txt"),
                    @"认识颜色\1.0\第一课\颜色歌.txt.alrizo", Path.Combine(packs, "颜色歌.txt.alrizo"));
                // The 小班 pack carries the same template list but only the cover of 小手拍拍.
                Zip(Path.Combine(packs, "小班上学期.zip"),
                    "SpecialList_2.0.dat", Path.Combine(packs, "SpecialList_2.0.dat"),
                    @"小手拍拍\1.0\cover.png", Path.Combine(packs, "颜色歌.txt"));
            });
            Run(() =>
            {
                Start("teacher", ",8,");
                string packs = Path.Combine(Dir, "packs");
                // pgSpecialList 导入 → winWait → ClassFinal.CreateThread，结束时 waitclose
                string message = null;
                ManualResetEvent done = new ManualResetEvent(false);
                // ClassFinal works in the background and reports its end through waitclose with a
                // message.
                ClassFinal final = new ClassFinal();
                final.waitclose = m => { message = m; done.Set(); };
                // Both packs go in one call; only the first one's product is unpacked, as checked
                // below.
                final.CreateThread(new List<string> { Path.Combine(packs, "大班上学期.zip"), Path.Combine(packs, "小班上学期.zip") });
                // Allows up to a minute for both packs.
                Assert.True(done.WaitOne(60000));
                Assert.Equal("导入成功！！！", message);

                string special = Path.Combine(UserFolder, "专题");
                // Entries are unpacked under the user's 专题 folder along their entry paths.
                Assert.True(File.Exists(Path.Combine(special, "认识颜色", "1.0", "cover.png")));
                Assert.False(Directory.Exists(Path.Combine(special, "小手拍拍")));
                // The template list inside the pack is not left in the 专题 folder.
                Assert.False(File.Exists(Path.Combine(special, "SpecialList_2.0.dat")));
                // 包里的文件改用用户的密钥加密
                string lesson = Path.Combine(special, "认识颜色", "1.0", "第一课", "颜色歌.txt.alrizo");
                // After import the lesson opens with the user's key and no longer with ImportKey,
                // so it was re-encrypted.
                Assert.True(EncrytionFile.CheckDecryptFile(lesson, Class_User.UserKey));
                Assert.False(EncrytionFile.CheckDecryptFile(lesson, ImportKey));
            });
            Run(() =>
            {
                // winWait 关闭后重新加载列表
                Start("teacher", ",8,");
                // The imported product shows in the list after a fresh Load.
                alriZoList.Load();
                Class_Node course = alriZoList.SpecialList.Nodes.Single();
                // Only the grade of the imported pack appears; 小班 is absent.
                Assert.Equal(new[] { "大班" }, Names(course.Nodes));
                Class_Folder product = course.Nodes["大班"].Folders.Single();
                Assert.Equal("认识颜色", product.ItemName);
                string special = Path.Combine(UserFolder, "专题");
                // The ***** prefix of the template paths is replaced by the user's 专题 folder, so
                // *****\认识颜色\1.0\cover.png becomes <专题>\认识颜色\1.0\cover.png.
                Assert.Equal(special + @"\认识颜色\1.0\cover.png", product.IconLocation);
                Class_File lesson = product.Folders[0].Files.Single();
                // The lesson path maps the same way and points at the unpacked file.
                Assert.Equal(special + @"\认识颜色\1.0\第一课\颜色歌.txt.alrizo", lesson.FileLocation);
                Assert.True(File.Exists(lesson.FileLocation));
            });
        }

        // ---- 7 专题包导出与授权文件 ----

        [Fact]
        public void ASpecialPackIsExportedWithItsListAndAnAuthorisationFileForOfflineLogin()
        {
            Run(() =>
            {
                Start("teacher", ",8,");
                alriZoList.Load();
                // 已下载的专题：列表中的产品和用户专题目录下的文件
                alriZoList.AddResource(Resource.ParseDataset(Products("1.0"))[0]);
                // edition is the 认识颜色\1.0 folder, the parent of the 第一课 folder created here.
                string edition = Directory.CreateDirectory(Path.Combine(UserFolder, "专题", "认识颜色", "1.0", "第一课")).Parent.FullName;
                // The cover only has to exist to be zipped.
                File.WriteAllText(Path.Combine(edition, "cover.png"), "png");
                // 上次导出失败留下的备份照常打进包里
                File.WriteAllText(Path.Combine(edition, "说明.txt.alrizo.tmp"), "old");
                File.WriteAllText(Path.Combine(Dir, "颜色歌.txt"), "红黄蓝");
                string lesson = Path.Combine(edition, "第一课", "颜色歌.txt.alrizo");
                // The lesson is encrypted with the user's key, as after a download.
                EncrytionFile.EncryptFile(Path.Combine(Dir, "颜色歌.txt"), lesson, Class_User.UserKey);
                // 没有模板列表时 ZipFolder 用 CreateDAT.ExeDATX 向服务（替身）取模板账号的产品生成
                string bin = AppDomain.CurrentDomain.BaseDirectory;
                // FreePort picks the port; the server's data and www folders are the ones next to
                // the test binaries.
                iYourServer.Server server = new iYourServer.Server(StandInServer.FreePort(), Path.Combine(bin, "data"), Path.Combine(bin, "www"));
                server.Start();
                Paths.WebServersRemoteAddress = server.ServiceUrl;

                // winProductExport：课程下的产品，选中的用户写进授权文件，每组一个包
                Class_Node course = alriZoList.SpecialList.Nodes["探索课程"];
                Assert.True(course.CanRefresh);
                // GetProducts(true) gives the product folders under the course.
                BaseCollection<Class_Folder> products = course.GetProducts(true) as BaseCollection<Class_Folder>;
                string output = Directory.CreateDirectory(Path.Combine(Dir, "out")).FullName;
                // The authorisation file goes into the output folder beside the packs, with Aide
                // as its only user.
                UserManager.WriteEmpowerUserList(new List<UserModel> { Aide() }, output);
                foreach (Class_Folder info in products)
                {
                    // The zip is named after the group without brackets: 大班[上学期] gives 大班上学期.zip.
                    string unit = info.GroupField.Replace("[", "").Replace("]", "");
                    // ZipFile gets the product name as a relative FileInfo and the user's 专题
                    // folder as root; entries come out relative to that root.
                    ZipFolder.ZipFile(new List<FileInfo> { new FileInfo(info.ItemName) },
                        Paths.DataFolder + "\\" + Class_User.Nick + "\\专题\\", output + "\\" + unit + ".zip");
                }
                // The template list that ZipFolder wrote to the data folder stays there after the
                // server stops.
                server.Stop();
                // BinaryDeserialize reads it back as a node list for the checks below.
                Class_NodeList template = (Class_NodeList)BaseXML.BinaryDeserialize(Path.Combine(Paths.DataFolder, "SpecialList_2.0.dat"));
                // The template comes from the server's template account, not from this user's
                // list, so it holds 托班, 小班 and 中班 products.
                Assert.Equal(new[] { "探索课程/托班/认识颜色", "探索课程/小班/小手拍拍", "主题课程/中班/春天来了" },
                    template.SelectMany(c => c.Nodes.SelectMany(g => g.Folders.Select(f => c.NodeName + "/" + g.NodeName + "/" + f.ItemName))).ToArray());
                // 级别的图片也改为包内的路径
                Assert.Equal(@"*****\认识颜色\1.1\第一课\level1.png", template["探索课程"].Nodes["托班"].Folders.Single().Folders.Single().IconLocation);

                // The pack holds the template list and the product's files, the .tmp backup
                // included, under forward-slash entry names.
                using (ZipFile zip = new ZipFile(Path.Combine(output, "大班上学期.zip")))
                {
                    Assert.Equal(new[] { "SpecialList_2.0.dat", "认识颜色/1.0/cover.png", "认识颜色/1.0/第一课/颜色歌.txt.alrizo", "认识颜色/1.0/说明.txt.alrizo.tmp" },
                        zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray());
                    // 包里的文件不再是用户密钥加密的那一份
                    string packed = Path.Combine(Dir, "packed.alrizo");
                    // The lesson entry is copied out so it can be checked against the user's key.
                    using (Stream s = zip.GetInputStream(zip.GetEntry("认识颜色/1.0/第一课/颜色歌.txt.alrizo")))
                    using (FileStream f = File.Create(packed))
                        s.CopyTo(f);
                    // The copy in the pack fails with the user's key, so it was re-encrypted for
                    // the pack.
                    Assert.False(EncrytionFile.CheckDecryptFile(packed, Class_User.UserKey));
                }
                // 用户自己的文件原样留下
                Assert.True(EncrytionFile.CheckDecryptFile(lesson, Class_User.UserKey));
                // Only the original stays in the lesson folder; exporting leaves no other files
                // beside it.
                Assert.Equal(new[] { "颜色歌.txt.alrizo" }, Directory.GetFiles(Path.GetDirectoryName(lesson)).Select(Path.GetFileName).ToArray());
            });
            Run(() =>
            {
                // 另一台机器：导出时选中的用户用授权文件离线登录
                Start("default", "");
                // The users file is set to a path under the test folder before logging in.
                Paths.UserInfoFile = Path.Combine(Dir, "alriZoUsers.dat");
                string file = Path.Combine(Dir, "out", "授权文件.alrizo");
                // A wrong password hash checked against the authorisation file returns -1.
                Assert.Equal(-1, UserManager.Login("aide", EncrytionUser.GetMD5("wrong"), file));
                // The right hash returns 0 and logs in with the nick and authority stored in the
                // file.
                Assert.Equal(0, UserManager.Login("aide", Aide().Passwrod, file));
                Assert.Equal(new object[] { "aide", ",8,", true }, new object[] { Class_User.Nick, Class_User.UserAuthority, Class_User.IsLogin });
            });
        }

        // ---- 8 打开文件 ----

        [Fact]
        public void ADownloadedFileDecryptsForItsViewer()
        {
            Run(() =>
            {
                Start("teacher", ",8,");
                alriZoList.Load();
                string original = NewFile("颜色歌.txt");
                // 5000 bytes of the pattern i * 7 cut to a byte, so the round trip is checked on
                // binary content.
                File.WriteAllBytes(original, Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray());
                // 下载完成时的加密（Class_BGDLManage），文件项记下本地路径
                EncrytionFile.EncryptFile(original, original + ".alrizo", Class_User.UserKey);
                Resource r = Resource.ParseDataset(Products("1.0"))[0];
                Pro_Detail detail = r.ProductData.ProductDetail[0];
                detail.DatStoreAdd = original + ".alrizo";
                // A Class_File built from product info and a detail takes its location from
                // DatStoreAdd, here the encrypted file.
                Class_File file = new Class_File(r.ProductData.ProductInfo, detail);
                Assert.Equal("文档", file.FileType);

                // Class_PlayFile.DecryptFile：用户的密钥解到 Paths.filePathTemp，去掉 .alrizo
                Directory.CreateDirectory(Paths.filePathTemp);
                // GetFileNameWithoutExtension drops only .alrizo, so 颜色歌.txt.alrizo opens as
                // 颜色歌.txt in the temp folder.
                string opened = EncrytionFile.DecryptFile(file.FileLocation,
                    Path.Combine(Paths.filePathTemp, Path.GetFileNameWithoutExtension(file.FileLocation)), Class_User.UserKey);
                // DecryptFile returns the path it wrote.
                Assert.Equal(Path.Combine(Paths.filePathTemp, "颜色歌.txt"), opened);
                Assert.Equal(File.ReadAllBytes(original), File.ReadAllBytes(opened));
                // 别的用户的密钥解不开
                Assert.Equal("", EncrytionFile.DecryptFile(file.FileLocation, opened + ".x", "teacher2654321"));
            });
        }

        [Fact]
        public void TheFileTypeFromFileFilterChoosesTheViewer()
        {
            Run(() =>
            {
                Start("teacher", "");
                alriZoList.Load();
                FilterList filter = alriZoList.FilterList;
                // The type comes from the extension, ignoring case and a trailing .alrizo. a.MP4
                // is video, a.mp3.alrizo audio and a.docx.alrizo a document, while .exe falls to
                // 其他.
                Assert.Equal(new[] { "视频", "音频", "文档", "文档", "图片", "课件", "课件", "其他" },
                    new[] { "a.MP4", "a.mp3.alrizo", "a.pdf", "a.docx.alrizo", "map.iu", "a.pptx", "a.swf", "a.exe" }
                        .Select(filter.GetProductType).ToArray());
                // AllFilter includes .iu, which GetProductType files as a picture.
                Assert.Contains(".iu", filter.AllFilter);
                // 导入窗口的搜索按所选过滤器的扩展名列表搜索
                Assert.Equal("*.mp4|*.avi|*.wmv|*.flv|*.mpg|*.mpeg|*.rmvb|*.mov", filter.FileFilter.Single(f => f.Name == "视频文件").ToString());
            });
        }

        // ---- 列表依赖的规则 ----

        [Fact]
        public void ItemStatesAreStoredAsTextAndInterruptedUpdatesAreRestoredOnLoad()
        {
            Run(() =>
            {
                Start("teacher", "");
                alriZoList.Load();
                // Three products: the two special ones and the theme 过新年.
                foreach (Resource r in Resource.ParseDataset(Products("1.0")).Take(3))
                    alriZoList.AddResource(r);
                Class_NodeList grades = alriZoList.SpecialList.Nodes["探索课程"].Nodes;
                // The list stores states as text; these values test how each one reads back.
                grades["大班"].Folders[0].ItemState = ItemStateEnum.ItemState.Downloadding;
                grades["小班"].Folders[0].ItemState = ItemStateEnum.ItemState.UpDating;
                Class_Folder festival = alriZoList.SubjectList.Nodes["节日"].Folders[0];
                // CanInitable decides where an interrupted update goes on load.
                festival.CanInitable = true;
                festival.ItemState = ItemStateEnum.ItemState.UpDating;
                alriZoList.SpecialList.Save();
                alriZoList.SubjectList.Save();
            });
            Run(() =>
            {
                Start("teacher", "");
                alriZoList.Load();
                Class_NodeList grades = alriZoList.SpecialList.Nodes["探索课程"].Nodes;
                // A saved downloading state reads back as a value equal to both DOWNLOADING and
                // Download.
                Assert.Equal(ItemStateEnum.ItemState.DOWNLOADING, grades["大班"].Folders[0].ItemState);
                Assert.Equal(ItemStateEnum.ItemState.Download, grades["大班"].Folders[0].ItemState);
                // 更新到一半退出的产品：未下载的回到初始化，已下载的回到正常
                Assert.Equal(ItemStateEnum.ItemState.Normal, grades["小班"].Folders[0].ItemState);
                // With CanInitable set, the interrupted update comes back as Init, equal to
                // Initialized; without it, as Normal, like 小班 above.
                Assert.Equal(ItemStateEnum.ItemState.Init, alriZoList.SubjectList.Nodes["节日"].Folders[0].ItemState);
                Assert.Equal(ItemStateEnum.ItemState.Initialized, alriZoList.SubjectList.Nodes["节日"].Folders[0].ItemState);
            });
        }

        // ---- 运行方式与数据 ----

        /// <summary>专题包导入时解开包内文件所用的密钥（Class_UpVer.DeCompressiZip 中的值）</summary>
        private const string ImportKey = "DECRYPT_KEY_PLACEHOLDER";

        private static string Dir
        {
            // Read from the current domain's data under the key dir, so it resolves inside each
            // Run's domain.
            get { return (string)AppDomain.CurrentDomain.GetData("dir"); }
        }

        private static string UserFolder
        {
            // Each user's lists and product folders sit in a folder named after the nick.
            get { return Path.Combine(Paths.DataFolder, Class_User.Nick); }
        }

        /// <summary>
        /// 程序启动：设置（数据目录在测试目录下），照 WinReLoad.InitializePath 填写 Paths，服务地址指向无人监听的本机端口；
        /// 用户已登录（nick 为 default 时是默认用户）。FileFilter.xml 在程序目录，即当前目录。
        /// </summary>
        private static void Start(string nick, string authority)
        {
            // The XDG variables point at the test folder only while Settings.Current is used, and
            // get their old values back even if that throws.
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string local = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dir);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Dir);
            try
            {
                Settings.Current.DataFolder = Path.Combine(Dir, "alrizo");
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", local);
            }
            // Paths takes the data folder from the settings just set.
            Paths.DataFolder = Settings.Current.DataFolder;
            Paths.filePathTemp = Path.Combine(Dir, "temp");
            Paths.UserInfoFile = Path.Combine(Paths.DataFolder, "alriZoUsers.dat");
            Paths.WebServersRemoteAddress = "http://127.0.0.1:" + StandInServer.FreePort() + "/alriZo_Service.asmx";
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Class_User.Nick = nick;
            // The default user gets no ID, password, key, authority or login flag.
            if (nick == "default") return;
            Class_User.UID = 1001;
            Class_User.Passwrod = EncrytionUser.GetMD5("pass-" + nick);
            // The key is the nick followed by the first six characters of the password hash.
            Class_User.UserKey = nick + Class_User.Passwrod.Substring(0, 6);
            Class_User.UserAuthority = authority;
            Class_User.IsLogin = true;
        }

        private static UserModel Aide()
        {
            // Passwrod holds the hash of aide-pass, and the later login passes that same hash.
            return new UserModel { UID = 1005, Nick = "aide", Passwrod = EncrytionUser.GetMD5("aide-pass"), IsLogin = false, UserKey = "aide123456", UserAuthority = ",8,", kindergarten = "阳光幼儿园" };
        }

        private static string NewFile(string name)
        {
            // Creates the files folder on demand; each file holds its own name as text.
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Dir, "files")).FullName, name);
            File.WriteAllText(path, name);
            return path;
        }

        private static string[] Names(Class_NodeList nodes)
        {
            // Names in list order, for comparisons that check order.
            return nodes.Select(n => n.NodeName).ToArray();
        }

        /// <summary>专题模板列表：产品路径改为 *****\产品\版本\… 后存为 SpecialList_2.0.dat（CreateDAT.Exedat 的做法）</summary>
        private static void Template(string path)
        {
            SpecialList template = new SpecialList();
            // Only the first two products, 认识颜色 and 小手拍拍, both 专题.
            foreach (Resource r in Resource.ParseDataset(Products("1.0")).Take(2))
            {
                Pro_Info info = r.ProductData.ProductInfo;
                // The icon path becomes *****\<product>\1.0\cover.png, matching the cover entries
                // of the zips.
                info.IconLocation = @"*****\" + info.ProductName + @"\1.0\cover.png";
                foreach (Pro_Detail d in r.ProductData.ProductDetail)
                {
                    // When GetLevel returns null the file stays at the edition root; otherwise
                    // only its own level's name is added. For example, 颜色卡.txt at level 游戏 becomes
                    // *****\认识颜色\1.0\游戏\颜色卡.txt.alrizo, and 说明.txt becomes
                    // *****\认识颜色\1.0\说明.txt.alrizo.
                    Pro_Level level = Pro_Level.GetLevel(r.ProductData.ProductLevel, d.ProLevelID);
                    d.DatStoreAdd = @"*****\" + info.ProductName + @"\1.0\" + (level == null ? "" : level.LevelName + @"\") + d.DatDescription + ".alrizo";
                }
                template.AddResource(r);
            }
            // Save writes the list to the given path and reports success.
            Assert.True(template.Save(path));
        }

        private static void Zip(string zipFile, params string[] entryAndFile)
        {
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFile)))
            {
                // Arguments come in pairs: the entry name, then the file whose bytes fill it.
                for (int i = 0; i < entryAndFile.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(entryAndFile[i]));
                    byte[] data = File.ReadAllBytes(entryAndFile[i + 1]);
                    zip.Write(data, 0, data.Length);
                }
            }
        }

        /// <summary>服务返回的产品数据（五张表：节点、公共资源、产品、级别、文件；列名即模型的属性名）</summary>
        private static DataSet Products(string colorEdition)
        {
            DataSet ds = new DataSet("NewDataSet");
            // The node table: 课程, 主题 and 资源 at the top, with the course, grades, theme node and
            // resource nodes below, linked by ParentID.
            Table(ds, "DDID,ParentID,MetaName",
                1L, 0L, "课程", 8001L, 1L, "探索课程", 8004L, 8001L, "大班", 8003L, 8001L, "小班",
                3L, 0L, "主题", 31L, 3L, "节日", 2L, 0L, "资源", 21L, 2L, "绘本", 22L, 2L, "教具");
            Table(ds, "CourseID,CourseName,ProID", 8001L, "探索课程", 390L);
            // Only 301's edition follows colorEdition, so Products("1.1") yields the update of
            // 认识颜色.
            Table(ds, "ProID,ProName,ProDescription,ProPrice,SubjectID,ProType,ProClass,ProSeasonal,PEdtID,IconLocation,Edition,IsCommonResource",
                301L, "认识颜色", "颜色认知", 0m, 8004L, "专题", "大班", "上学期", 3011, "pack/301/cover.png", colorEdition, false,
                302L, "小手拍拍", "律动", 0m, 8003L, "专题", "小班", "上学期", 3021, "pack/302/cover.png", "1.0", false,
                401L, "过新年", "节日主题", 0m, 31L, "主题", "中班", "下学期", 4011, "pack/401/cover.png", "1.0", false,
                201L, "小熊绘本", "绘本", 0m, 21L, "普通", "绘本", "全年", 2011, "pack/201/cover.png", "1.0", false,
                501L, "木偶", "教具", 0m, 22L, "教具", "教具", "全年", 5011, "pack/501/cover.png", "1.0", false);
            // Levels hang on an edition by LProEdtID; LSID 0 marks a top level, and 30111 puts 游戏
            // under 第一课.
            Table(ds, "LevelID,LProEdtID,LSID,LevelName,LPicSaveLocation,Ldescription",
                30111L, 3011L, 0L, "第一课", "pack/301/l1.png", "红黄蓝",
                30112L, 3011L, 30111L, "游戏", "pack/301/l2.png", "颜色卡片",
                40111L, 4011L, 0L, "活动", "pack/401/l1.png", "贴春联");
            // Details link to an edition, a product and a level; ProLevelID 0 means no level.
            Table(ds, "PEdtID,DetID,ProID,DatStoreAdd,DatDescription,DatFileSize,ProLevelID,DatumType",
                3011L, 30101L, 301L, "pack/301/colors.txt", "颜色歌.txt", 20L, 30111, "文档",
                3011L, 30102L, 301L, "pack/301/cards.txt", "颜色卡.txt", 20L, 30112, "文档",
                3011L, 30103L, 301L, "pack/301/readme.txt", "说明.txt", 20L, 0, "文档",
                3021L, 30201L, 302L, "pack/302/clap.mp3", "拍手歌.mp3", 20L, 0, "音频",
                4011L, 40101L, 401L, "pack/401/song.mp3", "新年歌.mp3", 20L, 40111, "音频",
                2011L, 20101L, 201L, "pack/201/bear.jpg", "小熊.jpg", 20L, 0, "图片",
                5011L, 50101L, 501L, "pack/501/puppet.txt", "木偶.txt", 20L, 0, "文档");
            return ds;
        }

        private static void Table(DataSet ds, string columns, params object[] values)
        {
            // Values come row after row, and the column count sets the row length.
            string[] names = columns.Split(',');
            // Tables are named Table0, Table1 and so on, in the order added.
            DataTable table = ds.Tables.Add("Table" + ds.Tables.Count);
            for (int c = 0; c < names.Length; c++)
                table.Columns.Add(names[c], values[c].GetType());
            for (int i = 0; i < values.Length; i += names.Length)
                table.Rows.Add(values.Skip(i).Take(names.Length).ToArray());
        }

        private void Run(CrossAppDomainDelegate body)
        {
            // Each body runs in a new domain given this test's folder.
            ProgramDomain.Run(_dir, body);
        }
    }
}
