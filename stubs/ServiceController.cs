// Stand-in for the Windows Service Control Manager's System.ServiceProcess.ServiceController,
// which does not exist on Linux. Only the members that AgentUtilities calls are here. Each
// registered service is one file, named after the service and holding its status, in the folder
// that SERVICE_CONTROLLER_STUB_DIR names (else "service-controller-stub" in the temp folder), so
// that stubs/snmpd.exe can register a service that this class then sees.
using System;
using System.IO;
using System.Linq;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4
    }

    public class ServiceController
    {
        private ServiceControllerStatus? _status;

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; }

        /// <summary>
        /// Read once and kept until Refresh(), as the real class does; throws when the service is
        /// not registered.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (_status == null)
                {
                    _status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(StatusFile()).Trim());
                }
                return _status.Value;
            }
        }

        public static ServiceController[] GetServices()
        {
            Directory.CreateDirectory(Folder());
            return Directory.GetFiles(Folder()).Select(f => new ServiceController(Path.GetFileName(f))).ToArray();
        }

        public void Refresh()
        {
            _status = null;
        }

        public void Start()
        {
            File.WriteAllText(StatusFile(), ServiceControllerStatus.Running.ToString());
        }

        public void Stop()
        {
            File.WriteAllText(StatusFile(), ServiceControllerStatus.Stopped.ToString());
        }

        public void Close() { }

        public void Dispose() { }

        private static string Folder()
        {
            return Environment.GetEnvironmentVariable("SERVICE_CONTROLLER_STUB_DIR") ?? Path.Combine(Path.GetTempPath(), "service-controller-stub");
        }

        private string StatusFile()
        {
            string file = Path.Combine(Folder(), ServiceName);
            if (!File.Exists(file))
            {
                throw new InvalidOperationException($"Service {ServiceName} was not found on computer '.'.");
            }
            return file;
        }
    }
}
