/*
 * Drives the role, group, user and rights calls made by the user access pages, through the
 * connector shared from AuthenticationTests. Tests that sign in as admin end with Gui.Logoff. One
 * test installs a SynchronizationContext that queues posted callbacks, so the test decides when a
 * picker's background refresh is merged into its list, and it restores the previous context
 * afterwards. Server data is created under fresh names, and the asserts filter by those names
 * instead of comparing whole lists.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Authentication.FaultInfos;
using Belvatia.MelriRio.Common.Presentation.UserAccess;
using Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel;
using Belvatia.MelriRio.Common.Security.Domains;
using Xunit;
using Rights = Belvatia.MelriRio.Common.Security.Domains.DomainHelper.Domains.Authentication;

namespace Belvatia.MelriRio.Common.Tests
{
    /// <summary>
    /// The calls the role, rights tree and user rights pages make, through the connector against the stand-in.
    /// </summary>
    public class RightsTreeTests
    {
        /// <summary>
        /// Each test that signs in logs off through this singleton at its end.
        /// </summary>
        private static readonly GuiAuthenticationConnector Gui = GuiAuthenticationConnector.Instance;

        /// <summary>
        /// A property rather than a static field, so the connector is read from AuthenticationTests
        /// at each use instead of being captured once when this type initialises.
        /// </summary>
        private static AuthenticationConnector Connector
        {
            get { return AuthenticationTests.Connector; }
        }

        /// <summary>
        /// Flattens the role's RoleRightCollection into a map from right id to granted flag.
        /// ToDictionary throws on a repeated right id, so a duplicate entry fails the test here.
        /// For a deleted role, the call itself throws a fault, which the first test relies on.
        /// </summary>
        private static Dictionary<Guid, bool> RoleRights(Guid session, Guid role)
        {
            return Connector.GetRoleRights(new StandardInput { CurrentUserSession = session, EntityId = role }).RoleRightCollection.ToDictionary(p => p.Key.RightId, p => p.Value);
        }

        /// <summary>
        /// Domains are registered with the service before the dynamic tree is read. Single throws
        /// if Authentication or RolesManagement is missing or appears twice.
        /// </summary>
        private static IDomain RolesManagementDomain()
        {
            DomainHelper.RegisterDomainsInService(Connector);
            return DomainHelper.GetDynamicDomains(Connector).GetChildren().Single(d => d.GetName() == "Authentication")
                .GetChildren().Single(d => d.GetName() == "RolesManagement");
        }

        [Fact]
        public void RoleRightsFromTheTreeAreReadChangedRenamedAndTheRoleDeleted()
        {
            // Rights are picked by their detailed name from the Rights constants, so their ids
            // come from the server's tree rather than being fixed in the test.
            Guid session = AuthenticationTests.SignIn("admin", "admin");
            IDomain roles = RolesManagementDomain();
            Assert.Equal("Authentication.RolesManagement", roles.GetPath());
            IRight create = roles.GetLocalRights().Single(r => r.GetDetailedName() == Rights.RolesManagement.CreateRole);
            IRight modify = roles.GetLocalRights().Single(r => r.GetDetailedName() == Rights.RolesManagement.ModifyRole);

            // The new role starts with only CreateRole granted and no groups.
            Connector.CreateRole(new CreateRoleInput { CurrentUserSession = session, RoleName = "Auditor", GroupList = new List<Guid>(), RightList = new List<Guid> { create.GetId() } });
            Guid auditor = Connector.GetAllRoles().RoleList.Single(r => r.RoleName == "Auditor").RoleId;
            // Only the granted entries are compared, so rights listed with false do not count.
            Assert.Equal(new[] { create.GetId() }, RoleRights(session, auditor).Where(p => p.Value).Select(p => p.Key));

            // Both rights are sent: create set to false revokes it and modify set to true grants
            // it, which should leave only modify granted.
            Connector.ChangeRoleRights(new ChangeRoleRightsInput
            {
                CurrentUserSession = session,
                EntityId = auditor,
                RoleRightsList = new Dictionary<RightContainer, bool>
                {
                    { new RightContainer(create.GetId(), create.GetDetailedName(), roles.GetPath()), false },
                    { new RightContainer(modify.GetId(), modify.GetDetailedName(), roles.GetPath()), true }
                }
            });
            Assert.Equal(new[] { modify.GetId() }, RoleRights(session, auditor).Where(p => p.Value).Select(p => p.Key));

            Connector.ChangeRoleName(new ChangeRoleNameInput { CurrentUserSession = session, EntityId = auditor, RoleNewName = "Reviewer", RoleNewDescription = "Reads only" });
            // Matching on both the old id and the new name shows that the rename kept the id. The
            // description changes in the same call.
            Assert.Equal("Reads only", Connector.GetAllRoles().RoleList.Single(r => r.RoleId == auditor && r.RoleName == "Reviewer").Description);

            Connector.DeleteRole(new StandardInput { CurrentUserSession = session, EntityId = auditor });
            Assert.DoesNotContain(Connector.GetAllRoles().RoleList, r => r.RoleId == auditor);
            // Once the role is deleted, reading its rights raises a UserInvalidId fault rather
            // than returning an empty result.
            Assert.Throws<FaultException<UserInvalidId>>(() => RoleRights(session, auditor));
            Gui.Logoff();
        }

        /// <summary>
        /// Holds what a background worker posts back, as a window's dispatcher does, until the test runs it.
        /// </summary>
        private sealed class PostedCalls : SynchronizationContext
        {
            /// <summary>
            /// An unbounded queue of posted callbacks. Nothing here runs until Next hands a
            /// callback out and the test invokes it.
            /// </summary>
            private readonly BlockingCollection<Action> calls = new BlockingCollection<Action>();

            /// <summary>
            /// Post only wraps the callback together with its state, so the background work's
            /// continuation waits for the test.
            /// </summary>
            public override void Post(SendOrPostCallback callback, object state)
            {
                calls.Add(() => callback(state));
            }

            public Action Next()
            {
                Action call;
                // Waits up to 10 seconds for a post, so a picker that never posts fails here
                // instead of hanging the run.
                Assert.True(calls.TryTake(out call, 10000));
                return call;
            }
        }

        [Fact]
        public void PickersFollowAGroupAndARoleReplacedOnTheServer()
        {
            Guid session = AuthenticationTests.SignIn("admin", "admin");
            Connector.CreateGroup(new CreateGroupInput { CurrentUserSession = session, GroupName = "Inspectors", UserList = new List<Guid>(), RoleList = new List<Guid>() });
            Connector.CreateRole(new CreateRoleInput { CurrentUserSession = session, RoleName = "Inspector", GroupList = new List<Guid>(), RightList = new List<Guid>() });
            // The old context is kept so finally can put it back. PostedCalls is installed before
            // the pickers are created so that their posts land in its queue.
            SynchronizationContext previous = SynchronizationContext.Current;
            var posted = new PostedCalls();
            SynchronizationContext.SetSynchronizationContext(posted);
            try
            {
                var groupPicker = new ChooseGroupViewModel();
                var groups = groupPicker.AllGroups;
                // The first posted call is run at once, so each list holds the server data before
                // the test picks from it.
                posted.Next()();
                var rolePicker = new ChooseRoleViewModel();
                var roles = rolePicker.AllRoles;
                posted.Next()();
                GroupContainer inspectors = groups.Single(g => g.GroupName == "Inspectors");
                RoleContainer inspector = roles.Single(r => r.RoleName == "Inspector");

                // The group and role are replaced on the server after the pickers have loaded,
                // which leaves the held containers out of date.
                Connector.DeleteGroup(new StandardInput { CurrentUserSession = session, EntityId = inspectors.GroupId });
                Connector.CreateGroup(new CreateGroupInput { CurrentUserSession = session, GroupName = "Surveyors", UserList = new List<Guid>(), RoleList = new List<Guid>() });
                Connector.DeleteRole(new StandardInput { CurrentUserSession = session, EntityId = inspector.RoleId });
                Connector.CreateRole(new CreateRoleInput { CurrentUserSession = session, RoleName = "Surveyor", GroupList = new List<Guid>(), RightList = new List<Guid>() });
                groupPicker.UpdateAllGroups();
                // The merge callbacks are taken but held back, so the selections below are made on
                // the old lists.
                Action mergeGroups = posted.Next();
                rolePicker.UpdateAllRoles();
                Action mergeRoles = posted.Next();
                groupPicker.SelectedGroup = inspectors;
                rolePicker.SelectedRole = inspector;
                // Both the group and the role were created with no roles or rights, so their
                // detail lists are empty even though the selected entries are out of date.
                Assert.Empty(groupPicker.SelectedGroupRoles);
                Assert.Empty(rolePicker.SelectedRoleRights);
                // Running the held merges now applies the server changes to lists that already
                // have a selection.
                mergeGroups();
                mergeRoles();

                // Filtering to the two names shows that the merge removed the deleted group and
                // added the new one. Other groups in the list do not affect this assert.
                Assert.Equal(new[] { "Surveyors" }, groups.Select(g => g.GroupName).Where(n => n == "Inspectors" || n == "Surveyors"));
                Assert.Equal(new[] { "Surveyor" }, roles.Select(r => r.RoleName).Where(n => n == "Inspector" || n == "Surveyor"));
            }
            finally
            {
                // Restored even when an assert fails, so later code on this thread does not post
                // into the abandoned queue.
                SynchronizationContext.SetSynchronizationContext(previous);
                Gui.Logoff();
            }
        }

        [Fact]
        public void TickingAndUntickingADomainMarksOnlyTheRightsWhoseTickChanged()
        {
            IDomain roles = RolesManagementDomain();
            Guid create = roles.GetLocalRights().Single(r => r.GetDetailedName() == Rights.RolesManagement.CreateRole).GetId();
            // CheckedRightsId supplies the original ticks, here only CreateRole.
            // UpdateRootCheckedState then derives the domain's own tick from those ticks.
            var domain = new DomainsViewModel(roles) { CheckedRightsId = new List<Guid> { create } };
            domain.UpdateRootCheckedState();

            // Ticking the whole domain and then unticking it leaves every right unticked. Only
            // CreateRole, which was ticked at the start, ends up different; rights that were
            // unticked before and after are not marked.
            domain.IsChecked = true;
            domain.IsChecked = false;

            Assert.Equal(new[] { create }, domain.AllRights.Where(r => r.IsDifferentFromOriginal).Select(r => r.Id));
        }

        [Fact]
        public void GroupTickedForAUserIsTheOnlyOneAssigned()
        {
            Guid session = AuthenticationTests.SignIn("admin", "admin");
            // The password is given as 32 lowercase hex characters, the form the hashed-password
            // pattern accepts.
            Connector.CreateUser(new CreateUserInput { CurrentUserSession = session, UserName = "fritz", UserPassword = "0123456789abcdef0123456789abcdef" });
            Connector.CreateGroup(new CreateGroupInput { CurrentUserSession = session, GroupName = "Auditors", UserList = new List<Guid>(), RoleList = new List<Guid>() });
            var fritz = new StandardInput { CurrentUserSession = session, EntityId = Connector.GetAllUsers().Single(u => u.UserName == "fritz").UserId };

            // GetUserGroups also lists groups the user is not in, marked by IsAssigned, so the new
            // group shows up unassigned.
            GroupContainer auditors = Connector.GetUserGroups(fritz).UserGroupList.Single(g => g.GroupName == "Auditors");
            Assert.False(auditors.IsAssigned);
            auditors.IsAssigned = true;
            // Only the ticked container is sent. The next assert checks that the user ends up with
            // just Auditors assigned.
            Connector.ChangeUserGroups(new ChangeUserGroupsInput { CurrentUserSession = session, UserId = fritz.EntityId, UserGroupList = new List<GroupContainer> { auditors } });

            Assert.Equal(new[] { "Auditors" }, Connector.GetUserGroups(fritz).UserGroupList.Where(g => g.IsAssigned).Select(g => g.GroupName));
            Gui.Logoff();
        }
    }
}
