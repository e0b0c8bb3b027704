/*
 * Wraps every operation of the authentication service and keeps one piece of state: the signed-in
 * user's data, which Login sets and Logoff clears. Each call asks the factory for the service
 * again through the Service property. Operations that take a bare session id, and GetGroupRoles,
 * get that id from the stored data; before Login or after Logoff the id is Guid.Empty. The other
 * operations send the caller's input unchanged, so the session inside it is whatever the caller
 * put there.
 */
using System;
using System.Collections.Generic;
using Belvatia.MelriRio.Common.FactoryDependency;
using Belvatia.MelriRio.Common.Microkernel;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// The client of the authentication service. It keeps the data of the user signed in through it
    /// and passes that user's session where the service asks for one.
    /// </summary>
    [FactoryDependency(typeof(IAuthenticationService))]
    public class AuthenticationConnector
    {
        /// <summary>
        /// Null means no user is signed in through this connector.
        /// </summary>
        private LoggedUserData loggedUserData;

        /// <summary>
        /// Nothing is cached here: every operation below makes its own CreateInstance call.
        /// </summary>
        private static IAuthenticationService Service
        {
            get { return Factory<IAuthenticationService>.CreateInstance(); }
        }

        /// <summary>
        /// Example: before Login, HasRight("x") sends Guid.Empty together with "x".
        /// </summary>
        private Guid SessionId
        {
            get { return loggedUserData == null ? Guid.Empty : loggedUserData.SessionId; }
        }

        /// <summary>
        /// The data of the user signed in through this connector, or null.
        /// </summary>
        public LoggedUserData GetLoggedUserData()
        {
            return loggedUserData;
        }

        #region Sessions and rights

        public LoggedUserData Login(LoginInput input)
        {
            // If the service call throws, the assignment is skipped and the previously stored user
            // stays.
            loggedUserData = Service.Login(input);
            return loggedUserData;
        }

        public void Logoff()
        {
            // The service ends the session before the stored data is dropped. If Logoff throws,
            // loggedUserData is kept, and later calls still send its session id.
            Service.Logoff(SessionId);
            loggedUserData = null;
        }

        public bool HasRight(string rightName)
        {
            return Service.HasRight(SessionId, rightName);
        }

        public void RegisterRight(string rightName)
        {
            // Sends no session at all. GetAllRights below sends none either.
            Service.RegisterRight(rightName);
        }

        public List<RightContainer> GetAllRights()
        {
            return Service.GetAllRights();
        }

        #endregion

        #region Users

        public List<UserContainer> GetAllUsers()
        {
            // The listing calls use the stored session. Calls that take an input object carry the
            // session the caller set in it instead.
            return Service.GetAllUsers(SessionId);
        }

        public void CreateUser(CreateUserInput input)
        {
            Service.CreateUser(input);
        }

        public void DeleteUser(StandardInput input)
        {
            Service.DeleteUser(input);
        }

        public void LockUser(StandardInput input)
        {
            Service.LockUser(input);
        }

        public void UnlockUser(StandardInput input)
        {
            Service.UnlockUser(input);
        }

        public void ChangePassword(ChangePasswordInput input)
        {
            Service.ChangePassword(input);
        }

        public void ChangeUserActiveDate(ChangUserActiveDateInput input)
        {
            Service.ChangeUserActiveDate(input);
        }

        public GetUserGroupsOutput GetUserGroups(StandardInput input)
        {
            return Service.GetUserGroups(input);
        }

        public void ChangeUserGroups(ChangeUserGroupsInput input)
        {
            Service.ChangeUserGroups(input);
        }

        public GetPersonalDataOutput GetPersonalData(StandardInput input)
        {
            return Service.GetPersonalData(input);
        }

        public void ChangePersonalData(ChangePersonalDataInput input)
        {
            Service.ChangePersonalData(input);
        }

        #endregion

        #region Groups

        public GetAllGroupsOutput GetAllGroups()
        {
            return Service.GetAllGroups(SessionId);
        }

        public void CreateGroup(CreateGroupInput input)
        {
            Service.CreateGroup(input);
        }

        public void DeleteGroup(StandardInput input)
        {
            Service.DeleteGroup(input);
        }

        public void ChangeGroupName(ChangeGroupNameInput input)
        {
            Service.ChangeGroupName(input);
        }

        public GetGroupRolesOutput GetGroupRoles(Guid groupId)
        {
            // This is the only input built here: the stored session and the group id are packed
            // into a StandardInput. GetRoleRights, by contrast, takes a StandardInput the caller
            // has filled in.
            return Service.GetGroupRoles(new StandardInput { CurrentUserSession = SessionId, EntityId = groupId });
        }

        public void ChangeGroupRoles(ChangeGroupRolesInput input)
        {
            Service.ChangeGroupRoles(input);
        }

        #endregion

        #region Roles

        public GetAllRolesOutput GetAllRoles()
        {
            return Service.GetAllRoles(SessionId);
        }

        public void CreateRole(CreateRoleInput input)
        {
            Service.CreateRole(input);
        }

        public void DeleteRole(StandardInput input)
        {
            Service.DeleteRole(input);
        }

        public void ChangeRoleName(ChangeRoleNameInput input)
        {
            Service.ChangeRoleName(input);
        }

        public GetRoleRightsOutput GetRoleRights(StandardInput input)
        {
            return Service.GetRoleRights(input);
        }

        public void ChangeRoleRights(ChangeRoleRightsInput input)
        {
            Service.ChangeRoleRights(input);
        }

        #endregion
    }
}
