using System;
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
			MembershipCreateStatus status;
			var user = provider.CreateUser("ann", "secret1", "ann@example.org", null, null, true, null, out status);
			Assert.Equal(MembershipCreateStatus.Success, status);
			Assert.Equal("ann", user.UserName);
			Assert.True(provider.ValidateUser("ann", "secret1"));
			Assert.False(provider.ValidateUser("ann", "wrong12"));
		}
	}
}
