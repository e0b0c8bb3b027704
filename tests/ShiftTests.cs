/*
 * Loads the shift members through ShiftManagementConnector, which receives a delegate that reads
 * the logged-in user's data from the GUI connector. The test checks that three known names come
 * back with three distinct ids.
 */
using System.Linq;
using Belvatia.MelriRio.Common.Contract.ShiftManagement;
using Belvatia.MelriRio.Common.Presentation.UserAccess;
using Xunit;

namespace Belvatia.MelriRio.Common.Tests
{
    public class ShiftTests
    {
        [Fact]
        public void ConnectorGetsTheShiftMembersOfTheServer()
        {
            var connector = new ShiftManagementConnector(() => GuiAuthenticationConnector.Instance.GetConnector().GetLoggedUserData());

            var members = connector.GetAllShiftMembers();

            Assert.Equal(new[] { "Anna Berg", "Jonas Keller", "Mira Sommer" }, members.Select(m => m.Name));
            Assert.Equal(3, members.Select(m => m.Id).Distinct().Count());
        }
    }
}
