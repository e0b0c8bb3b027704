using System;

namespace Belvatia.MelriRio.Common.Security.Domains
{
    /// <summary>
    /// A right of the rights tree.
    /// </summary>
    public interface IRight
    {
        Guid GetId();

        string GetDetailedName();
    }
}
