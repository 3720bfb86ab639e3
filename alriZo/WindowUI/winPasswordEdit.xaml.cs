/*
 * Lets the signed-in user change their password in a dialog with old, new and repeat fields.
 * PasswordChanged handlers show or hide each field's warning while typing. KeyDown handlers move
 * focus down the fields on Enter, and Enter in the last field or the button runs ChangePassword.
 * ChangePassword runs CheckInput, then compares the encoded old password with Class_User.Passwrod,
 * and only on a match sends both encoded values to UserManager.ModUserPassword. The returned state
 * decides the message, the log entry and whether the dialog closes with DialogResult true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using alriZo.Common;
using alriZo.Model;
using alriZo.Servers;
using alriZo.Common.Security;
using alriZo.Common.Enums;
using alriZo.Common.UserInfo;
using alriZo.ViewModel;

namespace alriZo.WindowUI
{
    /// <summary>
    /// winPasswordEdit.xaml 的交互逻辑
    /// 实现修改个人密码
    /// </summary>
    public partial class winPasswordEdit : BaseWinSmall
    {
        /// <summary>
        /// Account name passed on to UserManager.ModUserPassword; it is set only through the public
        /// constructor.
        /// </summary>
        private string _userName = string.Empty;
        /// <summary>
        /// 构造函数
        /// </summary>
        private winPasswordEdit()
        {
            InitializeComponent();
            pbOldPassword.Focus();
        }

        /// <summary>
        /// Chains to the private constructor, so the controls exist and the old-password box has
        /// focus before the name is stored.
        /// </summary>
        public winPasswordEdit(string userName)
            : this()
        {
            _userName = userName;
        }

        private void pbRePassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The two new entries are compared without trimming, unlike the emptiness checks, so
            // "abc " and "abc" count as different.
            if (pbNewPassword.Password == pbRePassword.Password)
                veRePassword.Visibility = Visibility.Hidden;
            else
                veRePassword.Visibility = Visibility.Visible;
        }

        private void pbNewPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input counts as empty, so the warning stays visible.
            if (pbNewPassword.Password.Trim() != string.Empty)
                veNewPassword.Visibility = Visibility.Hidden;
            else
                veNewPassword.Visibility = Visibility.Visible;
        }

        private void pbOldPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (pbOldPassword.Password.Trim() != string.Empty)
                veOldPassword.Visibility = Visibility.Hidden;
            else
                veOldPassword.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// 执行密码修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPasswordEdit_Click(object sender, RoutedEventArgs e)
        {
            ChangePassword(_userName);
        }

        #region 键盘事件

        /// <summary>
        /// 旧密码键盘输入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pbOldPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // A non-blank old password moves focus to the new one. Otherwise the warning shows
                // and the key is marked handled so it goes no further.
                if ((pbOldPassword.Password.Trim() != string.Empty))
                    pbNewPassword.Focus();
                else
                {
                    veOldPassword.Visibility = Visibility.Visible;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 新密码键盘输入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pbNewPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if ((pbNewPassword.Password.Trim() != string.Empty))
                    pbRePassword.Focus();
                else
                {
                    veNewPassword.Visibility = Visibility.Visible;
                    e.Handled = true;
                }
            }
        }


        /// <summary>
        /// 确认密码事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pbRePassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if ((pbRePassword.Password.Trim() != string.Empty))
                {
                    // Enter here changes the password only when both new entries match exactly. On
                    // a mismatch the repeat box is cleared and its warning shown.
                    if (pbNewPassword.Password == pbRePassword.Password)
                    {
                        ChangePassword(_userName);
                    }
                    else
                    {
                        pbRePassword.Password = "";
                        veRePassword.Visibility = Visibility.Visible;
                        e.Handled = true;
                    }
                }
                else
                {
                    veRePassword.Visibility = Visibility.Visible;
                    e.Handled = true;
                }
            }
        }

        #endregion


       

        #region 密码修改

        /// <summary>
        /// 检查用户的输入
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            // Checks run in field order and stop at the first failure, putting focus on that
            // field.
            bool result = true;

            if (pbOldPassword.Password.Trim() == "")
            {
                veOldPassword.Visibility = Visibility.Visible;
                pbOldPassword.Focus();
                return false;
            }
            else if (pbNewPassword.Password.Trim() == "")
            {
                veNewPassword.Visibility = Visibility.Visible;
                pbNewPassword.Focus();
                return false;
            }
            else if (pbRePassword.Password.Trim() == "")
            {
                veRePassword.Visibility = Visibility.Visible;
                pbRePassword.Focus();
                return false;
            }
            else if (pbNewPassword.Password != pbRePassword.Password)
            {
                // When the two new entries differ, both are cleared and focus returns to the
                // new-password box; no warning is set for this case.
                pbNewPassword.Clear();
                pbRePassword.Clear();
                pbNewPassword.Focus();
                return false;
            }
            else if ((pbNewPassword.Password == pbOldPassword.Password))
            {
                // A new password equal to the old one is rejected the same way, so the user has to
                // type a different one.
                pbNewPassword.Clear();
                pbRePassword.Clear();
                pbNewPassword.Focus();
                return false;
            }
            // Reached only when all five checks pass.
            return result;
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        private void ChangePassword(string username)
        {
            // Nothing is encoded or sent unless every field passes CheckInput.
            if (!CheckInput())
                return;

            //加密源密码
            string oldPassword = EncrytionUser.GetMD5(pbOldPassword.Password);

            //检查输入的旧密码是否与本地密文匹配
            if (!CheckInputValidate(username, oldPassword))
            {
                // A wrong old password clears that box and stops before any service call.
                pbOldPassword.Password = "";
                pbOldPassword.Focus();
                return;
            }
            else//密码匹配，准备更改密码
            {
                //加密新密码
                string newPassword = EncrytionUser.GetMD5(pbNewPassword.Password);
                // The old and new passwords are both sent in their encoded form, never as typed.
                ChangePass(username, oldPassword, newPassword);
            }
        }

        /// <summary>
        /// 检查密码是否与本地保存的密文匹配
        /// </summary>
        /// <param name="username"></param>
        /// <param name="oldPassword"></param>
        /// <returns></returns>
        private bool CheckInputValidate(string username, string oldPassword)
        {
            // The comparison ignores case under the current culture, so two encoded strings that
            // differ only in letter case count as equal.
            return oldPassword.Equals(Class_User.Passwrod, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// 密码修改
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="oldPassword"></param>
        /// <param name="newPassword"></param>
        private void ChangePass(string userName, string oldPassword, string newPassword)
        {
            try
            {
                //修改密码
                Class_ServiceEnum.WebState state = (Class_ServiceEnum.WebState)UserManager.ModUserPassword(userName,oldPassword,newPassword);

                // The service result is cast to WebState. Each failure case below that logs uses
                // code "UM003" with a tag naming the failure.
                switch (state)
                {
                    case Class_ServiceEnum.WebState.UnKown:
                        // An unknown state logs the error and shows a message but leaves the
                        // dialog open for a retry.
                        Class_Exception.SaveException("UM003", 0, DateTime.Now, "[btnModify_Click]发生未知错误");
                        Class_Message.ShowDialog(string.Format("对不起！密码修改失败！发生未知错误，请稍候重试！"), Title, CustomMsgEnum.MsgBtn.Btn1);
                        break;

                    case Class_ServiceEnum.WebState.EmptyNick:
                    case Class_ServiceEnum.WebState.ParamInvalid:
                        // EmptyNick and ParamInvalid are both reported as a wrong old password,
                        // and the old-password box is selected for retyping.
                        Class_Exception.SaveException("UM003", 0, DateTime.Now, "[btnModify_Click]输入密码错误");
                        Class_Message.ShowDialog(string.Format("对不起！密码修改失败！请确认您输入的旧密码正确！"), Title, CustomMsgEnum.MsgBtn.Btn1);
                        pbOldPassword.SelectAll();
                        pbOldPassword.Focus();
                        break;

                    case Class_ServiceEnum.WebState.UnCollection:
                    case Class_ServiceEnum.WebState.MaxLink:
                    case Class_ServiceEnum.WebState.ParamEmpty:
                        // These three states end with no message, no log entry and no closing of
                        // the dialog.
                        break;
                    case Class_ServiceEnum.WebState.DbFailed:
                        Class_Exception.SaveException("UM003", 0, DateTime.Now, "[btnModify_Click]数据库执行失败");
                        Class_Message.ShowDialog(string.Format("对不起！密码修改失败！操作数据库执行失败！"), Title, CustomMsgEnum.MsgBtn.Btn1);
                        break;

                    case Class_ServiceEnum.WebState.ServiceFailed:
                        Class_Exception.SaveException("UM003", 0, DateTime.Now, "[btnModify_Click]服务执行失败");
                        Class_Message.ShowDialog(string.Format("对不起！密码修改失败！服务执行失败！"), Title, CustomMsgEnum.MsgBtn.Btn1);
                        break;

                    case Class_ServiceEnum.WebState.Success:
                        // Only Success shows the success message, records a behavior entry and
                        // closes the dialog with DialogResult true.
                        Class_Message.ShowDialog(string.Format("恭喜您！密码修改成功！"), Title, CustomMsgEnum.MsgBtn.Btn1);
                        //输出用户行为日志
                        alriZo.Common.UserInfo.Class_Behavior.SaveBehavior(DateTime.Now, "UM003", 0);
                        DialogResult = true;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the call is shown in a message box titled "修改密码" and is not
                // logged; the dialog stays open.
                Class_Message.ShowDialog(ex.Message, "修改密码", CustomMsgEnum.MsgBtn.Btn1);
            }
        }
        #endregion
    }
}
