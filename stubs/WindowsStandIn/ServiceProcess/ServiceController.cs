// Stand-in for System.ServiceProcess.ServiceController on Linux: the services of the stand-in
// machines, from the same state as WMI's Win32_Service (see README.md, "Stand-ins"). Starting and
// stopping change the state at once; starting the agent's service runs the agent stand-in.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Microsoft.Win32.SafeHandles;
using WindowsStandIn;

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
        public string MachineName { get; set; }

        public ServiceControllerStatus Status
        {
            get { return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), Service().Attr("state"), true); }
        }

        /// <summary>
        /// The service's handle; a service the machine does not have throws, as the SCM's open
        /// fails.
        /// </summary>
        public SafeHandle ServiceHandle
        {
            get
            {
                Service();
                return new SafeWaitHandle(new IntPtr(1), false);
            }
        }

        /// <summary>
        /// The services of a machine; a machine the state does not hold throws.
        /// </summary>
        public static ServiceController[] GetServices(string machineName)
        {
            return StandInState.Machine(machineName).Elements("service").Select(s => new ServiceController(s.Attr("name"), machineName)).ToArray();
        }

        public void Start()
        {
            StandInState.StartService(StandInState.Machine(MachineName), Service(), string.Empty);
        }

        public void Stop()
        {
            StandInState.StopService(StandInState.Machine(MachineName), Service());
        }

        /// <summary>
        /// The stand-in's services change state at once, so a status not reached now is not
        /// reached within the timeout either.
        /// </summary>
        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            if (Status != desiredStatus)
            {
                throw new TimeoutException("Time out has expired and the operation has not been completed.");
            }
        }

        public void Close() { }

        public void Dispose() { }

        private XElement Service()
        {
            XElement service = StandInState.Service(StandInState.Machine(MachineName), ServiceName);
            if (service == null)
            {
                throw new InvalidOperationException(string.Format("Service {0} was not found on computer '{1}'.", ServiceName, MachineName));
            }
            return service;
        }
    }
}
