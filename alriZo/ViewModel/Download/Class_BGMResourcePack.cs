namespace alriZo.ViewModel.Download
{
    /// <summary>
    /// 下载线程使用的资源包（内存中，不保存）；与保存用的 Class_BGSResourcePack 成员相同，
    /// 两者共用同一个子项列表，下载状态的改变同样传给未完成的子项
    /// </summary>
    public class Class_BGMResourcePack : Class_BGSResourcePack
    {
    }
}
