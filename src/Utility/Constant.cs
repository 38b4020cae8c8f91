/*
 * Holds fixed names for the application, its license file, its XML configuration file and its
 * Windows service, shared as compile-time constants.
 */
namespace SerialPortSender.Utility
{
    public class Constant
    {
        public const string APPLICATION_NAME = "Serial Com File Transporter - Sender";
        public const string LICENSE_FILE_NAME = "Serial Com File Transporter - Sender.lic";
        public const string CONFIG_FILE_NAME = "ConfigurationDetails.xml";
        public const string WINDOWS_SERVICE_NAME = "elnovel Serial Com File Transporter - Sender";
    }
}
