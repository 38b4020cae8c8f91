using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using SerialPortSender.Utility;

namespace SerialPortSender.Example
{
    /// <summary>
    /// Plays the program that uses the utility library: applies the configured culture, shows its name
    /// and version, and changes the start mode of the sender's Windows service.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            // The culture is set first so that the title and the culture name written to the log
            // already use it.
            ServiceHelper.SetApplicationCulture();
            string title = Constant.APPLICATION_NAME + " " + ServiceHelper.GetVersionNumber();
            Console.WriteLine(title);
            Log.SaveLog("Started " + title + " in culture " + CultureInfo.CurrentCulture.Name, "Main", Log.LogMessageType.Info);
            // With no arguments the program prints usage and still exits with 0.
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: Example.exe Automatic|Manual|Disabled [service name]");
                return 0;
            }

            // Enum.Parse is case-sensitive and also accepts numbers, e.g. "4" gives Disabled. An
            // unknown name throws ArgumentException, which is not caught here.
            ServiceStartMode mode = (ServiceStartMode)Enum.Parse(typeof(ServiceStartMode), args[0]);
            ServiceController controller = new ServiceController();
            try
            {
                controller.ServiceName = args.Length > 1 ? args[1] : Constant.WINDOWS_SERVICE_NAME;
            }
            catch (NotImplementedException)
            {
                // Mono stores the name, then fails to close a service it has no way to open.
            }

            try
            {
                ServiceHelper.ChangeStartMode(controller, mode);
                string outcome = "Start mode of " + controller.ServiceName + " set to " + mode;
                Console.WriteLine(outcome);
                Log.SaveLog(outcome, "Main", Log.LogMessageType.Info);
                return 0;
            }
            catch (ExternalException ex)
            {
                // Only ExternalException gives exit code 1. Any other exception propagates.
                Console.WriteLine(ex.Message);
                Log.SaveLog("Start mode of " + controller.ServiceName + " not changed", "Main", ex);
                return 1;
            }
        }
    }
}
