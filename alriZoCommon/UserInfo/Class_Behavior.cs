/*
 * Appends a user-behavior record, stamped with the current user's UID, to the behavior file
 * through Class_Exception.AppendRecord, with the same read-add-rewrite cycle. Any failure is
 * swallowed. Its own lock serializes behavior writes within this process only.
 */
using System;
using alriZo.Common.Security;
using alriZo.Model;

namespace alriZo.Common.UserInfo
{
    /// <summary>
    /// 用户行为记录：追加到本地行为文件
    /// </summary>
    public static class Class_Behavior
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// 保存一条用户行为
        /// </summary>
        /// <param name="when">发生时间</param>
        /// <param name="code">行为编号</param>
        /// <param name="optProId">操作的商品编号</param>
        public static void SaveBehavior(DateTime when, string code, int optProId)
        {
            try
            {
                UserBehavior record = new UserBehavior();
                record.UserID = Class_User.UID.ToString();
                record.UBehType = code;
                record.UBehTime = when;
                record.OptProID = optProId;
                lock (_lock)
                {
                    Class_Exception.AppendRecord(Paths.behaviorPath, record);
                }
            }
            catch
            {
            }
        }
    }
}
