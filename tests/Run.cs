// Runs this assembly's tests in its own process, so that Program.Dir is the folder of this exe
// (NUnitLite is not served here): a line for each test that did not pass, then the counts.
using System;
using System.Collections.Generic;
using System.IO;
using NUnit.Framework.Api;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;

namespace BriviLia.Tests
{
    static class Run
    {
        sealed class Listener : ITestListener
        {
            readonly TextWriter stdout = Console.Out;

            public void TestStarted(ITest test) { }
            public void TestFinished(ITestResult r)
            {
                if (!r.HasChildren && r.ResultState.Status != TestStatus.Passed) stdout.WriteLine("{0}: {1} {2}", r.ResultState, r.FullName, r.Message);
            }
            public void TestOutput(TestOutput output) { stdout.Write(output.Text); }
            public void SendMessage(TestMessage message) { }
        }

        static int Main()
        {
            var runner = new NUnitTestAssemblyRunner(new DefaultTestAssemblyBuilder());
            runner.Load(typeof(Run).Assembly, new Dictionary<string, object>());
            var result = runner.Run(new Listener(), TestFilter.Empty);
            Console.WriteLine("{0} passed, {1} failed", result.PassCount, result.FailCount);
            return result.PassCount > 0 && result.FailCount == 0 && result.InconclusiveCount == 0 ? 0 : 1;
        }
    }
}
