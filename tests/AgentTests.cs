/*
 * Drives MainWindowViewModel through register, start, stop and restart, using the executables in
 * the stubs folder and the file-backed ServiceController. It also covers an agent executable that
 * cannot be found, and lookups of an empty or unknown service name. Each test gets a fresh service
 * folder, so no registration survives from one test to the next.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xunit;

namespace VxSnmpConfiguration.Tests
{
    // One class, so that these tests, which share the environment and AgentConstants, never run at once.
    public class AgentTests
    {
        readonly MainWindowViewModel _viewModel = new MainWindowViewModel();

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. It also
        /// resets AGENT_EXE, which the missing-snmpd test points elsewhere.
        /// </summary>
        public AgentTests()
        {
            string stubs = StubsFolder();
            Environment.SetEnvironmentVariable("SERVICE_CONTROLLER_STUB_DIR", Directory.CreateTempSubdirectory().FullName);
            // The check keeps PATH from growing by one more copy of the stubs folder for every
            // test instance.
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(stubs))
            {
                Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            }
            AgentConstants.AGENT_EXE = Path.Combine(stubs, AgentConstants.AGENT_EXE_NAME);
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time. For
        /// /repo/tests/AgentTests.cs the result is /repo/stubs, whatever the working directory is.
        /// </summary>
        static string StubsFolder([CallerFilePath] string testFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(testFile), "..", "stubs"));
        }

        [Fact]
        public async Task RegisterLeavesTheAgentRegisteredAndNotRunning()
        {
            await _viewModel.Register();
            Assert.True(_viewModel.AgentRegistered);
            Assert.False(_viewModel.AgentRunning);
        }

        [Fact]
        public async Task StartRunsTheAgentAndStopStopsIt()
        {
            await _viewModel.Register();
            await _viewModel.Start();
            Assert.True(_viewModel.AgentRunning);
            await _viewModel.Stop();
            Assert.True(_viewModel.AgentRegistered);
            Assert.False(_viewModel.AgentRunning);
        }

        [Fact]
        public async Task RestartRunsTheAgentAgain()
        {
            await _viewModel.Register();
            await _viewModel.Restart();
            Assert.True(_viewModel.AgentRunning);
        }

        [Fact]
        public async Task WithoutSnmpdRegisterLeavesTheAgentUnregisteredAndStartDoesNothing()
        {
            AgentConstants.AGENT_EXE = Path.Combine(StubsFolder(), "missing", AgentConstants.AGENT_EXE_NAME);
            await _viewModel.Register();
            await _viewModel.Start();
            Assert.False(_viewModel.AgentRegistered);
            Assert.False(_viewModel.AgentRunning);
        }

        [Fact]
        public async Task AnEmptyOrUnknownServiceIsNeitherRegisteredNorRunning()
        {
            var agentUtilities = new AgentUtilities();
            Assert.False(await agentUtilities.IsServiceRegistered(""));
            Assert.False(await agentUtilities.IsServiceRunning("Unknown Service"));
        }
    }
}
