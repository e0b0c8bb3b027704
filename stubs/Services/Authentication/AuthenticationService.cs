// Stand-in for the product's authentication server (IAuthenticationService), in process and in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.FaultContract;

namespace Belvatia.MelriRio.Stubs.Services.Authentication
{
    /// <summary>
    /// Holds users, groups, roles, rights and sessions. A user holds the rights of the roles of its
    /// groups. It starts with the account admin/admin in the group Administrators, whose role
    /// Administrator holds every right, names not yet seen included, until its rights are changed.
    /// A right name not yet seen becomes known when it is registered or asked for. It refuses the
    /// sign-in of a locked or expired account, and an empty or taken user, group or role name.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        #region Records

        private class Entity
        {
            public Guid Id = Guid.NewGuid();
            public string Name;
            public string Description;
        }

        private class User : Entity
        {
            public string Password;
            public bool IsLocked;
            public DateTime? ActiveTo;
            public PersonalData PersonalData = new PersonalData();
        }

        private class Group : Entity
        {
            public readonly HashSet<User> Users = new HashSet<User>();
            public readonly HashSet<Role> Roles = new HashSet<Role>();
        }

        private class Role : Entity
        {
            public bool HoldsEveryRight;
            public readonly HashSet<RightContainer> Rights = new HashSet<RightContainer>();
        }

        #endregion

        private readonly object sync = new object();
        private readonly List<User> users = new List<User>();
        private readonly List<Group> groups = new List<Group>();
        private readonly List<Role> roles = new List<Role>();
        private readonly List<RightContainer> rights = new List<RightContainer>();
        private readonly Dictionary<Guid, User> sessions = new Dictionary<Guid, User>();

        public AuthenticationService()
        {
            // MD5 of "admin", as PasswordBox hashes it.
            var admin = new User { Name = "admin", Password = "21232f297a57a5a743894a0e4a801fc3" };
            var role = new Role { Name = "Administrator", HoldsEveryRight = true };
            var group = new Group { Name = "Administrators" };
            group.Users.Add(admin);
            group.Roles.Add(role);
            users.Add(admin);
            roles.Add(role);
            groups.Add(group);
        }

        #region Sessions and rights

        public LoggedUserData Login(LoginInput input)
        {
            lock (sync)
            {
                User user = users.FirstOrDefault(u => u.Name == input.UserName);
                if (user == null || user.IsLocked)
                    throw new FaultException<UserInvalidLogin>(new UserInvalidLogin(), user == null ? "Unknown user name." : "The user is locked.");
                if (user.ActiveTo < DateTime.UtcNow)
                    throw new FaultException<UserInvalidLogin>(new UserInvalidLogin(), "The account has expired.");
                if (user.Password != input.UserHashedPassword)
                    throw new FaultException<UserInvalidPassword>(new UserInvalidPassword(), "Wrong password.");
                var data = new LoggedUserData { SessionId = Guid.NewGuid(), UserId = user.Id, UserName = user.Name, ActiveTo = user.ActiveTo };
                sessions.Add(data.SessionId, user);
                return data;
            }
        }

        public void Logoff(Guid sessionId)
        {
            lock (sync)
            {
                sessions.Remove(sessionId);
            }
        }

        public bool HasRight(Guid sessionId, string rightName)
        {
            lock (sync)
            {
                User user = CheckSession(sessionId);
                RightContainer right = FindOrAddRight(rightName);
                return groups.Where(g => g.Users.Contains(user)).SelectMany(g => g.Roles).Any(r => r.HoldsEveryRight || r.Rights.Contains(right));
            }
        }

        public void RegisterRight(string rightName)
        {
            lock (sync)
            {
                FindOrAddRight(rightName);
            }
        }

        public List<RightContainer> GetAllRights()
        {
            lock (sync)
            {
                return rights.ToList();
            }
        }

        #endregion

        #region Users

        public List<UserContainer> GetAllUsers(Guid sessionId)
        {
            lock (sync)
            {
                CheckSession(sessionId);
                return users.Select(u => new UserContainer(u.Name, u.Id) { IsLocked = u.IsLocked, ActiveTo = u.ActiveTo }).ToList();
            }
        }

        public void CreateUser(CreateUserInput input)
        {
            lock (sync)
            {
                CheckSession(input.CurrentUserSession);
                if (String.IsNullOrEmpty(input.UserName) || users.Any(u => u.Name == input.UserName))
                    throw new FaultException<UserInvalidLogin>(new UserInvalidLogin(), "The user name is empty or taken.");
                users.Add(new User { Name = input.UserName, Password = CheckPassword(input.UserPassword) });
            }
        }

        public void DeleteUser(StandardInput input)
        {
            lock (sync)
            {
                User user = Find(users, input);
                users.Remove(user);
                foreach (Group group in groups)
                    group.Users.Remove(user);
            }
        }

        public void LockUser(StandardInput input)
        {
            lock (sync)
            {
                Find(users, input).IsLocked = true;
            }
        }

        public void UnlockUser(StandardInput input)
        {
            lock (sync)
            {
                Find(users, input).IsLocked = false;
            }
        }

        public void ChangePassword(ChangePasswordInput input)
        {
            lock (sync)
            {
                CheckSession(input.CurrentUserSession);
                User user = users.FirstOrDefault(u => u.Name == input.UserName);
                if (user == null)
                    throw new FaultException<UserInvalidLogin>(new UserInvalidLogin(), "Unknown user name.");
                user.Password = CheckPassword(input.UserNewPassword);
            }
        }

        public void ChangeUserActiveDate(ChangUserActiveDateInput input)
        {
            lock (sync)
            {
                Find(users, input).ActiveTo = input.ActiveTo;
            }
        }

        public GetUserGroupsOutput GetUserGroups(StandardInput input)
        {
            lock (sync)
            {
                User user = Find(users, input);
                return new GetUserGroupsOutput { UserGroupList = groups.Select(g => ToContainer(g, g.Users.Contains(user))).ToList() };
            }
        }

        public void ChangeUserGroups(ChangeUserGroupsInput input)
        {
            lock (sync)
            {
                User user = Find(users, input.CurrentUserSession, input.UserId);
                foreach (GroupContainer container in input.UserGroupList)
                {
                    Group group = Find(groups, input.CurrentUserSession, container.GroupId);
                    if (container.IsAssigned)
                        group.Users.Add(user);
                    else
                        group.Users.Remove(user);
                }
            }
        }

        public GetPersonalDataOutput GetPersonalData(StandardInput input)
        {
            lock (sync)
            {
                return new GetPersonalDataOutput { PersonalData = Copy(Find(users, input).PersonalData) };
            }
        }

        public void ChangePersonalData(ChangePersonalDataInput input)
        {
            lock (sync)
            {
                Find(users, input).PersonalData = Copy(input.PersonalData);
            }
        }

        #endregion

        #region Groups

        public GetAllGroupsOutput GetAllGroups(Guid sessionId)
        {
            lock (sync)
            {
                CheckSession(sessionId);
                return new GetAllGroupsOutput
                {
                    GroupList = groups.Select(g => ToContainer(g, false)).ToList(),
                    GroupRolesCollection = groups.ToDictionary(g => g.Id, g => g.Roles.Select(r => ToContainer(r, true)).ToList())
                };
            }
        }

        public void CreateGroup(CreateGroupInput input)
        {
            lock (sync)
            {
                CheckSession(input.CurrentUserSession);
                CheckName(groups, null, input.GroupName, "The group name is empty or taken.");
                var group = new Group { Name = input.GroupName };
                group.Users.UnionWith(input.UserList.Select(id => Find(users, input.CurrentUserSession, id)));
                group.Roles.UnionWith(input.RoleList.Select(id => Find(roles, input.CurrentUserSession, id)));
                groups.Add(group);
            }
        }

        public void DeleteGroup(StandardInput input)
        {
            lock (sync)
            {
                groups.Remove(Find(groups, input));
            }
        }

        public void ChangeGroupName(ChangeGroupNameInput input)
        {
            lock (sync)
            {
                Group group = Find(groups, input);
                CheckName(groups, group, input.GroupNewName, "The group name is empty or taken.");
                group.Name = input.GroupNewName;
                group.Description = input.GroupNewDescription;
            }
        }

        public GetGroupRolesOutput GetGroupRoles(StandardInput input)
        {
            lock (sync)
            {
                Group group = Find(groups, input);
                return new GetGroupRolesOutput { GroupRolesList = roles.Select(r => ToContainer(r, group.Roles.Contains(r))).ToList() };
            }
        }

        public void ChangeGroupRoles(ChangeGroupRolesInput input)
        {
            lock (sync)
            {
                Group group = Find(groups, input);
                // The client sends no list when no role was toggled.
                foreach (RoleContainer container in input.GroupRolesList ?? new List<RoleContainer>())
                {
                    Role role = Find(roles, input.CurrentUserSession, container.RoleId);
                    if (container.IsAssigned)
                        group.Roles.Add(role);
                    else
                        group.Roles.Remove(role);
                }
            }
        }

        #endregion

        #region Roles

        public GetAllRolesOutput GetAllRoles(Guid sessionId)
        {
            lock (sync)
            {
                CheckSession(sessionId);
                return new GetAllRolesOutput
                {
                    RoleList = roles.Select(r => ToContainer(r, false)).ToList(),
                    RoleRightsCollection = roles.ToDictionary(r => r.Id, r => rights.Where(right => r.HoldsEveryRight || r.Rights.Contains(right)).ToList())
                };
            }
        }

        public void CreateRole(CreateRoleInput input)
        {
            lock (sync)
            {
                CheckSession(input.CurrentUserSession);
                CheckName(roles, null, input.RoleName, "The role name is empty or taken.");
                var role = new Role { Name = input.RoleName };
                role.Rights.UnionWith(input.RightList.Select(id => FindRight(input.CurrentUserSession, id)));
                foreach (Guid id in input.GroupList)
                    Find(groups, input.CurrentUserSession, id).Roles.Add(role);
                roles.Add(role);
            }
        }

        public void DeleteRole(StandardInput input)
        {
            lock (sync)
            {
                Role role = Find(roles, input);
                roles.Remove(role);
                foreach (Group group in groups)
                    group.Roles.Remove(role);
            }
        }

        public void ChangeRoleName(ChangeRoleNameInput input)
        {
            lock (sync)
            {
                Role role = Find(roles, input);
                CheckName(roles, role, input.RoleNewName, "The role name is empty or taken.");
                role.Name = input.RoleNewName;
                role.Description = input.RoleNewDescription;
            }
        }

        public GetRoleRightsOutput GetRoleRights(StandardInput input)
        {
            lock (sync)
            {
                Role role = Find(roles, input);
                return new GetRoleRightsOutput { RoleRightCollection = rights.ToDictionary(r => r, r => role.HoldsEveryRight || role.Rights.Contains(r)) };
            }
        }

        public void ChangeRoleRights(ChangeRoleRightsInput input)
        {
            lock (sync)
            {
                Role role = Find(roles, input);
                // A role that holds every right keeps the rights known now, with the change applied.
                if (role.HoldsEveryRight && input.RoleRightsList.Count > 0)
                {
                    role.Rights.UnionWith(rights);
                    role.HoldsEveryRight = false;
                }
                foreach (KeyValuePair<RightContainer, bool> pair in input.RoleRightsList)
                {
                    RightContainer right = FindRight(input.CurrentUserSession, pair.Key.RightId);
                    if (pair.Value)
                        role.Rights.Add(right);
                    else
                        role.Rights.Remove(right);
                }
            }
        }

        #endregion

        #region Helpers

        private User CheckSession(Guid sessionId)
        {
            User user;
            if (!sessions.TryGetValue(sessionId, out user))
                throw new FaultException<InvalidSessionId>(new InvalidSessionId(), "The session is not valid.");
            return user;
        }

        private T Find<T>(List<T> items, StandardInput input) where T : Entity
        {
            return Find(items, input.CurrentUserSession, input.EntityId);
        }

        private T Find<T>(List<T> items, Guid sessionId, Guid id) where T : Entity
        {
            CheckSession(sessionId);
            T item = items.FirstOrDefault(i => i.Id == id);
            if (item == null)
                throw new FaultException<UserInvalidId>(new UserInvalidId(), "Unknown id.");
            return item;
        }

        private RightContainer FindRight(Guid sessionId, Guid id)
        {
            CheckSession(sessionId);
            RightContainer right = rights.FirstOrDefault(r => r.RightId == id);
            if (right == null)
                throw new FaultException<UserInvalidId>(new UserInvalidId(), "Unknown id.");
            return right;
        }

        private RightContainer FindOrAddRight(string rightName)
        {
            RightContainer right = rights.FirstOrDefault(r => r.RightName == rightName);
            if (right == null)
            {
                right = new RightContainer(Guid.NewGuid(), rightName, rightName.Substring(0, Math.Max(0, rightName.LastIndexOf('.'))));
                rights.Add(right);
            }
            return right;
        }

        /// <summary>
        /// Refuses an empty name, or one that an item other than the renamed one already has.
        /// </summary>
        private static void CheckName<T>(List<T> items, T renamed, string name, string reason) where T : Entity
        {
            if (String.IsNullOrEmpty(name) || items.Any(i => i != renamed && i.Name == name))
                throw new FaultException<UserInvalidLogin>(new UserInvalidLogin(), reason);
        }

        private static string CheckPassword(string hash)
        {
            if (String.IsNullOrEmpty(hash))
                throw new FaultException<UserInvalidPassword>(new UserInvalidPassword(), "The password is empty.");
            return hash;
        }

        private static GroupContainer ToContainer(Group group, bool isAssigned)
        {
            return new GroupContainer(group.Id, group.Name, group.Description, isAssigned);
        }

        private static RoleContainer ToContainer(Role role, bool isAssigned)
        {
            return new RoleContainer(role.Id, role.Name, role.Description, isAssigned);
        }

        /// <summary>
        /// Personal data goes in and out as a copy, as over the wire, so a client editing its
        /// object changes nothing here until it sends it.
        /// </summary>
        private static T Copy<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        #endregion
    }
}
