/*
 * Drives AspNetMembershipProvider through the shared data service, one test per group of
 * membership operations. Each test uses its own application name, and exact counts such as the
 * total of 3 in GetAllUsersAndFindUsersPage rely on users of other application names staying out
 * of the results.
 */
using System;
using System.Configuration.Provider;
using System.Linq;
using System.Web.Security;
using Xunit;

namespace Security.Tests
{
	[Collection("data service")]
	public class MembershipTests
	{
		[Fact]
		public void CreateUserThenValidateUser()
		{
			var provider = DataServiceFixture.Membership("/membership-create");
			var user = DataServiceFixture.CreateUser(provider, "ann");
			Assert.Equal("ann", user.UserName);
			// One wrong password stays below the lockout threshold of 3, and an unknown user gives
			// false rather than an exception.
			Assert.True(provider.ValidateUser("ann", "secret1"));
			Assert.False(provider.ValidateUser("ann", "wrong12"));
			Assert.False(provider.ValidateUser("nobody", "secret1"));
		}

		[Fact]
		public void GetUserByNameAndKeyAndNameByEmail()
		{
			var provider = DataServiceFixture.Membership("/membership-get");
			var key = DataServiceFixture.CreateUser(provider, "bob").ProviderUserKey;
			Assert.Equal(key, provider.GetUser("bob", false).ProviderUserKey);
			Assert.Equal("bob", provider.GetUser(key, false).UserName);
			Assert.Equal("bob", provider.GetUserNameByEmail("bob@example.org"));
			Assert.Null(provider.GetUser("nobody", false));
			MembershipCreateStatus status;
			// The quoted local part with a space checks that quotes survive storage and matching,
			// both as a whole address and as the substring "\"cy lee\"".
			provider.CreateUser("cy", "secret1", "\"cy lee\"@example.org", null, null, true, null, out status);
			Assert.Equal(MembershipCreateStatus.Success, status);
			Assert.Equal("cy", provider.GetUserNameByEmail("\"cy lee\"@example.org"));
			int total;
			Assert.Equal(new[] { "cy" }, provider.FindUsersByEmail("\"cy lee\"", 0, 10, out total).Cast<MembershipUser>().Select(u => u.UserName));
		}

		[Fact]
		public void GetAllUsersAndFindUsersPage()
		{
			var provider = DataServiceFixture.Membership("/membership-list");
			foreach (var name in new[] { "carl", "cora", "dan" })
				DataServiceFixture.CreateUser(provider, name);
			int total;
			// Pages are zero-based and total counts all users, not just the page: page 0 of size 2
			// gives carl and cora, page 1 gives dan. The asserts expect the users in name order.
			var first = provider.GetAllUsers(0, 2, out total);
			Assert.Equal(3, total);
			Assert.Equal(new[] { "carl", "cora" }, first.Cast<MembershipUser>().Select(u => u.UserName));
			Assert.Equal(new[] { "dan" }, provider.GetAllUsers(1, 2, out total).Cast<MembershipUser>().Select(u => u.UserName));
			// Here total counts only the matches, 2 of the 3 users.
			Assert.Equal(new[] { "carl", "cora" }, provider.FindUsersByName("c", 0, 10, out total).Cast<MembershipUser>().Select(u => u.UserName));
			Assert.Equal(2, total);
			// The "@" ties the match to the part before the domain.
			Assert.Equal(new[] { "dan" }, provider.FindUsersByEmail("dan@", 0, 10, out total).Cast<MembershipUser>().Select(u => u.UserName));
		}

		[Fact]
		public void GetNumberOfUsersOnlineCountsRecentActivity()
		{
			var provider = DataServiceFixture.Membership("/membership-online");
			Assert.Equal(0, provider.GetNumberOfUsersOnline());
			DataServiceFixture.CreateUser(provider, "eve");
			// Passing true marks eve as active, and the count then includes her.
			provider.GetUser("eve", true);
			Assert.Equal(1, provider.GetNumberOfUsersOnline());
		}

		[Fact]
		public void UpdateUserStoresEmailAndComment()
		{
			var provider = DataServiceFixture.Membership("/membership-update");
			var user = DataServiceFixture.CreateUser(provider, "fay");
			// gil exists so that reusing gil's address below is refused, because
			// requiresUniqueEmail is true.
			DataServiceFixture.CreateUser(provider, "gil");
			user.Email = "fay@example.com";
			user.Comment = "note";
			provider.UpdateUser(user);
			var stored = provider.GetUser("fay", false);
			Assert.Equal("fay@example.com", stored.Email);
			Assert.Equal("note", stored.Comment);
			user.Email = "gil@example.org";
			Assert.Throws<NotSupportedException>(() => provider.UpdateUser(user));
			user.Email = "\"fay lee\"@example.com";
			provider.UpdateUser(user);
			Assert.Equal("\"fay lee\"@example.com", provider.GetUser("fay", false).Email);
			// Updating through a provider with another application name is only expected not to
			// throw; its effect is not checked.
			DataServiceFixture.Membership("/membership-update-other").UpdateUser(user);
		}

		[Fact]
		public void ChangePasswordAndQuestionAndAnswer()
		{
			// With question and answer required, ResetPassword needs the current answer.
			var provider = DataServiceFixture.Membership("/membership-change", "requiresQuestionAndAnswer", "true");
			DataServiceFixture.CreateUser(provider, "hal", "pet?", "cat");
			Assert.False(provider.ChangePassword("hal", "wrong12", "secret2"));
			Assert.True(provider.ChangePassword("hal", "secret1", "secret2"));
			Assert.True(provider.ValidateUser("hal", "secret2"));
			Assert.True(provider.ChangePasswordQuestionAndAnswer("hal", "secret2", "town?", "rome"));
			Assert.Equal("town?", provider.GetUser("hal", false).PasswordQuestion);
			// After the change the old answer "cat" is refused and only "rome" works; the returned
			// generated password must then validate.
			Assert.Throws<ProviderException>(() => provider.ResetPassword("hal", "cat"));
			var reset = provider.ResetPassword("hal", "rome");
			Assert.True(provider.ValidateUser("hal", reset));
		}

		[Fact]
		public void GetPasswordOnlyWhereTheFormatAllowsIt()
		{
			var clear = DataServiceFixture.Membership("/membership-clear", "passwordFormat", "Clear", "enablePasswordRetrieval", "true");
			DataServiceFixture.CreateUser(clear, "ida");
			Assert.Equal("secret1", clear.GetPassword("ida", null));
			Assert.True(clear.ValidateUser("ida", "secret1"));
			var hashed = DataServiceFixture.Membership("/membership-hashed", "enablePasswordRetrieval", "true");
			DataServiceFixture.CreateUser(hashed, "jon");
			// A hashed password cannot be returned even with retrieval enabled.
			Assert.Throws<ProviderException>(() => hashed.GetPassword("jon", null));
			// Same application, but retrieval keeps its default of false, which gives
			// NotSupportedException instead.
			Assert.Throws<NotSupportedException>(() => DataServiceFixture.Membership("/membership-hashed").GetPassword("jon", null));
			var encrypted = DataServiceFixture.Membership("/membership-encrypted", "passwordFormat", "Encrypted", "enablePasswordRetrieval", "true", "requiresQuestionAndAnswer", "true");
			DataServiceFixture.CreateUser(encrypted, "ivo", "pet?", "cat");
			// An encrypted password is returned only with the right answer; "dog" gives
			// MembershipPasswordException.
			Assert.Equal("secret1", encrypted.GetPassword("ivo", "cat"));
			Assert.Throws<MembershipPasswordException>(() => encrypted.GetPassword("ivo", "dog"));
		}

		[Fact]
		public void WrongPasswordsLockOutUntilUnlocked()
		{
			var provider = DataServiceFixture.Membership("/membership-lock");
			DataServiceFixture.CreateUser(provider, "kim");
			// Three failures reach maxInvalidPasswordAttempts 3 within the 10-minute window, after
			// which even the right password fails until UnlockUser.
			for (var i = 0; i < 3; i++)
				Assert.False(provider.ValidateUser("kim", "wrong12"));
			Assert.True(provider.GetUser("kim", false).IsLockedOut);
			Assert.False(provider.ValidateUser("kim", "secret1"));
			Assert.True(provider.UnlockUser("kim"));
			Assert.True(provider.ValidateUser("kim", "secret1"));
		}

		[Fact]
		public void DeleteUserRemovesTheMemberAndItsRelatedData()
		{
			var provider = DataServiceFixture.Membership("/membership-delete");
			// All three providers share one application name so the role and the profile belong to
			// the same user lea.
			var roles = DataServiceFixture.Roles("/membership-delete");
			var profiles = DataServiceFixture.Profiles("/membership-delete");
			DataServiceFixture.CreateUser(provider, "lea");
			roles.CreateRole("team");
			roles.AddUsersToRoles(new[] { "lea" }, new[] { "team" });
			ProfileTests.SetProfile(profiles, "lea", "red", 1);
			// true asks for related data to be deleted too. The cutoff one minute ahead counts
			// every profile active before then, so 0 means no profile of lea remains.
			Assert.True(provider.DeleteUser("lea", true));
			int total;
			Assert.Empty(provider.GetAllUsers(0, 10, out total));
			Assert.False(provider.ValidateUser("lea", "secret1"));
			Assert.Empty(roles.GetUsersInRole("team"));
			Assert.Equal(0, profiles.GetNumberOfInactiveProfiles(System.Web.Profile.ProfileAuthenticationOption.All, DateTime.UtcNow.AddMinutes(1)));
		}

		[Fact]
		public void CreateUserRefusesDuplicates()
		{
			var provider = DataServiceFixture.Membership("/membership-duplicate");
			DataServiceFixture.CreateUser(provider, "max");
			MembershipCreateStatus status;
			// A new address with a taken name gives DuplicateUserName; a new name with a taken
			// address gives DuplicateEmail, and both return null.
			Assert.Null(provider.CreateUser("max", "other12", "other@example.org", null, null, true, null, out status));
			Assert.Equal(MembershipCreateStatus.DuplicateUserName, status);
			Assert.Null(provider.CreateUser("moe", "secret1", "max@example.org", null, null, true, null, out status));
			Assert.Equal(MembershipCreateStatus.DuplicateEmail, status);
		}
	}
}
