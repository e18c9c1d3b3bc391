/*
 * Tests the role provider that DataServiceFixture.Roles returns for each application path,
 * creating users through membership first, since assigning an unknown user throws
 * ArgumentException. Dotted role names form a hierarchy: creating "ops.night" also creates "ops",
 * deleting "staff" removes "staff.lead", and a user added only to "crew.deck" also reports "crew"
 * and is listed among the users in "crew". Refused requests throw ProviderException or
 * ArgumentException and leave the existing role in place.
 */
using System;
using System.Configuration.Provider;
using Xunit;

namespace Security.Tests
{
	[Collection("data service")]
	public class RoleTests
	{
		static void CreateUsers(string app, params string[] names)
		{
			var membership = DataServiceFixture.Membership(app);
			foreach (var name in names)
				DataServiceFixture.CreateUser(membership, name);
		}

		[Fact]
		public void CreateRoleBuildsTheDottedHierarchy()
		{
			var roles = DataServiceFixture.Roles("/roles-create");
			roles.CreateRole("staff");
			roles.CreateRole("staff.lead");
			roles.CreateRole("ops.night");
			Assert.True(roles.RoleExists("staff.lead"));
			Assert.True(roles.RoleExists("ops"));
			Assert.False(roles.RoleExists("staff.night"));
			Assert.Equal(new[] { "ops", "ops.night", "staff", "staff.lead" }, Sorted(roles.GetAllRoles()));
			Assert.True(roles.DeleteRole("staff", false));
			Assert.False(roles.RoleExists("staff.lead"));
			Assert.Equal(new[] { "ops", "ops.night" }, Sorted(roles.GetAllRoles()));
		}

		[Fact]
		public void AddAndRemoveUsersInRoles()
		{
			CreateUsers("/roles-members", "nia", "ned", "oli");
			var roles = DataServiceFixture.Roles("/roles-members");
			roles.CreateRole("crew.deck");
			roles.AddUsersToRoles(new[] { "nia", "ned" }, new[] { "crew" });
			roles.AddUsersToRoles(new[] { "oli" }, new[] { "crew.deck" });
			Assert.Equal(new[] { "crew", "crew.deck" }, roles.GetRolesForUser("oli"));
			Assert.Equal(new[] { "ned", "nia", "oli" }, Sorted(roles.GetUsersInRole("crew")));
			Assert.True(roles.IsUserInRole("nia", "crew"));
			Assert.False(roles.IsUserInRole("nia", "crew.deck"));
			Assert.Equal(new[] { "nia" }, roles.FindUsersInRole("crew", "ni"));
			// A quote inside the search text matches nothing here, with no exception thrown.
			Assert.Empty(roles.FindUsersInRole("crew", "n\"i"));
			roles.RemoveUsersFromRoles(new[] { "nia" }, new[] { "crew" });
			Assert.False(roles.IsUserInRole("nia", "crew"));
			Assert.Empty(roles.GetRolesForUser("nia"));
		}

		[Fact]
		public void RoleRulesRefuseBadRequests()
		{
			CreateUsers("/roles-rules", "pam");
			var roles = DataServiceFixture.Roles("/roles-rules");
			roles.CreateRole("desk");
			roles.AddUsersToRoles(new[] { "pam" }, new[] { "desk" });
			// Passing true for the populated-role check refuses to delete "desk" while "pam"
			// belongs to it.
			Assert.Throws<ProviderException>(() => roles.DeleteRole("desk", true));
			Assert.True(roles.RoleExists("desk"));
			Assert.Throws<ProviderException>(() => roles.AddUsersToRoles(new[] { "pam" }, new[] { "missing" }));
			// A provider configured with writeExceptionsToEventLog set to "true" still throws for
			// the missing role.
			Assert.Throws<ProviderException>(() => DataServiceFixture.Roles("/roles-rules", "writeExceptionsToEventLog", "true").AddUsersToRoles(new[] { "pam" }, new[] { "missing" }));
			Assert.Throws<ProviderException>(() => roles.AddUsersToRoles(new[] { "pam" }, new[] { "" }));
			// A user name containing a comma is refused with ArgumentException.
			Assert.Throws<ArgumentException>(() => roles.AddUsersToRoles(new[] { "pam,bob" }, new[] { "desk" }));
			Assert.Throws<ArgumentException>(() => roles.AddUsersToRoles(new[] { "nobody" }, new[] { "desk" }));
		}

		/// <summary>
		/// Sorts the array in place, ordinally, and returns that same array.
		/// </summary>
		static string[] Sorted(string[] names)
		{
			Array.Sort(names, StringComparer.Ordinal);
			return names;
		}
	}
}
