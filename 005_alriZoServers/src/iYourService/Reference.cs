namespace alriZo.Servers.iYourService
{
    /// <summary>
    /// 批量上传用户行为完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void BehaviorList_UploadCompletedEventHandler(object sender, BehaviorList_UploadCompletedEventArgs e);

    /// <summary>
    /// 上传用户行为完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void Behavior_UploadCompletedEventHandler(object sender, Behavior_UploadCompletedEventArgs e);

    /// <summary>
    /// 根据课程获取产品完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void Course_GetByUserIDCompletedEventHandler(object sender, Course_GetByUserIDCompletedEventArgs e);

    /// <summary>
    /// 批量上传错误日志完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void ExceptionList_UploadCompletedEventHandler(object sender, ExceptionList_UploadCompletedEventArgs e);

    /// <summary>
    /// 上传错误日志完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void Exception_UploadCompletedEventHandler(object sender, Exception_UploadCompletedEventArgs e);

    /// <summary>
    /// 上传下载信息完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void ProductDownload_UploadCompletedEventHandler(object sender, ProductDownload_UploadCompletedEventArgs e);

    /// <summary>
    /// 获取指定ID产品完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void Product_GetByProIDCompletedEventHandler(object sender, Product_GetByProIDCompletedEventArgs e);

    /// <summary>
    /// 获取指定类型班级产品完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void Product_GetByTypeClassSeasonCompletedEventHandler(object sender, Product_GetByTypeClassSeasonCompletedEventArgs e);

    /// <summary>
    /// 获取产品新版本完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void Product_GetNewEditionCompletedEventHandler(object sender, Product_GetNewEditionCompletedEventArgs e);

    /// <summary>
    /// 获取用户权限完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void User_GetRightCompletedEventHandler(object sender, User_GetRightCompletedEventArgs e);

    /// <summary>
    /// 用户登录完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void User_LoginCompletedEventHandler(object sender, User_LoginCompletedEventArgs e);

    /// <summary>
    /// 修改用户密码完成事件
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void User_ModifyPasswordCompletedEventHandler(object sender, User_ModifyPasswordCompletedEventArgs e);
}
