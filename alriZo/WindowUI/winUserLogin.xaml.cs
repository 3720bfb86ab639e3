/*
 * Login dialog that checks a user name and a password were entered, passes the password through
 * EncrytionUser.GetMD5 and logs in through UserManager. When BaseNet reports a connection, it logs
 * in online and maps the returned WebState to a message. Otherwise it offers an offline check
 * against an authorization file the user picks. The hints veUserName and vePassword appear
 * whenever their field is blank. DialogResult becomes true only after a successful login and false
 * only when the offline check is declined.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using alriZo.WindowUI;
using alriZo.Common;
using alriZo.Common.Enums;
using alriZo.Base;
using alriZo.Common.Security;
using alriZo.Common.UserInfo;
using static alriZo.Servers.Class_ServiceEnum;

namespace alriZo.WindowUI
{
    /// <summary>
    /// 登录窗体
    /// </summary>
    public partial class winUserLogin : BaseWinSmall
    {
        public winUserLogin()
        {
            InitializeComponent();
            // Focus starts in the user name box, and Enter there moves it to the password box.
            this.tbUserName.Focus();
        }


        #region 控制台事件

        private void pbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Because of Trim, a password made only of spaces still counts as empty and keeps the
            // hint visible.
            if (this.pbPassword.Password.Trim() != "")
                this.vePassword.Visibility = System.Windows.Visibility.Hidden;
            else
                this.vePassword.Visibility = System.Windows.Visibility.Visible;
        }

        private void tbUserName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.tbUserName.Text.Trim() == "")
                this.veUserName.Visibility = System.Windows.Visibility.Visible;
            else
                this.veUserName.Visibility = System.Windows.Visibility.Hidden;
        }

        private void tbUserName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.tbUserName.Text.Trim() != "")
                {
                    this.pbPassword.Focus();
                }
                else
                {
                    this.veUserName.Visibility = System.Windows.Visibility.Visible;
                    // Marking Enter handled stops the key from routing any further while the name
                    // is blank.
                    e.Handled = true;
                }
            }
        }

        private void pbPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.pbPassword.Password.Trim() != "")
                {
                    // Enter with a non-blank password validates both fields first, so a blank name
                    // sends focus back to the name box instead of logging in.
                    if (CheckInput())
                    {
                        this.UserLogin();
                    }
                }
                else
                {
                    this.vePassword.Visibility = System.Windows.Visibility.Visible;
                    e.Handled = true;
                }
            }
        }
        #endregion


        #region 方法

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            this.UserLogin();
        }

        /// <summary>
        /// 控制台聚焦
        /// </summary>
        private bool CheckInput()
        {
            // Checks the name before the password and stops at the first blank one, showing its
            // hint and focusing it. Returns true only when both fields are non-blank after
            // trimming.
            bool result = true;

            if (this.tbUserName.Text.Trim() == "")
            {
                this.veUserName.Visibility = System.Windows.Visibility.Visible;
                this.tbUserName.Focus();
                result = false;

                return result;
            }

            if (this.pbPassword.Password.Trim() == "")
            {
                this.vePassword.Visibility = System.Windows.Visibility.Visible;
                this.pbPassword.Focus();
                result = false;

                return result;
            }

            return result;
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        private void UserLogin()
        {
            // The check is repeated here because the login button calls this method directly,
            // without the key handlers' checks.
            if (!CheckInput())
                return;

            string SNick = this.tbUserName.Text.Trim();
            // The name is trimmed but the password is hashed exactly as typed, so leading or
            // trailing spaces change the hash.
            string SPassword = EncrytionUser.GetMD5(this.pbPassword.Password);

            //! 判断网络连接
            if (BaseNet.IsConnect())
            {//有网
                UserOnlineLogin(SNick, SPassword);
            }
            else
            {//离线
                // Declining the offline prompt sets DialogResult to false, which ends the dialog.
                // Cancelling the file picker instead leaves the dialog open.
                if (Class_Message.ShowDialog("是否离线验证用户信息？", "用户登录", CustomMsgEnum.MsgBtn.OKCancel)== CustomMsgEnum.MsgResult.OK)
                {
                    // A WinForms file dialog picks the authorization file. DefaultExt and FileName
                    // suggest a .alrizo file, and only one file can be chosen.
                    System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                    dlg.DefaultExt = ".alrizo";
                    dlg.FileName = "授权文件.alrizo";
                    dlg.Multiselect = false;

                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        UserUnderlineLogin(SNick, SPassword, dlg.FileName);
                }
                else
                    this.DialogResult = false;
            }//if
        }

        /// <summary>
        /// 在线登录
        /// </summary>
        /// <param name="varSNick"></param>
        /// <param name="varSPassword"></param>
        private void UserOnlineLogin(string varSNick, string varSPassword)
        {
            try
            {
                // The integer from UserManager.Login is cast to WebState; a value with no matching
                // case falls to default and nothing happens.
                WebState iResult = (WebState)UserManager.Login(varSNick, varSPassword);

                switch (iResult)
                {
                    case WebState.Unknown:
                        Class_Exception.SaveException("UM001", 0, DateTime.Now, "[btnLogin_Click]发生未知错误");
                        Class_Message.ShowDialog(string.Format("登录失败！\n发生未知错误，请稍候重试！"), this.Title, CustomMsgEnum.MsgBtn.None);

                        break;
                    // An invalid account and a wrong password share one message, and the name text
                    // is then selected and focused for retyping.
                    case WebState.AccInvalid:
                    case WebState.AccPassWordIncorrect:
                        Class_Message.ShowDialog(string.Format("登录失败！\n请确认您输入的用户名、密码正确！"), this.Title, CustomMsgEnum.MsgBtn.None);
                        this.tbUserName.SelectAll();
                        this.tbUserName.Focus();

                        break;
                    // NoData, DataExists and ReturnModel do nothing, leaving the dialog open with
                    // no message.
                    case WebState.NoData:
                        break;
                    case WebState.DataExists:
                        break;
                    case WebState.ReturnModel:
                        break;
                    case WebState.OperateSQLServerFailer:
                        Class_Exception.SaveException("UM001", 0, DateTime.Now, "[btnLogin_Click]操作数据库执行失败");
                        Class_Message.ShowDialog(string.Format("登录失败！\n操作数据库执行失败！"), this.Title, CustomMsgEnum.MsgBtn.None);
                        break;
                    case WebState.ServiceFailer:
                        Class_Exception.SaveException("UM001", 0, DateTime.Now, "[btnLogin_Click]服务执行失败");
                        Class_Message.ShowDialog(string.Format("登录失败！\n服务执行失败！"), this.Title, CustomMsgEnum.MsgBtn.None);
                        break;
                    case WebState.Success:
                        Class_Message.ShowDialog(string.Format("{0} 登录成功！", varSNick), this.Title, CustomMsgEnum.MsgBtn.None);
                        // Only this case records the UM001 behavior and sets DialogResult to true,
                        // which ends the dialog.
                        Class_Behavior.SaveBehavior(DateTime.Now, "UM001", 0);
                        this.DialogResult = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the login call is shown as a message, and the dialog stays
                // open.
                Class_Message.ShowDialog(ex.Message, "用户登录", CustomMsgEnum.MsgBtn.None);
            }//try
        }

        /// <summary>
        /// 离线登录
        /// </summary>
        /// <param name="varSNick"></param>
        /// <param name="varSPassword"></param>
        private void UserUnderlineLogin(string varSNick, string varSPassword, string varSFilePath)
        {
            try
            {
                // The offline overload also takes the file path. A result of 0 means success, and
                // any other value is a failure.
                int iResult = UserManager.Login(varSNick, varSPassword, varSFilePath);

                if (iResult == 0)
                {
                    Class_Message.ShowDialog(string.Format("{0} 登录成功！", varSNick), this.Title, CustomMsgEnum.MsgBtn.None);
                    this.DialogResult = true;
                }
                else
                {
                    Class_Message.ShowDialog(string.Format("用户登录失败！"), this.Title, CustomMsgEnum.MsgBtn.None);
                    return;
                }
            }
            catch (Exception ex)
            {
                Class_Message.ShowDialog(ex.Message, "用户登录", CustomMsgEnum.MsgBtn.None);
            }//try
        }
        #endregion
    }
}
