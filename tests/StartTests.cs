/*
 * Runs the example host with an expression, variable values and an array option, capturing its
 * console output to check the exit code and the printed results.
 */
using System;
using System.IO;
using Xunit;

namespace EPMathFun.Tests
{
	public class StartTests
	{
		[Fact]
		public void TheExamplePrintsResultsBeforeAndAfterALoad()
		{
			StringWriter w = new StringWriter();
			TextWriter old = Console.Out;
			Console.SetOut(w);
			int rc;
			try
			{
				rc = EPMathHost.Program.Main(new string[] { "a*b+c/2", "a=3", "b=4", "c=10", "--array", "a+b;a*b" });
			}
			finally
			{
				// Restoring in finally keeps a throwing Main from leaving Console.Out captured.
				Console.SetOut(old);
			}
			string s = w.ToString();
			Assert.Equal(0, rc);
			// With a=3, b=4 and c=10, a*b+c/2 is 12+5 = 17.
			Assert.Contains("Result = 17", s);
			Assert.Contains("Evaluate into Math2's run data 'x': 17", s);
			int load = s.IndexOf("loaded:");
			Assert.True(load > 0);
			Assert.Contains("Results[1] = 12", s.Substring(load));
			Assert.Contains("3 Result = 17", s.Substring(load));
		}
	}
}
