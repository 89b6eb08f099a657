using System;
using System.IO;
using System.IO.Ports;
using Termostat6.Common;
using Termostat6.Drivers.MDev;
using Xunit;

namespace Termostat6.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Connect: the settings file shipped with the program gives the device's port and address; a file chosen in a
        /// dialog replaces FileOpenSettings' FileName for FileDev.
        /// </summary>
        [Fact]
        public void ShippedFileSetsThePortAndTakesAChosenFile()
        {
            // The ini file is read from the build output folder, so it must be copied there.
            var settings = new UniversalSettings(Path.Combine(AppContext.BaseDirectory, "Termostat-2K.ini"));
            var dev = new MechanismDev(settings);
            dev.LoadParams();
            Assert.Equal(("COM1", 9600, Parity.None, 8, StopBits.One, 1000, 1),
                (dev.Port.PortName, dev.Port.BaudRate, dev.Port.Parity, dev.Port.DataBits, dev.Port.StopBits, dev.Port.ReadTimeout, dev.Address));
            // A key with no value reads as "", and one that is absent reads as null.
            Assert.Equal("", settings.Getbykey("FileOpenSettings", "FileName"));
            settings.Setbykey("FileOpenSettings", "FileName", "a.720");
            Assert.Equal("a.720", settings.Getbykey("FileOpenSettings", "FileName"));
            Assert.Null(settings.Getbykey("FileOpenSettings", "Port"));
        }
    }
}
