// Stand-in for the market-data API server: one user of data/users.txt.
using System;
using System.Collections.Generic;

namespace TalvelixApiServer
{
    public class UserAccount
    {
        public string Name;
        public string Password;
        public string Email;
        public string ClientType;
        public bool ClientDataVisibility;
        public List<string> Permissions = new List<string>();
        public List<string> MayEmulate = new List<string>();
        /// <summary>
        /// getData calls allowed per login; 0 = no limit.
        /// </summary>
        public int QueryLimit;

        /// <summary>
        /// The empty category (data without a category) is held by every user.
        /// </summary>
        public bool HasPermission(string category)
        {
            if (string.IsNullOrEmpty(category))
            {
                return true;
            }
            return Permissions.Exists(p => string.Equals(p, category.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public bool CanEmulate(string userName)
        {
            return MayEmulate.Exists(u => string.Equals(u, userName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
