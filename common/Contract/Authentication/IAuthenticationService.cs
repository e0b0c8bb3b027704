/*
 * Declares the WCF service contract that AuthenticationConnector calls through. Some operations
 * take a bare session id beside their arguments; the rest take one data-contract input whose
 * CurrentUserSession carries the session. Login is the only operation that returns a session, and
 * RegisterRight and GetAllRights take none.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Belvatia.MelriRio.Common.Contract.Authentication
{
    /// <summary>
    /// The authentication service: users, groups, roles, rights and sessions. Passwords are hashes.
    /// Faults: FaultInfos.UserInvalidLogin, UserInvalidPassword, UserInvalidId and
    /// FaultContract.InvalidSessionId.
    /// </summary>
    [ServiceContract]
    public interface IAuthenticationService
    {
        #region Sessions and rights

        /// <summary>
        /// Returns the session id the other operations expect. The input carries the client type
        /// and a password hash, not the plain password.
        /// </summary>
        [OperationContract]
        LoggedUserData Login(LoginInput input);

        [OperationContract]
        void Logoff(Guid sessionId);

        /// <summary>
        /// Both this and RegisterRight name a right by its string. RightContainer ids appear only
        /// in listings, CreateRole and ChangeRoleRights.
        /// </summary>
        [OperationContract]
        bool HasRight(Guid sessionId, string rightName);

        [OperationContract]
        void RegisterRight(string rightName);

        [OperationContract]
        List<RightContainer> GetAllRights();

        #endregion

        #region Users

        [OperationContract]
        List<UserContainer> GetAllUsers(Guid sessionId);

        [OperationContract]
        void CreateUser(CreateUserInput input);

        [OperationContract]
        void DeleteUser(StandardInput input);

        [OperationContract]
        void LockUser(StandardInput input);

        [OperationContract]
        void UnlockUser(StandardInput input);

        [OperationContract]
        void ChangePassword(ChangePasswordInput input);

        /// <summary>
        /// A null ActiveTo means the account has no end date.
        /// </summary>
        [OperationContract]
        void ChangeUserActiveDate(ChangUserActiveDateInput input);

        [OperationContract]
        GetUserGroupsOutput GetUserGroups(StandardInput input);

        [OperationContract]
        void ChangeUserGroups(ChangeUserGroupsInput input);

        [OperationContract]
        GetPersonalDataOutput GetPersonalData(StandardInput input);

        [OperationContract]
        void ChangePersonalData(ChangePersonalDataInput input);

        #endregion

        #region Groups

        [OperationContract]
        GetAllGroupsOutput GetAllGroups(Guid sessionId);

        [OperationContract]
        void CreateGroup(CreateGroupInput input);

        [OperationContract]
        void DeleteGroup(StandardInput input);

        [OperationContract]
        void ChangeGroupName(ChangeGroupNameInput input);

        /// <summary>
        /// Returns every role, with IsAssigned marking the group's roles. ChangeGroupRoles takes a
        /// list of that same shape.
        /// </summary>
        [OperationContract]
        GetGroupRolesOutput GetGroupRoles(StandardInput input);

        [OperationContract]
        void ChangeGroupRoles(ChangeGroupRolesInput input);

        #endregion

        #region Roles

        [OperationContract]
        GetAllRolesOutput GetAllRoles(Guid sessionId);

        [OperationContract]
        void CreateRole(CreateRoleInput input);

        [OperationContract]
        void DeleteRole(StandardInput input);

        [OperationContract]
        void ChangeRoleName(ChangeRoleNameInput input);

        /// <summary>
        /// Unlike GetGroupRoles, this maps each right to a bool rather than flagging the item,
        /// which matches ChangeRoleRightsInput.
        /// </summary>
        [OperationContract]
        GetRoleRightsOutput GetRoleRights(StandardInput input);

        [OperationContract]
        void ChangeRoleRights(ChangeRoleRightsInput input);

        #endregion
    }
}
