/*
 * Tests the start window ModulSelect: its list of module files, the About dialog when the key does
 * not verify, serial-port scanning and selection, and crc.CRC8. Start shows the form through
 * UI.Answering and waits until it is visible. Tests that add files to the program folder remove
 * them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SerialPortMC01;
using Xunit;

namespace TunningModul.Tests
{
    [Collection("MC01")]
    public class StartWindowTests
    {
        static ModulSelect Start()
        {
            ModulSelect form = new ModulSelect();
            UI.Answering(form.Show);
            UI.PumpUntil(() => form.Visible);
            return form;
        }

        [Fact]
        public void ModulList_ListsModulFilesSortedByName()
        {
            // Two minimal files are written in reverse name order, so the expected list shows that
            // the window sorts by name. Names drop the .xml extension, and the second column holds
            // the full path.
            string modulDir = Path.Combine(StandIn.BinDir, "modul");
            string[] added = { Path.Combine(modulDir, "b_test.xml"), Path.Combine(modulDir, "a_test.xml") };
            foreach (string file in added)
                File.WriteAllText(file, "<XMLModul />");
            try
            {
                using (ModulSelect form = Start())
                {
                    List<string> names = new List<string>();
                    foreach (ListViewItem item in UI.Field<ListView>(form, "modulListView").Items)
                    {
                        names.Add(item.Text);
                        Assert.Equal(Path.Combine(modulDir, item.Text + ".xml"), item.SubItems[1].Text);
                    }
                    Assert.Equal(new[] { "5400", "a_test", "b_test" }, names);
                }
            }
            finally
            {
                foreach (string file in added)
                    File.Delete(file);
            }
        }

        [Fact]
        public void KeyThatDoesNotVerify_LeavesDemo_AboutShowsDeviceIdAndDemoLabel()
        {
            // A 144-byte key holding only a name, encoded in code page 1251 from byte 16, does not
            // verify, so the program stays in demo mode.
            string keyFile = Path.Combine(StandIn.BinDir, "reg.key");
            byte[] key = new byte[144];
            Encoding.GetEncoding(1251).GetBytes("Иванов").CopyTo(key, 16);
            File.WriteAllBytes(keyFile, key);
            try
            {
                using (ModulSelect form = Start())
                {
                    Assert.False(form.ProgramRegister);
                    string deviceID = null;
                    bool demo = false, registered = true;
                    // The About dialog opens as a new form, so Answering passes it to the
                    // callback, which reads its labels before the dialog is closed.
                    UI.Answering(() => UI.Field<MenuItem>(form, "miAbout").PerformClick(), dialog =>
                    {
                        About about = (About)dialog;
                        deviceID = about.labelDeviceID.Text;
                        demo = about.labelDemo.Visible;
                        registered = about.panel1.Visible;
                    });
                    // The device ID must be 32 uppercase hex digits and equal
                    // DeviceID.GetDeviceID(). The demo label must be visible and panel1 hidden.
                    Assert.Matches(new Regex("^[0-9A-F]{32}$"), deviceID);
                    Assert.Equal(DeviceID.GetDeviceID(), deviceID);
                    Assert.True(demo);
                    Assert.False(registered);
                }
            }
            finally
            {
                File.Delete(keyFile);
            }
        }

        [Fact]
        public void Scan_ListsSerialPorts_PickingOneChecksItAndUsesIt()
        {
            using (ModulSelect form = Start())
            {
                // Scanning fills miListComPort with SerialPort.GetPortNames() in the same order,
                // and that list includes the pseudo-terminal link.
                UI.Field<MenuItem>(form, "miScan").PerformClick();
                MenuItem list = UI.Field<MenuItem>(form, "miListComPort");
                List<string> ports = new List<string>();
                MenuItem standIn = null;
                foreach (MenuItem item in list.MenuItems)
                {
                    ports.Add(item.Text);
                    if (item.Text == StandIn.PortName)
                        standIn = item;
                }
                Assert.Equal(SerialPort.GetPortNames(), ports.ToArray());
                Assert.NotNull(standIn);
                // Clicking a port checks only that item and stores its name in the portName field.
                standIn.PerformClick();
                foreach (MenuItem item in list.MenuItems)
                    Assert.Equal(item == standIn, item.Checked);
                Assert.Equal(StandIn.PortName, UI.Field<string>(form, "portName"));
            }
        }

        [Fact]
        public void Crc8_IsMaximCrc_AndGivesZeroOverDataAndItsCrc()
        {
            // 0xA1 is the Maxim CRC-8 check value for the ASCII digits 123456789. The second
            // argument is the number of bytes covered.
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(0xA1, crc.CRC8(check, check.Length));
            byte[] packet = { 0x44, 0x01, 0x10, 0x02, 0x00 };
            // Storing the CRC of the first four bytes in the fifth byte makes the CRC over all
            // five bytes zero, so a whole packet can be checked in one pass.
            packet[4] = crc.CRC8(packet, 4);
            Assert.Equal(0, crc.CRC8(packet, 5));
        }
    }
}
