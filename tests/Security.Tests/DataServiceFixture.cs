/*
 * Runs one data-service child process that all test classes in the "data service" collection
 * share, and gives static helpers that build providers against it. The constructor waits for one
 * line of the child's standard output before it returns, so tests only start after the service has
 * written something. Dispose ends the child if it is still running. Membership, Roles and Profiles
 * each pass an application name and optional overrides through Settings before Initialize, so each
 * test picks its own application name and settings.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.ServiceModel.Configuration;
using System.Web.Security;
using Galrilix.Web.Security;
using Xunit;

namespace Security.Tests
{
	/// <summary>
	/// Starts the data service of stubs/ on 127.0.0.1 at the port of the "HTTP" endpoints in this assembly's
	/// config (Mono caches that file before a test could rewrite it); creates the providers as ASP.NET does,
	/// from the example site's settings.
	/// </summary>
	public class DataServiceFixture : IDisposable
	{
		readonly Process service;

		public DataServiceFixture()
		{
			// Only the first client endpoint is read for the port, and the child receives that
			// port and this process's id as arguments.
			var port = ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client")).Endpoints[0].Address.Port;
			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MembershipDataService.exe");
			service = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " " + Process.GetCurrentProcess().Id)
				{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true });
			// The line's content is ignored; if the child exits without writing, ReadLine returns
			// null at end of stream and the constructor goes on anyway.
			service.StandardOutput.ReadLine();
		}

		public void Dispose()
		{
			if (!service.HasExited)
				service.Kill();
		}

		public static NameValueCollection Settings(string app, params string[] pairs)
		{
			var config = new NameValueCollection { { "applicationName", app }, { "passwordFormat", "Hashed" },
				{ "requiresQuestionAndAnswer", "false" }, { "maxInvalidPasswordAttempts", "3" }, { "passwordAttemptWindow", "10" },
				{ "minRequiredPasswordLength", "6" }, { "minRequiredNonAlphanumericCharacters", "0" },
				{ "enablePasswordReset", "true" }, { "enablePasswordRetrieval", "false" }, { "requiresUniqueEmail", "true" },
				{ "writeExceptionsToEventLog", "false" } };
			// Pairs are read as name then value, so a trailing odd name is ignored, and a name
			// already in the base replaces its value, e.g. ("passwordFormat", "Clear") turns
			// "Hashed" into "Clear".
			for (var i = 0; i + 1 < pairs.Length; i += 2)
				config[pairs[i]] = pairs[i + 1];
			return config;
		}

		public static MembershipUser CreateUser(MembershipProvider provider, string name, string question = null, string answer = null)
		{
			MembershipCreateStatus status;
			var user = provider.CreateUser(name, "secret1", name + "@example.org", question, answer, true, null, out status);
			Assert.Equal(MembershipCreateStatus.Success, status);
			return user;
		}

		public static AspNetMembershipProvider Membership(string app, params string[] pairs)
		{
			var provider = new AspNetMembershipProvider();
			provider.Initialize("AspNetMembershipProvider", Settings(app, pairs));
			return provider;
		}

		public static AspNetRoleProvider Roles(string app, params string[] pairs)
		{
			var provider = new AspNetRoleProvider();
			provider.Initialize("AspNetRoleProvider", Settings(app, pairs));
			return provider;
		}

		public static AspNetProfileProvider Profiles(string app)
		{
			var provider = new AspNetProfileProvider();
			provider.Initialize("AspNetProfileProvider", Settings(app));
			return provider;
		}
	}

	/// <summary>
	/// The name must match the [Collection("data service")] attribute on the test classes; xUnit
	/// then creates a single DataServiceFixture for all of them and disposes it after the last.
	/// </summary>
	[CollectionDefinition("data service")]
	public class DataServiceCollection : ICollectionFixture<DataServiceFixture> { }
}
