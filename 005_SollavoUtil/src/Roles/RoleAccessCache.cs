using System;
using System.Collections.Generic;

namespace Sollavo.Util.Roles
{
	/// <summary>
	/// A cache of the access results for the logged in user
	/// </summary>
	public class RoleAccessCache
	{
		private RoleAccess m_roleAccessConfig;
		private List<string> m_adminUserPermissions;
		private Dictionary<string, bool> m_roleHasAccess = new Dictionary<string, bool>();
		private bool m_loggedInUserIsSuperuser;
		private bool m_loggedInUserIsBlocked;

		public RoleAccessCache(List<string> adminUserPermissions, RoleAccess roleAccessConfig, bool loggedInUserIsSuperUser, bool isBlockedUser)
		{
			m_adminUserPermissions = adminUserPermissions;
			m_roleAccessConfig = roleAccessConfig;
			m_loggedInUserIsSuperuser = loggedInUserIsSuperUser;
			m_loggedInUserIsBlocked = isBlockedUser;
		}

		public bool HasAccess(string controlName)
		{
			return HasAccess(controlName, null);
		}

		/// <summary>
		/// The result is cached per qualified name for the life of this object, so permission
		/// changes need a new cache.
		/// </summary>
		public bool HasAccess(string pageName, string controlName)
		{
			string qualifiedName = pageName;

			// A blocked user is refused before any lookup, even a superuser.
			if (m_loggedInUserIsBlocked)
				return false;

			if (!string.IsNullOrEmpty(controlName))
			{
				qualifiedName = pageName + RoleAccess.QUALIFIER + controlName;
			}
			// Keyed by the qualified name itself, so each name has its own cached answer.
			if (!m_roleHasAccess.ContainsKey(qualifiedName))
			{
				BaseRoleItem roleItem = m_roleAccessConfig.Find(qualifiedName);

				// if there is no role item, then no access restrictions - give access
				// superuser - have all rights as well
				bool hasAccess = true;
				// Access needs every permission of the item; no item, or a superuser, means
				// access.
				if (roleItem != null && !m_loggedInUserIsSuperuser)
				{
					foreach (string permission in roleItem.Permissions)
					{
						if (!m_adminUserPermissions.Contains(permission))
						{
							hasAccess = false;
							break;
						}
					}
				}
				m_roleHasAccess.Add(qualifiedName, hasAccess);
			}
			return m_roleHasAccess[qualifiedName];
		}
	}
}
