/*
 * Stand-in for the membership data service: hosts DataService over WCF (BasicHttpBinding) on
 * 127.0.0.1, one endpoint per contract at http://127.0.0.1:PORT/NAME, where NAME is the
 * contract's name without its leading I and trailing 2 (UserService, RoleService, ...).
 * The port comes from the first argument, else from the appSetting "port" (8733).
 * Stops on Enter, or when the process whose id is given as the second argument ends.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;

namespace MembershipDataServiceStub
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var port = args.Length > 0 ? args[0] : (ConfigurationManager.AppSettings["port"] ?? "8733");
			// each endpoint's listener holds pool threads while it waits: leave room for the requests
			ThreadPool.SetMinThreads(64, 64);
			var host = new ServiceHost(new DataService(), new Uri("http://127.0.0.1:" + port + "/"));
			// under Mono, endpoints that share one binding object never answer: each gets its own
			foreach (var contract in typeof(DataService).GetInterfaces())
				host.AddServiceEndpoint(contract, new BasicHttpBinding { MaxReceivedMessageSize = 16 * 1024 * 1024 }, contract.Name.Substring(1, contract.Name.Length - 2));
			host.Open();
			Console.WriteLine("Membership data service listening on http://127.0.0.1:" + port + "/");
			if (args.Length > 1)
			{
				var parent = int.Parse(args[1]);
				new Thread(() => { while (IsRunning(parent)) Thread.Sleep(1000); Environment.Exit(0); }) { IsBackground = true }.Start();
			}
			if (Console.ReadLine() == null)
				Thread.Sleep(Timeout.Infinite);
			host.Close();
		}

		// Mono's WaitForExit and GetProcessById do not notice the end of a process that is not our child.
		private static bool IsRunning(int pid)
		{
			return Array.Exists(Process.GetProcesses(), p => p.Id == pid);
		}
	}
}
