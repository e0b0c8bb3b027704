/*
 * Builds a tree of Domain nodes from the rights the authentication connector returns, and
 * registers the constant right names of the nested Domains classes, found by reflection. Each
 * right's DomainPath is split on dots, and any node missing on the way is created. The Domain and
 * Right classes are private, so callers see only IDomain and IRight. It also composes the names of
 * rights on EMS items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belvatia.MelriRio.Common.Contract.Authentication;

namespace Belvatia.MelriRio.Common.Security.Domains
{
    /// <summary>
    /// The rights of the client programs and the tree of the rights the authentication service knows.
    /// A right is its full name: the path of its domain, a dot and its own name.
    /// </summary>
    public static class DomainHelper
    {
        #region Domains

        /// <summary>
        /// RegisterDomainsInService sends every const string in these nested classes. Their values
        /// follow the class nesting only by hand, and nothing checks that they match.
        /// </summary>
        public static class Domains
        {
            public static class Authentication
            {
                public static class UserManagement
                {
                    public const string CreateUser = "Authentication.UserManagement.CreateUser";
                    public const string ModifyUser = "Authentication.UserManagement.ModifyUser";
                    public const string ChangeUserGroups = "Authentication.UserManagement.ChangeUserGroups";
                    public const string UserPersonalData = "Authentication.UserManagement.UserPersonalData";
                }

                public static class GroupsManagement
                {
                    public const string CreateGroup = "Authentication.GroupsManagement.CreateGroup";
                    public const string ModifyGroup = "Authentication.GroupsManagement.ModifyGroup";
                }

                public static class RolesManagement
                {
                    public const string CreateRole = "Authentication.RolesManagement.CreateRole";
                    public const string ModifyRole = "Authentication.RolesManagement.ModifyRole";
                }
            }
        }

        #endregion

        /// <summary>
        /// The tree of every right the service knows, each right in the domain its path names.
        /// </summary>
        public static IDomain GetDynamicDomains(AuthenticationConnector connector)
        {
            // The root has an empty name and path, so Child gives top-level nodes their bare name
            // as the path, with no leading dot.
            var root = new Domain(string.Empty, string.Empty);
            foreach (RightContainer right in connector.GetAllRights())
            {
                Domain domain = root;
                // RemoveEmptyEntries skips doubled or edge dots, and an empty DomainPath leaves
                // the right on the root. For example, "Authentication.UserManagement" walks root,
                // then Authentication, then UserManagement.
                foreach (string name in right.DomainPath.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    domain = domain.Child(name);
                }
                // Nodes are reused across rights, but rights are not deduplicated, so a right that
                // arrives twice is listed twice.
                domain.Rights.Add(new Right(right));
            }
            return root;
        }

        /// <summary>
        /// Registers every right of Domains with the service.
        /// </summary>
        public static void RegisterDomainsInService(AuthenticationConnector connector)
        {
            // Each call sends every name again.
            foreach (string right in RightNames(typeof(Domains)))
            {
                connector.RegisterRight(right);
            }
        }

        /// <summary>
        /// The right on an EMS item (fullName), e.g. "Ems.Plant.Tank1.Level.Edit"; no suffix gives
        /// "Ems.Plant.Tank1.Level".
        /// </summary>
        public static string CreateEmsDynamicRightName(string fullName, string suffix)
        {
            // A null suffix and an empty suffix give the same result.
            return String.IsNullOrEmpty(suffix) ? "Ems." + fullName : String.Format("Ems.{0}.{1}", fullName, suffix);
        }

        private static IEnumerable<string> RightNames(Type domain)
        {
            // GetFields yields the public fields, here the const strings, and the cast needs each
            // of them to be a string. Nested classes are walked recursively, and Domains itself
            // adds only its descendants' names.
            return domain.GetFields().Select(f => (string)f.GetValue(null))
                .Concat(domain.GetNestedTypes().SelectMany(RightNames));
        }

        #region Domain, Right

        private class Domain : IDomain
        {
            private readonly string name;
            private readonly string path;
            /// <summary>
            /// Children are found by a linear, case-sensitive search on name.
            /// </summary>
            private readonly List<Domain> children = new List<Domain>();

            public Domain(string name, string path)
            {
                this.name = name;
                this.path = path;
                Rights = new List<IRight>();
            }

            public List<IRight> Rights { get; private set; }

            public Domain Child(string childName)
            {
                Domain child = children.FirstOrDefault(c => c.name == childName);
                if (child == null)
                {
                    // For example, under "Authentication" the child "UserManagement" gets the path
                    // "Authentication.UserManagement".
                    child = new Domain(childName, path.Length == 0 ? childName : path + "." + childName);
                    children.Add(child);
                }
                return child;
            }

            public string GetName()
            {
                return name;
            }

            public string GetPath()
            {
                return path;
            }

            public IEnumerable<IDomain> GetChildren()
            {
                // Returns the list itself rather than a copy.
                return children;
            }

            public IEnumerable<IRight> GetLocalRights()
            {
                return Rights;
            }
        }

        private class Right : IRight
        {
            private readonly RightContainer right;

            public Right(RightContainer right)
            {
                this.right = right;
            }

            public Guid GetId()
            {
                return right.RightId;
            }

            public string GetDetailedName()
            {
                return right.RightName;
            }
        }

        #endregion
    }
}
