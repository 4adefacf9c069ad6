/*
 * Handles login, current-user lookup, password changes and profile edits on Sys_User, with
 * passwords compared and stored as PasswordHelper hashes. Login issues the JWT whose Uid claim
 * App.User later reads, so GetCurrentUserInfo and ModifyPwd rely on an authenticated request. All
 * lookups go through FindUser, which returns the first matching row or null.
 */
using System.Linq.Expressions;
using DORDEBEX_Core;
using DORDEBEX_Core.Authorization;
using DORDEBEX_Core.Utilities;
using DORDEBEX_Model;
using DORDEBEX_Model.Models;

namespace DORDEBEX_IServices
{
    public interface ISys_UserService : IService<Sys_User>
    {
        WebResponseContent Login(LoginInfo loginInfo);
        WebResponseContent GetCurrentUserInfo();
        WebResponseContent ModifyPwd(string oldPwd, string newPwd);
        WebResponseContent ModifyUserPwd(string password, string userName);
        WebResponseContent UpdateInfo(int user_Id, string roleName, string userName, string userTrueName, string address, int gender, string remark);
    }

    public class Sys_UserService : ServiceBase<Sys_User>, ISys_UserService
    {
        /// <summary>
        /// Loads all matching rows and takes the first; returns null when none match.
        /// </summary>
        private Sys_User FindUser(Expression<Func<Sys_User, bool>> where) => Db.Queryable<Sys_User>().Where(where).ToList().FirstOrDefault();

        public WebResponseContent Login(LoginInfo loginInfo)
        {
            // Hashes the input before the query so it is compared with the stored hash. An unknown
            // name and a wrong password give the same message.
            var pwd = PasswordHelper.Hash(loginInfo.Password);
            var user = FindUser(x => x.UserName == loginInfo.UserName && x.UserPwd == pwd);
            if (user == null)
                return WebResponseContent.Instance.Error("用户名或密码错误");
            // Claims are taken from the stored row at login, so later role changes reach the token
            // only on the next login.
            var token = JwtHelper.IssueJwt(new TokenModelJwt { Uid = user.Id, UserName = user.UserName, RoleId = user.RoleId });
            // Data is an object with token, userName and userTrueName.
            return WebResponseContent.Instance.OK("登录成功", new { token, userName = user.UserName, userTrueName = user.UserTrueName });
        }

        public override WebResponseContent AddData(Sys_User entity)
        {
            // Hashes before the base insert so the stored value matches what Login compares; a
            // null password is hashed as an empty string.
            entity.UserPwd = PasswordHelper.Hash(entity.UserPwd);
            return base.AddData(entity);
        }

        public WebResponseContent GetCurrentUserInfo()
        {
            // Without a valid Uid claim App.User yields 0, and the lookup then searches for Id 0.
            var userId = App.User.UserId;
            var user = FindUser(x => x.Id == userId);
            if (user == null)
                return WebResponseContent.Instance.Error("用户不存在");
            // Clears the hash only on the returned object; nothing is written back, so the row
            // keeps it.
            user.UserPwd = null;
            return WebResponseContent.Instance.OK(null, user);
        }

        public WebResponseContent ModifyPwd(string oldPwd, string newPwd)
        {
            var userId = App.User.UserId;
            var user = FindUser(x => x.Id == userId);
            // A missing user and a wrong old password return the same message.
            if (user == null || user.UserPwd != PasswordHelper.Hash(oldPwd))
                return WebResponseContent.Instance.Error("旧密码不正确");
            user.UserPwd = PasswordHelper.Hash(newPwd);
            Db.Updateable(user).ExecuteCommand();
            return WebResponseContent.Instance.OK("密码修改成功");
        }

        /// <summary>
        /// Sets the named user's password directly, without asking for the old one.
        /// </summary>
        public WebResponseContent ModifyUserPwd(string password, string userName)
        {
            var user = FindUser(x => x.UserName == userName);
            if (user == null)
                return WebResponseContent.Instance.Error("用户不存在");
            user.UserPwd = PasswordHelper.Hash(password);
            Db.Updateable(user).ExecuteCommand();
            return WebResponseContent.Instance.OK("密码修改成功");
        }

        /// <summary>
        /// Overwrites these six fields with the given values, nulls included; RoleId and UserPwd
        /// keep the values loaded from the row.
        /// </summary>
        public WebResponseContent UpdateInfo(int user_Id, string roleName, string userName, string userTrueName, string address, int gender, string remark)
        {
            var user = FindUser(x => x.Id == user_Id);
            if (user == null)
                return WebResponseContent.Instance.Error("用户不存在");
            user.RoleName = roleName;
            user.UserName = userName;
            user.UserTrueName = userTrueName;
            user.Address = address;
            user.Gender = gender;
            user.Remark = remark;
            Db.Updateable(user).ExecuteCommand();
            return WebResponseContent.Instance.OK("修改成功");
        }
    }
}
