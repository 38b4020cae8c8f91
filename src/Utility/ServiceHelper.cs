/*
 * Changes a Windows service's start type through the Win32 service control manager, applies a
 * culture from the application settings to the current thread, and reports the executing
 * assembly's version. ChangeStartMode opens the service control manager, then the named service,
 * then rewrites only its start type, turning each failure into an ExternalException. The culture
 * and version helpers are independent of the service calls and share no state with them.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.AccessControl;

namespace SerialPortSender.Utility
{
    public static class ServiceHelper
    {
        /// <summary>
        /// Passed for any setting ChangeServiceConfig should leave as it is.
        /// </summary>
        private const uint SERVICE_NO_CHANGE = 0xffffffff;
        private const uint SERVICE_QUERY_CONFIG = 0x00000001;
        private const uint SERVICE_CHANGE_CONFIG = 0x00000002;
        private const uint SC_MANAGER_ALL_ACCESS = 0x000F003F;

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error read the failure code after a false return.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig", SetLastError = true,
     CharSet = CharSet.Unicode)]
        public static extern bool ChangeServiceConfig(IntPtr hService, UInt32 nServiceType,
             UInt32 nStartType, UInt32 nErrorControl, string lpBinaryPathName,
             string lpLoadOrderGroup, IntPtr lpdwTagId, [In] char[] lpDependencies,
             string lpServiceStartName, string lpPassword, string lpDisplayName);

        [DllImport("advapi32.dll", EntryPoint = "OpenService", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr OpenSCManager(
            string machineName,
            string databaseName,
            uint dwAccess);

        /// <summary>
        /// The cast works because ServiceStartMode values match the Win32 start types, e.g.
        /// Automatic is 2, Manual 3 and Disabled 4. The service is found by svc.ServiceName on the
        /// local machine.
        /// </summary>
        public static void ChangeStartMode(ServiceController svc, ServiceStartMode mode)
        {
            var scManagerHandle = OpenSCManager(null, null, SC_MANAGER_ALL_ACCESS);
            if (scManagerHandle == IntPtr.Zero)
                throw new ExternalException("Open Service Manager Error");
            // Requests only query and change-config rights, the access ChangeServiceConfig needs.
            var serviceHandle = OpenService(scManagerHandle, svc.ServiceName, SERVICE_QUERY_CONFIG | SERVICE_CHANGE_CONFIG);
            if (serviceHandle == IntPtr.Zero)
                throw new ExternalException("Open Service Error");
            // Service type and error control get SERVICE_NO_CHANGE and every string or pointer
            // argument is null, so only the start type is changed.
            var result = ChangeServiceConfig(serviceHandle, SERVICE_NO_CHANGE, (uint) mode, SERVICE_NO_CHANGE, null,
                                             null, IntPtr.Zero, null, null, null, null);
            if (result == false)
            {
                int nError = Marshal.GetLastWin32Error();
                // Turns the Win32 error code into its system message text for the thrown
                // exception.
                var win32Exception = new Win32Exception(nError);
                throw new ExternalException("Could not change service start type: "
                                            + win32Exception.Message);
            }
        }

        public static void SetApplicationCulture()
        {
            // Without an AppCulture setting the thread keeps its current culture; an unknown
            // culture name makes the CultureInfo constructor throw.
            if (ConfigurationManager.AppSettings["AppCulture"] != null)
            {
                System.Globalization.CultureInfo objCI = new System.Globalization.CultureInfo(ConfigurationManager.AppSettings["AppCulture"]);
                // Only the calling thread is changed, both for formatting and for resource lookup.
                System.Threading.Thread.CurrentThread.CurrentCulture = objCI;
                System.Threading.Thread.CurrentThread.CurrentUICulture = objCI;
            }
        }

        public static string GetVersionNumber()
        {
            string versionNumber = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            if (versionNumber.Split(new char[] { '.' }).Length > 3)
            {
                return versionNumber.Substring(0, versionNumber.LastIndexOf("."));
            }

            return versionNumber;
        }
    }
}
