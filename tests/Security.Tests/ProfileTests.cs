/*
 * Checks the profile provider against the shared "data service" collection, giving each test its
 * own application path. WithColors creates each named user through the membership provider for
 * that path, then saves a profile with FavoriteColor set to the user name plus "-green" and Visits
 * set to 7. The tests read those values back, page and search through the profiles, measure
 * inactivity against a cutoff time, and delete by name, by info or by inactivity. Names sorts
 * returned user names ordinally, so assertions do not depend on the order the provider returns
 * them in.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web.Profile;
using Galrilix.Web.Security;
using Xunit;

namespace Security.Tests
{
	[Collection("data service")]
	public class ProfileTests
	{
		static SettingsContext Context(string user)
		{
			// A null user gives IsAuthenticated false; every user in these tests is non-null, so
			// all their profiles are stored as authenticated.
			return new SettingsContext { { "UserName", user }, { "IsAuthenticated", user != null } };
		}

		static SettingsPropertyCollection Properties()
		{
			// Both properties are serialized as strings and neither is read-only; Visits has the
			// default "0" and FavoriteColor has no default.
			return new SettingsPropertyCollection {
				new SettingsProperty("FavoriteColor", typeof(string), null, false, null, SettingsSerializeAs.String, new SettingsAttributeDictionary(), false, false),
				new SettingsProperty("Visits", typeof(int), null, false, "0", SettingsSerializeAs.String, new SettingsAttributeDictionary(), false, false)
			};
		}

		static AspNetProfileProvider WithColors(string app, params string[] users)
		{
			var membership = DataServiceFixture.Membership(app);
			var profiles = DataServiceFixture.Profiles(app);
			foreach (var user in users)
			{
				DataServiceFixture.CreateUser(membership, user);
				// For "quin" this stores "quin-green" with 7 visits, which the first test asserts.
				SetProfile(profiles, user, user + "-green", 7);
			}
			return profiles;
		}

		internal static void SetProfile(AspNetProfileProvider profiles, string user, string color, int visits)
		{
			// A fresh property collection is built for each call, and each value is tied to its
			// property by looking it up by name.
			var properties = Properties();
			var values = new SettingsPropertyValueCollection {
				new SettingsPropertyValue(properties["FavoriteColor"]) { PropertyValue = color },
				new SettingsPropertyValue(properties["Visits"]) { PropertyValue = visits }
			};
			profiles.SetPropertyValues(Context(user), values);
		}

		static string[] Names(ProfileInfoCollection infos)
		{
			return infos.Cast<ProfileInfo>().Select(i => i.UserName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
		}

		[Fact]
		public void SetPropertyValuesThenGetPropertyValues()
		{
			var profiles = WithColors("/profiles-values", "quin");
			var values = profiles.GetPropertyValues(Context("quin"), Properties());
			Assert.Equal("quin-green", values["FavoriteColor"].PropertyValue);
			Assert.Equal(7, values["Visits"].PropertyValue);
			SetProfile(profiles, "quin", "blue", 8);
			// A second provider for the same path reads the update, so the new values are visible
			// beyond the instance that wrote them.
			values = DataServiceFixture.Profiles("/profiles-values").GetPropertyValues(Context("quin"), Properties());
			Assert.Equal("blue", values["FavoriteColor"].PropertyValue);
			Assert.Equal(8, values["Visits"].PropertyValue);
		}

		[Fact]
		public void DeleteProfilesByNamesAndInfos()
		{
			var profiles = WithColors("/profiles-delete", "rae", "rex", "roy");
			int total;
			Assert.Equal(1, profiles.DeleteProfiles(new[] { "rae" }));
			// Uses the ProfileInfoCollection overload of DeleteProfiles next, passing this listing
			// straight back in.
			var rest = profiles.GetAllProfiles(ProfileAuthenticationOption.All, 0, 10, out total);
			Assert.Equal(new[] { "rex", "roy" }, Names(rest));
			Assert.Equal(2, profiles.DeleteProfiles(rest));
			Assert.Empty(profiles.GetAllProfiles(ProfileAuthenticationOption.All, 0, 10, out total));
			// Once every profile is gone, the total reported alongside the empty page is zero.
			Assert.Equal(0, total);
		}

		[Fact]
		public void ListAndFindProfilesByPage()
		{
			var profiles = WithColors("/profiles-list", "sam", "sia", "tom");
			int total;
			// With a page size of 2, page 0 holds two of the three profiles while total still
			// counts all three.
			var first = profiles.GetAllProfiles(ProfileAuthenticationOption.Authenticated, 0, 2, out total);
			Assert.Equal(3, total);
			Assert.Equal(2, first.Count);
			var second = profiles.GetAllProfiles(ProfileAuthenticationOption.Authenticated, 1, 2, out total);
			// Page 1 holds the remaining profile, and the union of the two pages is compared,
			// because the split between pages is not fixed.
			Assert.Equal(new[] { "sam", "sia", "tom" }, Names(first).Concat(Names(second)).OrderBy(n => n, StringComparer.Ordinal));
			// No profiles are anonymous, since each was saved with IsAuthenticated true.
			Assert.Empty(profiles.GetAllProfiles(ProfileAuthenticationOption.Anonymous, 0, 2, out total));
			Assert.Equal(new[] { "sam", "sia" }, Names(profiles.FindProfilesByUserName(ProfileAuthenticationOption.All, "s", 0, 10, out total)));
		}

		[Fact]
		public void GetAllProfilesReachesPagesPastTheSecondPageBlock()
		{
			// Makes 21 users, "vic00" through "vic20".
			var names = Enumerable.Range(0, 21).Select(i => "vic" + i.ToString("D2")).ToArray();
			var profiles = WithColors("/profiles-blocks", names);
			int total;
			// Page index 20 with size 1 asks for the 21st and last profile.
			var page = profiles.GetAllProfiles(ProfileAuthenticationOption.All, 20, 1, out total);
			Assert.Equal(21, total);
			Assert.Single(page);
		}

		[Fact]
		public void InactiveProfilesAreCountedListedAndDeleted()
		{
			var profiles = WithColors("/profiles-inactive", "uma", "ulf");
			// Profiles were saved just now, so all fall before the one-minute-ahead cutoff and
			// none before the ten-minutes-back cutoff.
			var later = DateTime.UtcNow.AddMinutes(1);
			var earlier = DateTime.UtcNow.AddMinutes(-10);
			int total;
			Assert.Equal(2, profiles.GetNumberOfInactiveProfiles(ProfileAuthenticationOption.All, later));
			Assert.Equal(0, profiles.GetNumberOfInactiveProfiles(ProfileAuthenticationOption.All, earlier));
			Assert.Equal(new[] { "ulf", "uma" }, Names(profiles.GetAllInactiveProfiles(ProfileAuthenticationOption.All, later, 0, 10, out total)));
			Assert.Equal(new[] { "uma" }, Names(profiles.FindInactiveProfilesByUserName(ProfileAuthenticationOption.All, "um", later, 0, 10, out total)));
			// The earlier cutoff deletes nothing; the later one removes both profiles, leaving
			// none inactive.
			Assert.Equal(0, profiles.DeleteInactiveProfiles(ProfileAuthenticationOption.All, earlier));
			Assert.Equal(2, profiles.DeleteInactiveProfiles(ProfileAuthenticationOption.All, later));
			Assert.Equal(0, profiles.GetNumberOfInactiveProfiles(ProfileAuthenticationOption.All, later));
		}
	}
}
