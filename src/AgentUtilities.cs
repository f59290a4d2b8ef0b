/*
 * Queries and controls a Windows service through ServiceController, either by a given name or by
 * the fixed agent service name. Lookups scan ServiceController.GetServices() for an exact name
 * match. Status checks, stops and starts open a ServiceController, call Refresh before reading
 * Status, and poll once per second against limits from AgentConstants. Registration launches the
 * agent executable through cmd.exe without waiting, then polls until the service is listed. The
 * Task-returning methods log through Logger and report failure as false.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Diagnostics;
using System.Threading.Tasks;

namespace VxSnmpConfiguration
{
    public class AgentUtilities
    {
        /// <summary>
        /// Each flag guards one operation on this instance. While the operation is awaiting, a
        /// second call to it returns false at once. Every exit after the flag is set clears it
        /// again.
        /// </summary>
        private bool _stopInProgress;
        private bool _startInProgress;
        private bool _restartInProgress;
        private bool _registerInProgress;

        public AgentUtilities() { }

        /// <summary>
        /// Returns an already completed task, because the lookup runs synchronously on the caller's
        /// thread. It compares ServiceName with == (ordinal, case-sensitive) against every
        /// installed service. A null or empty name, or any exception from the enumeration, gives
        /// false.
        /// </summary>
        public Task<bool> IsServiceRegistered(string serviceName)
        {
            bool serviceExists = false;

            try
            {
                if (String.IsNullOrEmpty(serviceName))
                {
                    Logger.Log($"{nameof(IsServiceRegistered)}(): serviceName is empty");
                    return Task.FromResult(false);
                }
                serviceExists = ServiceController.GetServices().Any(s => s.ServiceName == serviceName);

                if (!serviceExists)
                {
                    Logger.Log($"{nameof(IsServiceRegistered)}(): Service {serviceName} could not be found.");
                }
                else
                {
                    Logger.Log($"{nameof(IsServiceRegistered)}(): Service {serviceName} was found.");
                }
            }
            catch (Exception e)
            {
                Logger.Log($"Exception {nameof(IsServiceRegistered)}():", e);
                return Task.FromResult(false);
            }

            return Task.FromResult(serviceExists);
        }

        /// <summary>
        /// Registration is checked first, so a missing service returns false before any
        /// ServiceController is opened. Only the Running status counts: StartPending, Paused or
        /// Stopped all give false.
        /// </summary>
        public async Task<bool> IsServiceRunning(string serviceName)
        {
            bool started = false;
            ServiceController service = null;

            try
            {
                if (String.IsNullOrEmpty(serviceName))
                {
                    Logger.Log($"{nameof(IsServiceRunning)}(): serviceName is empty");
                    return false;
                }

                if (false == await IsServiceRegistered(serviceName))
                {
                    return false;
                }

                service = new ServiceController(serviceName);
                if (service == null)
                {
                    return false;
                }

                // Refresh makes Status report the current state instead of a value cached by the
                // controller.
                service.Refresh();
                if (service.Status == ServiceControllerStatus.Running)
                {
                    Logger.Log($"{nameof(IsServiceRunning)}() Service is running.");
                    started = true;
                }
                else
                {
                    Logger.Log($"{nameof(IsServiceRunning)}() Service is not running.");
                }
            }
            catch (Exception e)
            {
                Logger.Log($"Exception {nameof(IsServiceRunning)}():", e);
            }

            // Disposal sits outside the first try so it also runs after a caught exception. The
            // early returns above happen before a controller exists, and any failure here is
            // swallowed.
            try
            {
                service.Close();
                service.Dispose();
            }
            catch (Exception) { }

            return started;
        }

        /// <summary>
        /// Same lookup as IsServiceRegistered using the agent service name, with its own log lines.
        /// Absence or an exception gives false.
        /// </summary>
        public async Task<bool> IsNetSnmpAgentRegistered()
        {
            bool serviceExists = false;

            try
            {
                serviceExists = await IsServiceRegistered("Net-SNMP Agent");

                if (!serviceExists)
                {
                    Logger.Log($"{nameof(IsNetSnmpAgentRegistered)}(): Service Net-SNMP Agent could not be found.");

                    await Task.Delay(1);
                }
                else
                {
                    Logger.Log($"{nameof(IsNetSnmpAgentRegistered)}(): Service Net-SNMP Agent was found.");
                }
            }
            catch (Exception e)
            {
                Logger.Log($"Exception {nameof(IsNetSnmpAgentRegistered)}():", e);
                return false;
            }

            return serviceExists;
        }

        public async Task<bool> IsNetSnmpAgentRunning()
        {
            bool started = false;
            ServiceController service = null;

            // This call sits outside the try and needs no catch, because IsNetSnmpAgentRegistered
            // catches its own exceptions.
            if (false == await IsNetSnmpAgentRegistered())
            {
                return false;
            }

            try
            {
                service = new ServiceController("Net-SNMP Agent");
                if (service == null)
                {
                    return false;
                }

                service.Refresh();
                if (service.Status == ServiceControllerStatus.Running)
                {
                    Logger.Log($"{nameof(IsNetSnmpAgentRunning)}() Service is running.");
                    started = true;
                }
                else
                {
                    Logger.Log($"{nameof(IsNetSnmpAgentRunning)}() Service is not running.");
                }
            }
            catch (Exception e)
            {
                Logger.Log($"Exception {nameof(IsNetSnmpAgentRunning)}():", e);
            }

            try
            {
                service.Close();
                service.Dispose();
            }
            catch (Exception) { }

            return started;
        }

        /// <summary>
        /// Returns true if the service is already listed or appears after registration. It returns
        /// false if the file at AgentConstants.AGENT_EXE is missing, the wait times out, an
        /// exception occurs, or a registration is already in progress on this instance.
        /// </summary>
        public async Task<bool> RegisterSnmpAgent()
        {
            int timeWaitedMs = 0;
            bool serviceExists = false;

            if (_registerInProgress)
            {
                return false;
            }

            _registerInProgress = true;

            try
            {
                serviceExists = ServiceController.GetServices().Any(s => s.ServiceName == "Net-SNMP Agent");

                if (!serviceExists)
                {
                    Logger.Log($"{nameof(RegisterSnmpAgent)}(): Service Net-SNMP Agent registering service.");

                    if (!File.Exists(AgentConstants.AGENT_EXE))
                    {
                        Logger.Log($"{nameof(RegisterSnmpAgent)}(): Could not register service 'Net-SNMP Agent': {AgentConstants.AGENT_EXE} is missing.");
                        _registerInProgress = false;
                        return serviceExists;
                    }

                    // ExecuteCommand returns without waiting for the process to exit. Success is
                    // therefore judged only by the service appearing in the list below.
                    ExecuteCommand($"\"{AgentConstants.AGENT_EXE}\" -register {AgentConstants.AGENT_REGISTER_OPTIONS}");

                    timeWaitedMs = 0;

                    Logger.Log($"{nameof(RegisterSnmpAgent)}() Waiting for service to show up...");

                    // The timeout is checked with > before each one-second delay. With a limit of
                    // 5000 ms, checks at 0 through 5000 all pass, and the loop breaks only at
                    // 6000. That allows six delays, one second past the limit.
                    while (!ServiceController.GetServices().Any(s => s.ServiceName == "Net-SNMP Agent"))
                    {
                        if (timeWaitedMs > AgentConstants.AGENT_REGISTER_TIMEOUT_MS)
                        {
                            break;
                        }

                        await Task.Delay(1000);

                        timeWaitedMs += 1000;

                        Logger.Log($"{nameof(RegisterSnmpAgent)}() Waiting for service to show up...{timeWaitedMs}");
                    }

                    // The loop ends either because the service appeared or because the limit
                    // passed. The list is queried once more to decide which.
                    serviceExists = ServiceController.GetServices().Any(s => s.ServiceName == "Net-SNMP Agent");

                    if (serviceExists)
                    {
                        Logger.Log($"{nameof(RegisterSnmpAgent)}(): Service Net-SNMP Agent registered.");
                    }
                    else
                    {
                        Logger.Log($"{nameof(RegisterSnmpAgent)}(): Service Net-SNMP Agent could not be found after registering.");
                    }
                }
                else
                {
                    Logger.Log($"{nameof(RegisterSnmpAgent)}(): Service Net-SNMP Agent was found.");
                }
            }
            catch (Exception e)
            {
                _registerInProgress = false;
                Logger.Log($"Exception {nameof(RegisterSnmpAgent)}():", e);
                return false;
            }

            _registerInProgress = false;
            return serviceExists;
        }

        /// <summary>
        /// Returns true only when the service reaches Stopped within
        /// AgentConstants.AGENT_START_STOP_TIMEOUT_MS, plus up to one second more from the polling
        /// pattern. An unregistered service, a timeout or an exception gives false.
        /// </summary>
        public async Task<bool> StopNetSnmpAgent()
        {
            int timeWaitedMs = 0;
            ServiceController service = null;

            if (_stopInProgress)
            {
                return false;
            }

            _stopInProgress = true;

            bool stopped = false;

            try
            {
                if (false == await IsNetSnmpAgentRegistered())
                {
                    _stopInProgress = false;
                    return false;
                }

                service = new ServiceController("Net-SNMP Agent");
                if (service == null)
                {
                    _stopInProgress = false;
                    return false;
                }

                service.Refresh();
                // Stop is requested only when the service is neither stopped nor already stopping.
                // A pending stop is simply waited on below.
                if (service.Status != ServiceControllerStatus.Stopped && service.Status != ServiceControllerStatus.StopPending)
                {
                    service.Stop();
                    service.Refresh();
                }

                if (service.Status != ServiceControllerStatus.Stopped)
                {
                    timeWaitedMs = 0;
                    Logger.Log($"{nameof(StopNetSnmpAgent)}() Waiting for service to stop...{timeWaitedMs}");
                    // Each pass waits a second and then calls Refresh. Without the Refresh, Status
                    // would keep returning the value read before the delay.
                    while (service.Status != ServiceControllerStatus.Stopped)
                    {
                        if (timeWaitedMs > AgentConstants.AGENT_START_STOP_TIMEOUT_MS)
                        {
                            break;
                        }
                        await Task.Delay(1000);
                        timeWaitedMs += 1000;
                        service.Refresh();
                        Logger.Log($"{nameof(StopNetSnmpAgent)}() Waiting for service to stop...{timeWaitedMs}");
                    }
                }

                if (service.Status == ServiceControllerStatus.Stopped)
                {
                    stopped = true;
                }
                else
                {
                    Logger.Log($"{nameof(StopNetSnmpAgent)}() Service failed to stop!!!");
                }
            }
            catch (Exception e)
            {
                // The catch does not return: it falls through to disposal below, and the method
                // returns false.
                _stopInProgress = false;
                Logger.Log($"Exception {nameof(StopNetSnmpAgent)}():", e);
            }

            try
            {
                if (service != null)
                {
                    service.Close();
                    service.Dispose();
                }
            }
            catch (Exception) { }

            _stopInProgress = false;
            return stopped;
        }

        /// <summary>
        /// Mirrors StopNetSnmpAgent with Running as the target. Start is called only when the
        /// service is neither running nor start-pending. Status is then polled each second up to
        /// AgentConstants.AGENT_START_STOP_TIMEOUT_MS, and the result is true only if the service
        /// ends in Running.
        /// </summary>
        public async Task<bool> StartNetSnmpAgent()
        {
            int timeWaitedMs = 0;
            ServiceController service = null;

            if (_startInProgress)
            {
                return false;
            }

            _startInProgress = true;

            bool started = false;

            try
            {
                if (false == await IsNetSnmpAgentRegistered())
                {
                    _startInProgress = false;
                    return false;
                }

                service = new ServiceController("Net-SNMP Agent");
                if (service == null)
                {
                    _startInProgress = false;
                    return false;
                }

                service.Refresh();
                if (service.Status != ServiceControllerStatus.Running && service.Status != ServiceControllerStatus.StartPending)
                {
                    service.Start();
                    service.Refresh();
                }

                if (service.Status != ServiceControllerStatus.Running)
                {
                    timeWaitedMs = 0;
                    Logger.Log($"{nameof(StartNetSnmpAgent)}() Waiting for service to start...{timeWaitedMs}");
                    while (service.Status != ServiceControllerStatus.Running)
                    {
                        if (timeWaitedMs > AgentConstants.AGENT_START_STOP_TIMEOUT_MS)
                        {
                            break;
                        }
                        await Task.Delay(1000);
                        timeWaitedMs += 1000;
                        service.Refresh();
                        Logger.Log($"{nameof(StartNetSnmpAgent)}() Waiting for service to start...{timeWaitedMs}");
                    }
                }

                if (service.Status == ServiceControllerStatus.Running)
                {
                    Logger.Log($"{nameof(StartNetSnmpAgent)}() Service started.");
                    started = true;
                }
                else
                {
                    Logger.Log($"{nameof(StartNetSnmpAgent)}() Service failed to start!!!");
                }
            }
            catch (Exception e)
            {
                // As in StopNetSnmpAgent, the catch falls through, so disposal still runs and
                // false is returned.
                _startInProgress = false;
                Logger.Log($"Exception {nameof(StartNetSnmpAgent)}():", e);
            }

            try
            {
                if (service != null)
                {
                    service.Close();
                    service.Dispose();
                }
            }
            catch (Exception) { }

            _startInProgress = false;
            return started;
        }

        /// <summary>
        /// Runs stop, then start. The stop result is not checked, so a start is attempted even
        /// after a failed or timed-out stop, and only the start result is returned. The inner calls
        /// keep their own flags, so a stop or start already in progress on this instance makes that
        /// step return false at once.
        /// </summary>
        public async Task<bool> RestartNetSnmpAgent()
        {
            bool started = false;

            if (_restartInProgress)
            {
                return false;
            }

            _restartInProgress = true;

            try
            {
                await StopNetSnmpAgent();
                started = await StartNetSnmpAgent();
            }
            catch (Exception e)
            {
                _restartInProgress = false;
                started = false;
                Logger.Log($"Exception {nameof(RestartNetSnmpAgent)}():", e);
            }

            _restartInProgress = false;
            return started;
        }

        /// <summary>
        /// Wraps the whole command in one more pair of quotes after cmd.exe /C. cmd.exe strips the
        /// first and last quote of such a line, so a command with its own quoted path, as built in
        /// RegisterSnmpAgent, reaches the shell as written. No window is shown and the exit code is
        /// never read.
        /// </summary>
        public void ExecuteCommand(string Command)
        {
            var processInfo = new ProcessStartInfo("cmd.exe", "/C \"" + Command + "\"")
            {
                CreateNoWindow = true,
                UseShellExecute = true
            };
            // With UseShellExecute true, Process.Start can return null, hence the
            // null-conditional. Dispose only releases the handle and leaves the process running.
            Process.Start(processInfo)?.Dispose();
        }
    }
}
