using System.Collections.Generic;

namespace Belvatia.MelriRio.Common.Security.Domains
{
    /// <summary>
    /// A node of the rights tree: its sub-domains and the rights it holds itself.
    /// </summary>
    public interface IDomain
    {
        string GetName();

        string GetPath();

        IEnumerable<IDomain> GetChildren();

        IEnumerable<IRight> GetLocalRights();
    }
}
