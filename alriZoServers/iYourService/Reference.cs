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

    /// <summary>
    /// alriZo 数据服务代理（SOAP 1.1，document/literal）
    /// </summary>
    [System.Web.Services.WebServiceBinding(Name = "alriZo_ServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class alriZo_Service : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务地址的初始值，由 Class_ServiceFunction.SetWebUrl 替换
        /// </summary>
        public alriZo_Service()
        {
            this.Url = "http://localhost/alriZo_Service.asmx";
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/User_Login", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int User_Login(string userID, string passWord, [System.Xml.Serialization.XmlElement(DataType = "base64Binary")] out byte[] dataSet)
        {
            object[] results = this.Invoke("User_Login", new object[] { userID, passWord });
            dataSet = (byte[])results[1];
            return (int)results[0];
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/User_ModifyPassword", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int User_ModifyPassword(string userID, string passWord, string newPassword)
        {
            object[] results = this.Invoke("User_ModifyPassword", new object[] { userID, passWord, newPassword });
            return (int)results[0];
        }

        /// <summary>
        /// 根据产品编号获取产品
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Product_GetByProID", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Product_GetByProID(string userID, string passWord, long[] proIDs, [System.Xml.Serialization.XmlElement(DataType = "base64Binary")] out byte[] dataSet)
        {
            object[] results = this.Invoke("Product_GetByProID", new object[] { userID, passWord, proIDs });
            dataSet = (byte[])results[1];
            return (int)results[0];
        }

        /// <summary>
        /// 根据类型、班级、季节获取产品
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Product_GetByTypeClassSeason", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Product_GetByTypeClassSeason(string userID, string passWord, long varLType, long varLClass, long varLSeason, [System.Xml.Serialization.XmlElement(DataType = "base64Binary")] out byte[] dataSet)
        {
            object[] results = this.Invoke("Product_GetByTypeClassSeason", new object[] { userID, passWord, varLType, varLClass, varLSeason });
            dataSet = (byte[])results[1];
            return (int)results[0];
        }

        /// <summary>
        /// 根据课程获取产品
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Course_GetByUserID", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Course_GetByUserID(string userID, string passWord, long courseID, [System.Xml.Serialization.XmlElement(DataType = "base64Binary")] out byte[] dataSet)
        {
            object[] results = this.Invoke("Course_GetByUserID", new object[] { userID, passWord, courseID });
            dataSet = (byte[])results[1];
            return (int)results[0];
        }

        /// <summary>
        /// 获取版本不同的产品编号
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Product_GetNewEdition", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Product_GetNewEdition(string userID, string passWord, ref long[] proIDs, string[] varObProEdition)
        {
            object[] results = this.Invoke("Product_GetNewEdition", new object[] { userID, passWord, proIDs, varObProEdition });
            proIDs = (long[])results[1];
            return (int)results[0];
        }

        /// <summary>
        /// 上报下载完成
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/ProductDownload_Upload", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ProductDownload_Upload(string userID, string passWord, string[] varSProInfos)
        {
            object[] results = this.Invoke("ProductDownload_Upload", new object[] { userID, passWord, varSProInfos });
            return (int)results[0];
        }

        /// <summary>
        /// 上传错误日志
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Exception_Upload", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Exception_Upload(string userID, string passWord, string exception)
        {
            object[] results = this.Invoke("Exception_Upload", new object[] { userID, passWord, exception });
            return (int)results[0];
        }

        /// <summary>
        /// 批量上传错误日志
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/ExceptionList_Upload", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ExceptionList_Upload(string userID, string passWord, string[] exceptions)
        {
            object[] results = this.Invoke("ExceptionList_Upload", new object[] { userID, passWord, exceptions });
            return (int)results[0];
        }

        /// <summary>
        /// 上传用户行为
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Behavior_Upload", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Behavior_Upload(string userID, string passWord, string behavior)
        {
            object[] results = this.Invoke("Behavior_Upload", new object[] { userID, passWord, behavior });
            return (int)results[0];
        }

        /// <summary>
        /// 批量上传用户行为
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/BehaviorList_Upload", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int BehaviorList_Upload(string userID, string passWord, string[] behaviors)
        {
            object[] results = this.Invoke("BehaviorList_Upload", new object[] { userID, passWord, behaviors });
            return (int)results[0];
        }
    }

    /// <summary>
    /// BehaviorList_Upload 完成事件参数
    /// </summary>
    public class BehaviorList_UploadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal BehaviorList_UploadCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// Behavior_Upload 完成事件参数
    /// </summary>
    public class Behavior_UploadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal Behavior_UploadCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// Course_GetByUserID 完成事件参数
    /// </summary>
    public class Course_GetByUserIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal Course_GetByUserIDCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// ExceptionList_Upload 完成事件参数
    /// </summary>
    public class ExceptionList_UploadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal ExceptionList_UploadCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// Exception_Upload 完成事件参数
    /// </summary>
    public class Exception_UploadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal Exception_UploadCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// ProductDownload_Upload 完成事件参数
    /// </summary>
    public class ProductDownload_UploadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal ProductDownload_UploadCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// Product_GetByProID 完成事件参数
    /// </summary>
    public class Product_GetByProIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal Product_GetByProIDCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// Product_GetByTypeClassSeason 完成事件参数
    /// </summary>
    public class Product_GetByTypeClassSeasonCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal Product_GetByTypeClassSeasonCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// Product_GetNewEdition 完成事件参数
    /// </summary>
    public class Product_GetNewEditionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal Product_GetNewEditionCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// User_GetRight 完成事件参数
    /// </summary>
    public class User_GetRightCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal User_GetRightCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// User_Login 完成事件参数
    /// </summary>
    public class User_LoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal User_LoginCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }

    /// <summary>
    /// User_ModifyPassword 完成事件参数
    /// </summary>
    public class User_ModifyPasswordCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal User_ModifyPasswordCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) { }
    }
}
