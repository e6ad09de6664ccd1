/*
 * Checks RoleAccessCache against a role tree deserialized from XML. Reaching a container or
 * control needs every permission on it and on the containers above it, and names match without
 * regard to case. Unlisted items are open unless the user is blocked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Sollavo.Util.Roles;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class RoleTests
	{
		const string ROLES = "<RoleAccess><ContainerItem Name='Admin' Permissions='ADMIN'>"
			+ "<ControlItem Name='Delete' Permissions='ADMIN,DELETE'/><ControlItem Name='View'/>"
			+ "<ContainerItem Name='Reports' Permissions='REPORTS'><ControlItem Name='Export'/></ContainerItem>"
			+ "</ContainerItem></RoleAccess>";

		/// <summary>
		/// Builds a fresh cache from ROLES with the given user permissions, super-user flag and
		/// blocked flag.
		/// </summary>
		static RoleAccessCache cache(bool superUser, bool blocked, params string[] permissions)
		{
			RoleAccess access = (RoleAccess)new XmlSerializer(typeof(RoleAccess)).Deserialize(new StringReader(ROLES));
			return new RoleAccessCache(new List<string>(permissions), access, superUser, blocked);
		}

		[Fact]
		public void AccessNeedsEveryInheritedPermission()
		{
			RoleAccessCache admin = cache(false, false, "ADMIN");
			Assert.True(admin.HasAccess("Admin"));
			Assert.True(admin.HasAccess("admin", "view"));
			// Delete also lists DELETE, and Export sits under Reports, which needs REPORTS, so
			// ADMIN alone fails both; View lists nothing and only inherits ADMIN.
			Assert.False(admin.HasAccess("Admin", "Delete"));
			Assert.False(admin.HasAccess("Admin/Reports", "Export"));
			Assert.True(admin.HasAccess("Unlisted"));

			Assert.True(cache(false, false, "ADMIN", "DELETE", "REPORTS").HasAccess("Admin/Reports", "Export"));
			// A super user passes with no permissions, but a blocked one is refused even an
			// unlisted item.
			Assert.True(cache(true, false).HasAccess("Admin", "Delete"));
			Assert.False(cache(true, true, "ADMIN").HasAccess("Unlisted"));
		}
	}
}
