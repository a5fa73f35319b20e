// Stand-in for System.ServiceProcess.ServiceController on Linux: the services of the stand-in
// machines, from the same state as WMI's Win32_Service (see README.md, "Stand-ins").
using System;
using System.Runtime.InteropServices;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus { Stopped = 1, StartPending = 2, StopPending = 3, Running = 4, ContinuePending = 5, PausePending = 6, Paused = 7 }

    [Flags]
    public enum ServiceType { KernelDriver = 1, FileSystemDriver = 2, Adapter = 4, RecognizerDriver = 8, Win32OwnProcess = 16, Win32ShareProcess = 32, InteractiveProcess = 256 }

    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message) { }
    }

    public class ServiceController : IDisposable
    {
        public ServiceController(string name) : this(name, ".") { }

        public ServiceController(string name, string machineName)
        {
            ServiceName = name;
            MachineName = machineName;
        }

        public string ServiceName { get; set; }
        public string DisplayName { get { throw new NotImplementedException(); } }
        public string MachineName { get; set; }
        public ServiceControllerStatus Status { get { throw new NotImplementedException(); } }
        public ServiceType ServiceType { get { throw new NotImplementedException(); } }
        public SafeHandle ServiceHandle { get { throw new NotImplementedException(); } }

        public static ServiceController[] GetServices() { throw new NotImplementedException(); }

        public static ServiceController[] GetServices(string machineName) { throw new NotImplementedException(); }

        public void Start() { throw new NotImplementedException(); }

        public void Start(string[] args) { throw new NotImplementedException(); }

        public void Stop() { throw new NotImplementedException(); }

        public void Refresh() { }

        public void WaitForStatus(ServiceControllerStatus desiredStatus) { throw new NotImplementedException(); }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout) { throw new NotImplementedException(); }

        public void Close() { }

        public void Dispose() { }
    }
}
