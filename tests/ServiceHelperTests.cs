/*
 * Tests ServiceHelper's culture, version and start-mode calls. The ChangeStartMode tests put a
 * file named after the service into a services folder, holding a numeric start type. They then
 * expect the call to rewrite that number or throw ExternalException with a known message.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using SerialPortSender.Utility;
using Xunit;

namespace SerialPortSender.Utility.Tests
{
    public class ServiceHelperTests
    {
        [Fact]
        public void SetApplicationCultureAppliesTheConfiguredCulture()
        {
            ServiceHelper.SetApplicationCulture();
            // Both the formatting culture and the UI culture must be set.
            Assert.Equal("en-GB", Thread.CurrentThread.CurrentCulture.Name);
            Assert.Equal("en-GB", Thread.CurrentThread.CurrentUICulture.Name);
        }

        [Fact]
        public void GetVersionNumberGivesTheLibraryVersionInThreeParts()
        {
            Assert.Equal(typeof(ServiceHelper).Assembly.GetName().Version.ToString(3), ServiceHelper.GetVersionNumber());
        }
    }

    /// <summary>
    /// ChangeStartMode through the service control manager's stand-in in stubs/.
    /// </summary>
    public class ChangeStartModeTests
    {
        private static ServiceController InstallService(string startType)
        {
            // A GUID in the name keeps each test's service file separate.
            string name = "Test " + Guid.NewGuid();
            Directory.CreateDirectory("services");
            File.WriteAllText(Path.Combine("services", name), startType);
            return NamedController(name);
        }

        private static ServiceController NamedController(string name)
        {
            ServiceController controller = new ServiceController();
            try
            {
                controller.ServiceName = name;
            }
            catch (NotImplementedException)
            {
                // Mono stores the name, then fails to close a service it has no way to open.
            }
            return controller;
        }

        [Fact]
        public void ChangeStartModeWritesTheNewStartType()
        {
            ServiceController controller = InstallService("3");
            ServiceHelper.ChangeStartMode(controller, ServiceStartMode.Disabled);
            // Disabled is 4 in ServiceStartMode; Trim ignores a trailing newline in the file.
            Assert.Equal("4", File.ReadAllText(Path.Combine("services", controller.ServiceName)).Trim());
        }

        [Fact]
        public void ChangeStartModeOfAnUnknownServiceFails()
        {
            ExternalException ex = Assert.Throws<ExternalException>(() =>
                ServiceHelper.ChangeStartMode(NamedController("Not installed"), ServiceStartMode.Manual));
            // No file exists for this name, so opening the service fails.
            Assert.Equal("Open Service Error", ex.Message);
        }

        [Fact]
        public void ChangeStartModeRefusesBootStart()
        {
            ExternalException ex = Assert.Throws<ExternalException>(() =>
                ServiceHelper.ChangeStartMode(InstallService("2"), ServiceStartMode.Boot));
            // StartsWith allows further detail after the fixed text.
            Assert.StartsWith("Could not change service start type", ex.Message);
        }
    }
}
