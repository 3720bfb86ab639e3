/*
 * Signs users in against two encrypted stores of semicolon-terminated records: an authorization
 * file read through EncrytionLicense, and a local user file at Paths.UserInfoFile handled through
 * EncrytionUser. Each record has seven pipe-separated fields: UID, nick, password, login flag,
 * user key, authority and kindergarten. Every successful sign-in copies the matching record into
 * the static Class_User and rewrites the local file so that only that user's flag is true.
 * GetLastLoginUser restores Class_User from that flag, and LogoutUser and GetDefaultUser reset it
 * to a default identity.
 */
namespace alriZo.Common.UserInfo
{
    using alriZo.Common.BaseInfo;
    using alriZo.Common.Security;
    using alriZo.Model;
    using alriZo.Servers;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text;

    public class UserManager
    {
        /// <summary>
        /// ReadEmpowerUserList clears and refills this shared list on every call and returns it by
        /// reference, so a list obtained earlier changes when the method runs again.
        /// </summary>
        private static List<UserModel> UserInfoList = new List<UserModel>();
        private static UserModel UserInfoModel;

        /// <summary>
        /// Returns 0 when the nick and password match a record in the authorization file at
        /// varSFileLocation, and -1 otherwise, including when the file is missing or holds a record
        /// with fewer than seven fields.
        /// </summary>
        public static int Login(string varSNickName, string varSPassword, string varSFileLocation)
        {
            if (WriteEmpowerUserList(varSNickName, varSPassword, varSFileLocation))
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Returns null when the file is missing or a record has fewer than seven fields, and an
        /// empty list when decryption yields an empty string. A non-numeric UID, or a login flag
        /// other than true or false, makes the parse throw out of this method.
        /// </summary>
        public static List<UserModel> ReadEmpowerUserList(string EmpowerPath)
        {
            UserInfoList.Clear();
            if (File.Exists(EmpowerPath))
            {
                string[] strArray;
                string str = File.ReadAllText(EmpowerPath).Trim();
                str = EncrytionLicense.DecryptString(str);
                if (!string.IsNullOrEmpty(str))
                {
                    string[] strArray2 = str.Split(new char[] { ';' });
                    // The loop stops one short because every record ends with a semicolon. For
                    // example, "1|amy|pw|True|k|2|g;" splits into the record and an empty trailing
                    // string, so the loop runs once.
                    for (int num = 0; num < strArray2.Length - 1; num++)
                    {
                        strArray = strArray2[num].Split(new char[] { '|' });
                        if (strArray.Length < 7)
                        {
                            // Records parsed before this point stay in UserInfoList even though
                            // null is returned.
                            return null;
                        }
                        UserInfoModel = new UserModel();
                        UserInfoModel.UID = long.Parse(strArray[0].ToString());
                        UserInfoModel.Nick = strArray[1].ToString();
                        UserInfoModel.Passwrod = strArray[2].ToString();
                        UserInfoModel.IsLogin = bool.Parse(strArray[3].ToString());
                        UserInfoModel.UserKey = strArray[4].ToString();
                        UserInfoModel.UserAuthority = strArray[5].ToString();
                        UserInfoModel.kindergarten = strArray[6].ToString();
                        UserInfoList.Add(UserInfoModel);
                    }
                }
                return UserInfoList;
            }
            return null;
        }

        /// <summary>
        /// Writes every user in listUsers and then the current Class_User record, as one encrypted
        /// UTF-8 string that replaces the file's contents. A null list writes only the Class_User
        /// record. If Class_User is also in the list, it is written twice.
        /// </summary>
        public static void WriteEmpowerUserList(List<UserModel> listUsers, string ToPath)
        {
            StringBuilder builder = new StringBuilder();
            string path = ToPath + @"\授权文件.alrizo";
            if (!File.Exists(path))
            {
                // Creates and closes an empty file; WriteAllText below overwrites whatever the
                // file holds.
                FileStream stream = File.Create(path);
                stream.Close();
            }
            if (listUsers != null)
            {
                foreach (UserModel model in listUsers)
                {
                    // The bool IsLogin is concatenated as True or False, which bool.Parse in the
                    // readers accepts regardless of case.
                    builder.Append(string.Concat(new object[] { model.UID, "|", model.Nick, "|", model.Passwrod, "|", model.IsLogin, "|", model.UserKey, "|", model.UserAuthority, "|", model.kindergarten, ";" }));
                }
            }
            builder.Append(string.Concat(new object[] { Class_User.UID, "|", Class_User.Nick, "|", Class_User.Passwrod, "|", Class_User.IsLogin, "|", Class_User.UserKey, "|", Class_User.UserAuthority, "|", Class_User.kindergarten, ";" }));
            string s = EncrytionLicense.EncryptString(builder.ToString());
            File.WriteAllText(path, s, Encoding.UTF8);
        }

        /// <summary>
        /// Reads the authorization file without writing it. It looks for a record whose nick and
        /// password both equal the inputs, compared case-insensitively under the current culture.
        /// The first match is copied into Class_User as logged in and saved locally through
        /// SaveToLocal. Returns false when reading yields null or nothing matches.
        /// </summary>
        public static bool WriteEmpowerUserList(string varSNickName, string varSPassword, string varSFileLocation)
        {
            bool flag = false;
            StringBuilder builder = new StringBuilder();
            List<UserModel> list = ReadEmpowerUserList(varSFileLocation);
            if (list == null)
            {
                return flag;
            }
            foreach (UserModel model in list)
            {
                if (model.Nick.ToString().Equals(varSNickName, StringComparison.CurrentCultureIgnoreCase) && model.Passwrod.ToString().Equals(varSPassword, StringComparison.CurrentCultureIgnoreCase))
                {
                    Class_User.UID = model.UID;
                    Class_User.Nick = model.Nick;
                    Class_User.Passwrod = model.Passwrod;
                    Class_User.IsLogin = true;
                    Class_User.UserKey = model.UserKey;
                    Class_User.UserAuthority = model.UserAuthority;
                    Class_User.kindergarten = model.kindergarten;
                    SaveToLocal();
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Rewrites the local file so the record whose UID equals Class_User.UID gets flag true and
        /// every other record gets false, keeping their stored fields. If no record matches, or the
        /// file is missing or empty, the Class_User record is appended with flag true. For example,
        /// stored users 5 and 7 with Class_User.UID 7 give 5 false and 7 true.
        /// </summary>
        private static void SaveToLocal()
        {
            StringBuilder builder = new StringBuilder();
            bool flag = false;
            List<UserModel> list = ReadLocalUserList();
            if (list != null)
            {
                foreach (UserModel model in list)
                {
                    if (model.UID == Class_User.UID)
                    {
                        builder.Append(string.Concat(new object[] { model.UID, "|", model.Nick, "|", model.Passwrod, "|true|", model.UserKey, "|", model.UserAuthority, "|", model.kindergarten, ";" }));
                        flag = true;
                    }
                    else
                    {
                        builder.Append(string.Concat(new object[] { model.UID, "|", model.Nick, "|", model.Passwrod, "|false|", model.UserKey, "|", model.UserAuthority, "|", model.kindergarten, ";" }));
                    }
                }
                if (!flag)
                {
                    builder.Append(string.Concat(new object[] { Class_User.UID, "|", Class_User.Nick, "|", Class_User.Passwrod, "|true|", Class_User.UserKey, "|", Class_User.UserAuthority, "|", Class_User.kindergarten, ";" }));
                }
            }
            else
            {
                builder.Append(string.Concat(new object[] { Class_User.UID, "|", Class_User.Nick, "|", Class_User.Passwrod, "|true|", Class_User.UserKey, "|", Class_User.UserAuthority, "|", Class_User.kindergarten, ";" }));
            }
            EncrytionUser.EncryptUsers(builder.ToString(), Paths.UserInfoFile);
        }

        /// <summary>
        /// Restores Class_User from the first local record flagged true and returns its nick. If
        /// nothing is flagged, the file is missing, or that record's authority is "1", Class_User
        /// is reset and "default" is returned. Any exception, such as a malformed field, deletes
        /// the local file, resets the default and also returns "default".
        /// </summary>
        public static string GetLastLoginUser()
        {
            string nick = "default";
            try
            {
                bool flag = false;
                List<UserModel> list = ReadLocalUserList();
                if (list != null)
                {
                    foreach (UserModel model in list)
                    {
                        // bool.ToString gives True or False, so the case-insensitive comparison is
                        // what lets this match.
                        if (model.IsLogin.ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase))
                        {
                            Class_User.UID = model.UID;
                            Class_User.Nick = model.Nick;
                            Class_User.Passwrod = model.Passwrod;
                            Class_User.IsLogin = true;
                            Class_User.UserKey = model.UserKey;
                            Class_User.UserAuthority = model.UserAuthority;
                            Class_User.kindergarten = model.kindergarten;
                            if (Class_User.UserAuthority!="1") flag = true;
                            break;
                        }
                    }
                    if (!flag) GetDefaultUser();
                }
                else
                {
                    GetDefaultUser();
                }
                nick = Class_User.Nick;
            }
            catch
            {
                File.Delete(Paths.UserInfoFile);
                GetDefaultUser();
            }
            return nick;
        }

        /// <summary>
        /// Uses the remote service whenever RemoteAddress.GetDServiceAddKey returns a non-blank
        /// key, and the local file otherwise. Returns 0 on success and -1 on local failure. When
        /// the service reports anything but Success, it returns the WebState value cast to int.
        /// </summary>
        public static int Login(string varSUserName, string varSUserPassword)
        {
            int num = -1;
            DataSet dsuserinfo = null;
            if (RemoteAddress.GetDServiceAddKey().Trim() != "")
            {
                Class_ServiceEnum.WebState state = Class_ServiceFunction.UserLogin(varSUserName, varSUserPassword, ref dsuserinfo);
                if (state == Class_ServiceEnum.WebState.Success)
                {
                    // GetUserInfo either returns true or throws, so a successful service call
                    // yields 0 or an exception.
                    if (GetUserInfo(dsuserinfo))
                    {
                        num = 0;
                    }
                }
                else
                {
                    num = (int)state;
                }
                return num;
            }
            return IsUserLoginRight(varSUserName, varSUserPassword) ? 0 : -1;
        }

        /// <summary>
        /// Needs a non-blank service key; without one it throws and changes nothing. Returns the
        /// WebState value as an int, and only on Success updates the local file and Class_User with
        /// the new password.
        /// </summary>
        public static int ModUserPassword(string varSUserName, string varSOldPassword, string varSNewPassword)
        {
            if (RemoteAddress.GetDServiceAddKey().Trim() != "")
            {
                Class_ServiceEnum.WebState state = Class_ServiceFunction.UserModifyPassword(varSUserName, varSOldPassword, varSNewPassword);
                if (state == Class_ServiceEnum.WebState.Success)
                {
                    updateUserPass(Class_User.UID, varSNewPassword);
                    Class_User.Passwrod = varSNewPassword;
                }
                return (int)state;
            }
            throw new Exception("未检测到网络！密码修改失败！");
        }

        /// <summary>
        /// Writes every local record back with flag false, then resets Class_User. A missing or
        /// empty local file skips the rewrite, and any exception deletes the file before the reset.
        /// </summary>
        public static void LogoutUser(long userid)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                List<UserModel> list = ReadLocalUserList();
                if (list != null)
                {
                    foreach (UserModel model in list)
                    {
                        builder.Append(string.Concat(new object[] { model.UID, "|", model.Nick, "|", model.Passwrod, "|false|", model.UserKey, "|", model.UserAuthority, "|", model.kindergarten, ";" }));
                    }

                    EncrytionUser.EncryptUsers(builder.ToString(), Paths.UserInfoFile);
                }
                GetDefaultUser();
            }
            catch
            {
                File.Delete(Paths.UserInfoFile);
                GetDefaultUser();
            }
        }

        /// <summary>
        /// Returns null when the local file is missing or blank after trimming. The raw text is
        /// read only for that check, and decryption reads the file again by path.
        /// </summary>
        private static List<UserModel> ReadLocalUserList()
        {
            List<UserModel> list = null;
            if (File.Exists(Paths.UserInfoFile))
            {
                string str = File.ReadAllText(Paths.UserInfoFile).Trim();
                if (str.Length != 0)
                {
                    string userInfo = EncrytionUser.DecryptUsers(Paths.UserInfoFile);
                    list = GetUsersList(userInfo);
                    return list;
                }
            }
            return list;
        }

        /// <summary>
        /// Parses the same way as ReadEmpowerUserList. A record with fewer than seven fields
        /// deletes the local file and returns null, so the next read starts with no users.
        /// </summary>
        private static List<UserModel> GetUsersList(string userInfo)
        {
            List<UserModel> list = new List<UserModel>();
            UserModel item = null;
            string[] strArray;
            string[] strArray2 = userInfo.Split(new char[] { ';' });
            for (int num = 0; num < strArray2.Length - 1; num++)
            {
                strArray = strArray2[num].Split(new char[] { '|' });
                if (strArray.Length < 7)
                {
                    File.Delete(Paths.UserInfoFile);
                    return null;
                }
                item = new UserModel();
                item.UID = long.Parse(strArray[0].ToString());
                item.Nick = strArray[1].ToString();
                item.Passwrod = strArray[2].ToString();
                item.IsLogin = bool.Parse(strArray[3].ToString());
                item.UserKey = strArray[4].ToString();
                item.UserAuthority = strArray[5].ToString();
                item.kindergarten = strArray[6].ToString();
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Takes columns 0, 2, 3, 4 and 5 of the first row as UID, nick, password, authority and
        /// kindergarten, and throws on a null set or zero rows. A user already stored locally keeps
        /// its stored record and key; a new user gets a key from GetKey and is appended. The local
        /// file is rewritten with only this UID flagged true.
        /// </summary>
        private static bool GetUserInfo(DataSet dsuserinfo)
        {
            bool flag = false;
            bool foundLocally = false;
            StringBuilder builder = new StringBuilder();
            long uid = 0L;
            string nick = string.Empty;
            string passwrod = string.Empty;
            string userAuthority = string.Empty;
            string kindergarten = string.Empty;
            string userKey = string.Empty;
            if (dsuserinfo != null && dsuserinfo.Tables[0].Rows.Count > 0)
            {
                // The UID is parsed as an int and widened to long, so a value beyond the int range
                // throws here, outside the try.
                uid = int.Parse(dsuserinfo.Tables[0].Rows[0][0].ToString());
                nick = dsuserinfo.Tables[0].Rows[0][2].ToString();
                passwrod = dsuserinfo.Tables[0].Rows[0][3].ToString();
                userAuthority = dsuserinfo.Tables[0].Rows[0][4].ToString();
                kindergarten = dsuserinfo.Tables[0].Rows[0][5].ToString();
                try
                {
                    List<UserModel> list = ReadLocalUserList();
                    if (list != null)
                    {
                        foreach (UserModel model in list)
                        {
                            if (model.UID == uid)
                            {
                                builder.Append(string.Concat(new object[] { model.UID, "|", model.Nick, "|", model.Passwrod, "|true|", model.UserKey, "|", model.UserAuthority, "|", model.kindergarten, ";" }));
                                userKey = model.UserKey;
                                foundLocally = true;
                            }
                            else
                            {
                                builder.Append(string.Concat(new object[] { model.UID, "|", model.Nick, "|", model.Passwrod, "|false|", model.UserKey, "|", model.UserAuthority, "|", model.kindergarten, ";" }));
                            }
                        }
                        if (!foundLocally)
                        {
                            userKey = GetKey(nick, passwrod);
                            builder.Append(string.Concat(new object[] { uid, "|", nick, "|", passwrod, "|true|", userKey, "|", userAuthority, "|", kindergarten, ";" }));
                        }
                    }
                    else
                    {
                        userKey = GetKey(nick, passwrod);
                        builder.Append(string.Concat(new object[] { uid, "|", nick, "|", passwrod, "|true|", userKey, "|", userAuthority, "|", kindergarten, ";" }));
                    }
                    Class_User.UID = uid;
                    Class_User.Nick = nick;
                    Class_User.Passwrod = passwrod;
                    Class_User.IsLogin = true;
                    Class_User.UserKey = userKey;
                    Class_User.UserAuthority = userAuthority;
                    Class_User.kindergarten = kindergarten;
                    EncrytionUser.EncryptUsers(builder.ToString(), Paths.UserInfoFile);
                    flag = true;
                }
                catch
                {
                    // Any failure in the block, including GetKey on a password shorter than six
                    // characters, is replaced by this generic exception, and its details are lost.
                    throw new Exception("本地获取客户端用户信息错误！");
                }
                return flag;
            }
            throw new Exception("本地获取客户端用户信息错误！");
        }

        /// <summary>
        /// Local fallback for Login, matching the same way as the authorization-file check but
        /// against the local file. Any exception, including one from SaveToLocal, surfaces as a
        /// generic exception.
        /// </summary>
        private static bool IsUserLoginRight(string varSUserName, string varSUserPassword)
        {
            bool flag = false;
            try
            {
                List<UserModel> list = ReadLocalUserList();
                if (list != null)
                {
                    foreach (UserModel model in list)
                    {
                        if (model.Nick.ToString().Equals(varSUserName, StringComparison.CurrentCultureIgnoreCase) && model.Passwrod.ToString().Equals(varSUserPassword, StringComparison.CurrentCultureIgnoreCase))
                        {
                            Class_User.UID = model.UID;
                            Class_User.Nick = model.Nick;
                            Class_User.Passwrod = model.Passwrod;
                            Class_User.IsLogin = true;
                            Class_User.UserKey = model.UserKey;
                            Class_User.UserAuthority = model.UserAuthority;
                            Class_User.kindergarten = model.kindergarten;
                            SaveToLocal();
                            flag = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
                throw new Exception("本地获取客户端用户信息错误！");
            }
            return flag;
        }

        /// <summary>
        /// Rewrites the record matching userid, comparing UIDs as strings, with strpass as its
        /// password and flag true; every other record gets flag false. Nothing is written when the
        /// local file is missing or empty.
        /// </summary>
        private static void updateUserPass(long userid, string strpass)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                List<UserModel> list = ReadLocalUserList();
                if (list != null)
                {
                    foreach (UserModel model in list)
                    {
                        if (model.UID.ToString().Equals(userid.ToString(), StringComparison.CurrentCultureIgnoreCase))
                        {
                            builder.Append(string.Concat(new object[] { userid, "|", model.Nick, "|", strpass, "|true|", model.UserKey, "|", model.UserAuthority, "|", model.kindergarten, ";" }));
                            continue;
                        }
                        builder.Append(string.Concat(new object[] { model.UID, "|", model.Nick, "|", model.Passwrod, "|false|", model.UserKey, "|", model.UserAuthority, "|", model.kindergarten, ";" }));
                    }
                    EncrytionUser.EncryptUsers(builder.ToString(), Paths.UserInfoFile);
                }
            }
            catch
            {
                throw new Exception("获取客户端用户信息错误！");
            }
        }

        /// <summary>
        /// Leaves Class_User logged out with nick "default", UID 0 and empty password, key,
        /// authority and kindergarten.
        /// </summary>
        public static void GetDefaultUser()
        {
            Class_User.IsLogin = false;
            Class_User.Nick = "default";
            Class_User.Passwrod = "";
            Class_User.UID = 0L;
            Class_User.UserKey = "";
            Class_User.UserAuthority = "";
            Class_User.kindergarten = "";
        }

        /// <summary>
        /// Joins the nick with the first six characters of the password, so nick "amy" and password
        /// "abcdefgh" give "amyabcdef". A password shorter than six characters makes Substring
        /// throw.
        /// </summary>
        private static string GetKey(string nick, string userpass)
        {
            return nick.ToString() + userpass.Substring(0, 6);
        }
    }
}
