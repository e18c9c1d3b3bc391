using System;
using Xunit.Runner.InProc.SystemConsole;

namespace Security.Tests
{
	/// <summary>
	/// The test program's entry point: xunit's console runner, ended by Environment.Exit with its result. When Main
	/// returns instead, Mono aborts its timer thread, which at times dies with an unhandled exception in the middle
	/// of sorting the timers and makes the run fail after every test has passed.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Environment.Exit(ConsoleRunner.Run(args).GetAwaiter().GetResult());
			return 0;
		}
	}
}
