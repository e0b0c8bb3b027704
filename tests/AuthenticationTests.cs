/*
 * Exercises sign-in, user, group, role and password handling through the shared
 * GuiAuthenticationConnector singleton and the AuthenticationConnector it hands out. SignIn logs
 * in with an MD5-hashed password and stores the result as the GUI's logged user. Later calls
 * either pass that session explicitly or go through the connector. CreateUser gives each new
 * account its own name as password, so a test can sign in as it right away. The singleton's state
 * outlives each test, and most tests end with Logoff. Each test creates users under names no other
 * test uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using Belvatia.MelriRio.Common.Contract;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.FaultContract;
using Belvatia.MelriRio.Common.Presentation.UserAccess;
using Belvatia.MelriRio.Common.Security.Domains;
using Xunit;
using Rights = Belvatia.MelriRio.Common.Security.Domains.DomainHelper.Domains.Authentication;

namespace Belvatia.MelriRio.Common.Tests
{
    public class AuthenticationTests
    {
        /// <summary>
        /// One instance serves every test, so the signed-in user is whatever the last SignIn or
        /// Logoff left.
        /// </summary>
        private static readonly GuiAuthenticationConnector Gui = GuiAuthenticationConnector.Instance;

        /// <summary>
        /// Fetched from the GUI on each access rather than kept in a field.
        /// </summary>
        internal static AuthenticationConnector Connector
        {
            get { return Gui.GetConnector(); }
        }

        /// <summary>
        /// Lower-case hex of the MD5 of the ASCII bytes, two digits per byte, so the 16 hash bytes
        /// give a 32-character string; login and user creation both take the password in this form.
        /// </summary>
        private static string Hash(string password)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(password)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// LoggedUserData is assigned only when Login returns, so a refused sign-in leaves the
        /// previous user's data in place.
        /// </summary>
        internal static Guid SignIn(string name, string password)
        {
            Gui.LoggedUserData = Gui.Login(new LoginInput { ClientType = ClientType.CustomerApplication, UserName = name, UserHashedPassword = Hash(password) });
            return Gui.LoggedUserData.SessionId;
        }

        private static Guid CreateUser(Guid session, string name)
        {
            // The password is the hash of the name, which is why SignIn("carl", "carl") and the
            // like succeed; the id is then looked up by name in the full user list.
            Connector.CreateUser(new CreateUserInput { CurrentUserSession = session, UserName = name, UserPassword = Hash(name) });
            return Connector.GetAllUsers().Single(u => u.UserName == name).UserId;
        }

        [Fact]
        public void StartingAccountSignsInWithEveryRightAndLogoffTakesThemAway()
        {
            // The starting account, signed in with admin as both name and password.
            SignIn("admin", "admin");

            Assert.True(Gui.IsUserLoggedIn);
            Assert.Equal("admin", Gui.LoggedUserName);
            Assert.True(Gui.HasRight(Rights.UserManagement.CreateUser));
            // Even a dynamic EMS right built from an item path and an action is granted to this
            // account.
            Assert.True(Gui.HasRight(DomainHelper.CreateEmsDynamicRightName("Plant.Tank1.Level", "Edit")));

            Gui.Logoff();
            Assert.False(Gui.IsUserLoggedIn);
            Assert.False(Gui.HasRight(Rights.UserManagement.CreateUser));
        }

        [Fact]
        public void SignInRefusesWrongPasswordUnknownNameAndLockedUser()
        {
            // A wrong password and an unknown name give different faults, while a locked user,
            // below, gets the same fault as an unknown name.
            Assert.Throws<FaultException<UserInvalidPassword>>(() => SignIn("admin", "wrong"));
            Assert.Throws<FaultException<UserInvalidLogin>>(() => SignIn("nobody", "admin"));

            Guid session = SignIn("admin", "admin");
            Guid carl = CreateUser(session, "carl");
            // carl's password is still right, so the lock alone causes the refusal that follows.
            Connector.LockUser(new StandardInput { CurrentUserSession = session, EntityId = carl });
            Assert.Throws<FaultException<UserInvalidLogin>>(() => SignIn("carl", "carl"));
            Gui.Logoff();
        }

        [Fact]
        public void CreatedUserIsListedLockedAndDeleted()
        {
            Guid session = SignIn("admin", "admin");
            var dora = new StandardInput { CurrentUserSession = session, EntityId = CreateUser(session, "dora") };

            Connector.LockUser(dora);
            Assert.True(Connector.GetAllUsers().Single(u => u.UserName == "dora").IsLocked);
            Connector.DeleteUser(dora);
            Assert.DoesNotContain(Connector.GetAllUsers(), u => u.UserName == "dora");

            // Deleting an id that is already gone is refused with UserInvalidId.
            Assert.Throws<FaultException<UserInvalidId>>(() => Connector.DeleteUser(dora));
            // A name already taken, here the starting account's, is refused with UserInvalidLogin
            // rather than created twice.
            Assert.Throws<FaultException<UserInvalidLogin>>(() => CreateUser(session, "admin"));
            // A user with no password at all is refused with UserInvalidPassword.
            Assert.Throws<FaultException<UserInvalidPassword>>(() => Connector.CreateUser(new CreateUserInput { CurrentUserSession = session, UserName = "emil" }));
            Gui.Logoff();
        }

        [Fact]
        public void RightGivenToRoleOfGroupReachesItsUsersOnlyWhileTheyAreIn()
        {
            Guid session = SignIn("admin", "admin");
            // Done before the dynamic domains are read below, where the right's id and its
            // domain's path are taken from them.
            DomainHelper.RegisterDomainsInService(Connector);
            Guid anna = CreateUser(session, "anna");
            CreateUser(session, "bert");
            IDomain groupsDomain = DomainHelper.GetDynamicDomains(Connector).GetChildren().Single(d => d.GetName() == "Authentication")
                .GetChildren().Single(d => d.GetName() == "GroupsManagement");
            // The right's id, its detailed name and its domain's path together form the
            // RightContainer given to the role.
            IRight createGroup = groupsDomain.GetLocalRights().Single(r => r.GetDetailedName() == Rights.GroupsManagement.CreateGroup);
            // anna is put in the group at creation; bert stays outside it, so the role reaches
            // only anna, and only through the group.
            Connector.CreateGroup(new CreateGroupInput { CurrentUserSession = session, GroupName = "Planning", UserList = new List<Guid> { anna }, RoleList = new List<Guid>() });
            Guid planning = Connector.GetAllGroups().GroupList.Single(g => g.GroupName == "Planning").GroupId;
            Connector.CreateRole(new CreateRoleInput { CurrentUserSession = session, RoleName = "Planner", GroupList = new List<Guid> { planning }, RightList = new List<Guid>() });
            // Mapping the right to true grants it to the role.
            Connector.ChangeRoleRights(new ChangeRoleRightsInput
            {
                CurrentUserSession = session,
                EntityId = Connector.GetAllRoles().RoleList.Single(r => r.RoleName == "Planner").RoleId,
                RoleRightsList = new Dictionary<RightContainer, bool> { { new RightContainer(createGroup.GetId(), createGroup.GetDetailedName(), groupsDomain.GetPath()), true } }
            });

            SignIn("anna", "anna");
            Assert.True(Gui.HasRight(Rights.GroupsManagement.CreateGroup));
            Assert.False(Gui.HasRight(Rights.RolesManagement.CreateRole));
            // Unlike admin, anna lacks even the dynamic EMS right with an empty action.
            Assert.False(Gui.HasRight(DomainHelper.CreateEmsDynamicRightName("Plant.Tank1.Level", string.Empty)));
            SignIn("bert", "bert");
            Assert.False(Gui.HasRight(Rights.GroupsManagement.CreateGroup));

            session = SignIn("admin", "admin");
            // The single entry for Planning carries false as its last argument, and the check
            // below shows anna is then in no assigned group.
            Connector.ChangeUserGroups(new ChangeUserGroupsInput { CurrentUserSession = session, UserId = anna, UserGroupList = new List<GroupContainer> { new GroupContainer(planning, "Planning", null, false) } });
            Assert.DoesNotContain(Connector.GetUserGroups(new StandardInput { CurrentUserSession = session, EntityId = anna }).UserGroupList, g => g.IsAssigned);
            // A new sign-in, so the assertion covers what anna gets at login after leaving the
            // group.
            SignIn("anna", "anna");
            Assert.False(Gui.HasRight(Rights.GroupsManagement.CreateGroup));
            Gui.Logoff();
        }

        [Fact]
        public void OwnPasswordChangesAfterTheOldOneIsCheckedOnAConnectorOfItsOwn()
        {
            CreateUser(SignIn("admin", "admin"), "gerd");
            Guid session = SignIn("gerd", "gerd");

            // As ChangeMyPasswordViewModel does it: the check signs in and off on its own connector.
            var check = new AuthenticationConnector();
            // Built from the GUI's signed-in name, so the check runs against the user who is
            // currently signed in.
            Func<string, LoginInput> old = p => new LoginInput { ClientType = ClientType.CustomerApplication, UserName = Gui.LoggedUserName, UserHashedPassword = Hash(p) };
            Assert.Throws<FaultException<UserInvalidPassword>>(() => check.Login(old("wrong")));
            check.Login(old("gerd"));
            check.Logoff();
            Connector.ChangePassword(new ChangePasswordInput { CurrentUserSession = session, UserName = Gui.LoggedUserName, UserNewPassword = Hash("secret") });

            // Shows that the GUI session still works after the check connector logged off.
            Assert.NotEmpty(Connector.GetAllUsers());
            Gui.Logoff();
            // After the change the old password is refused and the new one accepted.
            Assert.Throws<FaultException<UserInvalidPassword>>(() => SignIn("gerd", "gerd"));
            SignIn("gerd", "secret");
            Gui.Logoff();
        }

        [Fact]
        public void CallWithSessionEndedByLogoffIsRefused()
        {
            Guid session = SignIn("admin", "admin");
            // Read before Logoff.
            Guid admin = Gui.LoggedUserData.UserId;
            Gui.Logoff();

            // The ended session is refused both when passed explicitly and for GetAllUsers, which
            // takes no session argument here.
            Assert.Throws<FaultException<InvalidSessionId>>(() => Connector.GetUserGroups(new StandardInput { CurrentUserSession = session, EntityId = admin }));
            Assert.Throws<FaultException<InvalidSessionId>>(() => Connector.GetAllUsers());
        }
    }
}
