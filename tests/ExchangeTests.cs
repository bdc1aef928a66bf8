/*
 * Exercises PortMC01 and PacketMC01 against the MC01 program shared through the "MC01" collection:
 * connecting, queuing write and read packets, resending after error replies, and the packet sizes
 * each address mode gives. Requests are checked through SentPackets, which keeps the lines
 * PortMC01 writes to Debug. Connection state is checked through the open, close and disconnect
 * events that Connect records in order. Tests that stay connected call Disconnect in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SerialPortMC01;
using ModulStruct;
using Xunit;

namespace TunningModul.Tests
{
    [Collection("MC01")]
    public class ExchangeTests
    {
        /// <summary>
        /// Subscribes the recorder before Connect, so the open event raised while connecting is
        /// captured. Connect runs inside UI.Answering, so a message box it shows is closed instead
        /// of blocking the test.
        /// </summary>
        static PortMC01 Connect(ModeMC01 mode, byte adress, List<string> events)
        {
            PortMC01 port = new PortMC01();
            port.OnOpen += delegate { events.Add("open"); };
            port.OnClose += delegate { events.Add("close"); };
            port.OnDisconnect += delegate { events.Add("disconnect"); };
            UI.Answering(() => port.Connect(StandIn.PortName, mode, adress));
            return port;
        }

        /// <summary>
        /// For each mode the first four requests are expected in this order: the same first
        /// request, a mode-specific one, a 40-01 request, then the queued write. The write's
        /// register address 0x0123 takes one byte (23) in I2C1b and two (01-23) in I2C2b.
        /// </summary>
        [Theory]
        [InlineData(ModeMC01.I2C1b, "> 10-20", "> 42-01-23-02")]
        [InlineData(ModeMC01.I2C2b, "> 10-22", "> 42-01-01-23-02")]
        public void Connect_SendsOffModeInit_ThenQueuedPacketsAreAnswered(ModeMC01 mode, string modeRequest, string writeRequest)
        {
            List<string> events = new List<string>();
            using (SentPackets sent = new SentPackets())
            {
                PortMC01 port = Connect(mode, 1, events);
                try
                {
                    // The second byte differs per mode, so a read-back cannot pass on bytes the
                    // other case left in the module.
                    byte[] data = { 0x5A, (byte)(0xA0 + mode) };
                    UI.WriteModule(port, 0x0123, data);
                    Assert.Equal(data, UI.ReadModule(port, 0x0123, 2));
                    Assert.StartsWith("> 10-28", sent.Lines[0]);
                    Assert.StartsWith(modeRequest, sent.Lines[1]);
                    Assert.StartsWith("> 40-01", sent.Lines[2]);
                    Assert.StartsWith(writeRequest, sent.Lines[3]);
                    // Only open is expected: the exchange must neither close nor drop the
                    // connection.
                    Assert.Equal(new[] { "open" }, events);
                }
                finally
                {
                    port.Disconnect();
                }
            }
        }

        /// <summary>
        /// The program answers bus address 1, so requests to address 2 fail. The port is expected
        /// to send the 40-02 request three times, then close, raise disconnect and show a single
        /// read-error message box.
        /// </summary>
        [Fact]
        public void ModuleAtOtherBusAddress_ErrorRepliesAreResent_ThirdFailureDisconnects()
        {
            List<string> events = new List<string>();
            PortMC01 port = null;
            using (SentPackets sent = new SentPackets())
            {
                // The whole exchange runs inside Answering so that the error box raised during the
                // failure is recorded and closed. port is assigned inside the lambda, which is why
                // it starts as null.
                List<string> messages = UI.Answering(() =>
                {
                    port = Connect(ModeMC01.I2C1b, 2, events);
                    UI.PumpUntil(() => events.Contains("disconnect"));
                });
                Assert.Equal(new[] { "open", "close", "disconnect" }, events);
                Assert.Equal(3, sent.Lines.FindAll(line => line.StartsWith("> 40-02")).Count);
                Assert.Equal(new[] { "Произошла ошибка чтения данных. Соединение разорвано." }, messages);
                Assert.False(port.IsOpen);
            }
        }

        /// <summary>
        /// Packet sizes follow the mode last passed to the static Init, so each packet is built
        /// after the Init it should follow.
        /// </summary>
        [Fact]
        public void PacketLengths_FollowTheAddressMode()
        {
            PacketMC01.Init(ModeMC01.I2C1b, 1);
            // In I2C1b a read of 8 bytes needs a 5-byte request and a 13-byte answer, which is the
            // 8 data bytes plus 5. A write of 4 bytes needs a 9-byte request and a 7-byte answer.
            Assert.Equal(new[] { 5, 13 }, new[] { new PacketMC01(8, 0x10).RequestSize, new PacketMC01(8, 0x10).AnswerSize });
            Assert.Equal(new[] { 9, 7 }, new[] { new PacketMC01(new byte[4], 4, 0x10).RequestSize, new PacketMC01(new byte[4], 4, 0x10).AnswerSize });
            PacketMC01.Init(ModeMC01.SPI, 1);
            // In SPI each size is one byte larger than in I2C1b. The request carries the register
            // address 0x1234 as two bytes, high byte first, after the bus address 1 and before the
            // count 8.
            PacketMC01 read = new PacketMC01(8, 0x1234);
            Assert.Equal(new[] { 6, 14 }, new[] { read.RequestSize, read.AnswerSize });
            Assert.Equal(new byte[] { 0x44, 0x01, 0x12, 0x34, 0x08 }, new ArraySegment<byte>(read.TransBuff, 0, 5));
            Assert.Equal(new[] { 10, 8 }, new[] { new PacketMC01(new byte[4], 4, 0x10).RequestSize, new PacketMC01(new byte[4], 4, 0x10).AnswerSize });
            // System commands and the parameterless packet have fixed sizes here: 3-byte requests
            // and 4-byte answers, except for a 5-byte answer to the version read.
            Assert.Equal(new[] { 3, 4, 5, 3, 4 }, new[] { new PacketMC01(SysCommand.cmdOffMode).RequestSize, new PacketMC01(SysCommand.cmdOffMode).AnswerSize,
                new PacketMC01(SysCommand.cmdReadVer).AnswerSize, new PacketMC01().RequestSize, new PacketMC01().AnswerSize });
            // A read count of 65 is rejected; the next test uses 64.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PacketMC01(65, 0x10));
        }

        /// <summary>
        /// Works through ParamString and the static ParamListViewItem.Port rather than raw packets.
        /// A 64-character value is written, the local value is cleared, and then the value is read
        /// back and compared.
        /// </summary>
        [Fact]
        public void ParameterOfLargestSize_IsWrittenAndReadBack()
        {
            List<string> events = new List<string>();
            PortMC01 port = Connect(ModeMC01.I2C2b, 1, events);
            ParamListViewItem.Port = port;
            try
            {
                ParamString text = new ParamString("Текст", 0x0200, 64);
                string value = new string('Я', 64);
                bool done = false;
                text.ParamValueStr = value;
                text.Write(() => done = true);
                Assert.True(UI.PumpUntil(() => done));
                // Clearing the value first makes the assertion below reflect the read, not the
                // value that was just set.
                text.ParamValueStr = "";
                done = false;
                text.Read(() => done = true);
                Assert.True(UI.PumpUntil(() => done));
                Assert.Equal(value, text.ParamValueStr);
                Assert.Equal(new[] { "open" }, events);
            }
            finally
            {
                port.Disconnect();
            }
        }
    }
}
