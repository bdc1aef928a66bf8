/*
 * Shared test support. StandIn runs MC01.exe under mono behind a pseudo-terminal, once for the
 * MC01 collection, and Connected and the tests' own helpers open PortMC01 on it. SentPackets
 * captures the request lines PortMC01 writes through Debug, and UI drives WinForms without a user.
 * UI keeps a static list of message-box texts that Answering appends to. PumpUntil runs its loop
 * through Answering, so boxes shown while it waits are closed. Parallel test runs are off for the
 * whole assembly, because every test uses the one port and the static UI state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SerialPortMC01;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TunningModul.Tests
{
    /// <summary>
    /// The MC01 stand-in (module at bus address 1) on a pseudo-terminal linked at PortName.
    /// </summary>
    public class StandIn : IDisposable
    {
        public const string PortName = "/dev/ttyUSB9";
        public static readonly string BinDir = Path.GetDirectoryName(typeof(ModulSelect).Assembly.Location);
        private readonly Process socat;

        public StandIn()
        {
            // socat creates a raw, non-echoing pseudo-terminal, links it at PortName and connects
            // it to MC01.exe run by mono, so the program is reached as a serial port at a fixed
            // path.
            socat = Process.Start(new ProcessStartInfo("socat",
                "PTY,link=" + PortName + ",raw,echo=0 EXEC:\"mono " + Path.Combine(BinDir, "MC01.exe") + "\"") { UseShellExecute = false });
            // Waits up to 100 × 50 ms = 5 s for the link to appear, then 300 ms more. If the link
            // never appears, the loop gives up silently after 5 s.
            for (int i = 0; i < 100 && !File.Exists(PortName); i++)
                Thread.Sleep(50);
            Thread.Sleep(300);
        }

        public void Dispose()
        {
            // WaitForExit keeps Dispose from returning while socat is still running.
            socat.Kill();
            socat.WaitForExit();
        }
    }

    /// <summary>
    /// All classes marked [Collection("MC01")] share one StandIn. It is created before the first of
    /// them runs and disposed after the last.
    /// </summary>
    [CollectionDefinition("MC01")]
    public class StandInCollection : ICollectionFixture<StandIn> { }

    /// <summary>
    /// A test with a port connected to the stand-in, set as the parameters' port.
    /// </summary>
    public class Connected : IDisposable
    {
        protected readonly PortMC01 port = new PortMC01();

        /// <summary>
        /// Connects in I2C1b to bus address 1 and publishes the port through the static
        /// ParamListViewItem.Port, which parameter reads and writes go through. Each test of a
        /// derived class gets its own connection, which is released in Dispose.
        /// </summary>
        public Connected()
        {
            port.OnOpen += delegate { };
            port.OnClose += delegate { };
            port.OnDisconnect += delegate { };
            UI.Answering(() => port.Connect(StandIn.PortName, ModeMC01.I2C1b, 1));
            ModulStruct.ParamListViewItem.Port = port;
        }

        public void Dispose()
        {
            port.Disconnect();
        }
    }

    /// <summary>
    /// Collects the requests PortMC01 reports sending.
    /// </summary>
    class SentPackets : TraceListener
    {
        public readonly List<string> Lines = new List<string>();

        /// <summary>
        /// Registering in the constructor and removing in Dispose limits the capture to the using
        /// block. A listener that is not disposed keeps collecting lines from later tests.
        /// </summary>
        public SentPackets()
        {
            Debug.Listeners.Add(this);
        }

        /// <summary>
        /// Write is ignored, so only whole lines passed to WriteLine are considered, and of those
        /// only lines that start with "&gt; ".
        /// </summary>
        public override void Write(string message) { }

        public override void WriteLine(string message)
        {
            if (message.StartsWith("> "))
                Lines.Add(message);
        }

        protected override void Dispose(bool disposing)
        {
            Debug.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }

    static class UI
    {
        static readonly List<string> messages = new List<string>();

        /// <summary>
        /// Queues a read packet and pumps until its Read handler fires, failing the test after 5 s
        /// without an answer. Clone copies the array so that the returned bytes stay as they were
        /// read.
        /// </summary>
        public static byte[] ReadModule(PortMC01 port, ushort adress, byte count)
        {
            byte[] data = null;
            PacketMC01 packet = new PacketMC01(count, adress);
            packet.Read += e => data = (byte[])e.Array.Clone();
            port.AddPacket(packet);
            Assert.True(PumpUntil(() => data != null));
            return data;
        }

        /// <summary>
        /// Queues a write of all the given bytes at adress and pumps until Complite fires.
        /// </summary>
        public static void WriteModule(PortMC01 port, ushort adress, params byte[] data)
        {
            bool done = false;
            PacketMC01 packet = new PacketMC01(data, (byte)data.Length, adress);
            packet.Complite += () => done = true;
            port.AddPacket(packet);
            Assert.True(PumpUntil(() => done));
        }

        /// <summary>
        /// Pumps the message loop until the condition holds, for at most five seconds. A message
        /// box shown meanwhile is closed.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition)
        {
            // DoEvents lets queued port and timer messages run, and the 5 ms sleep keeps the loop
            // from spinning.
            Answering(() =>
            {
                Stopwatch watch = Stopwatch.StartNew();
                while (!condition() && watch.ElapsedMilliseconds < 5000)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
            });
            // The condition is checked once more, so a timeout returns false and the callers
            // assert on the result.
            return condition();
        }

        /// <summary>
        /// Runs action; the message boxes it shows are closed, and so is each other window it
        /// opens once inspect has been handed it. Returns the texts of the message boxes.
        /// </summary>
        public static List<string> Answering(Action action, Action<Form> inspect = null)
        {
            // This snapshot excludes forms that are already open. A nested Answering started from
            // inspect therefore leaves the form being inspected open.
            List<Form> before = new List<Form>(OpenForms());
            // messages is shared, so the result is the slice added since start. Entries added by a
            // nested Answering also appear in the outer result.
            int start = messages.Count;
            // A WinForms timer ticks on the UI thread, and its ticks also run inside a message
            // box's modal loop. That is how a box shown by action gets closed while action is
            // waiting on it.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                // Iterates a copy, because Close removes the form from Application.OpenForms.
                foreach (Form form in new List<Form>(OpenForms()))
                {
                    if (before.Contains(form) || !form.Visible)
                        continue;
                    // A form whose type has a private msgbox_text field is treated as a message
                    // box, and its text is recorded. Other new forms go to inspect and are then
                    // closed; when there is no inspect, they are left open.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                        messages.Add((string)text.GetValue(form));
                    else if (inspect != null)
                        inspect(form);
                    else
                        continue;
                    form.Close();
                }
            };
            timer.Enabled = true;
            try
            {
                action();
            }
            finally
            {
                timer.Enabled = false;
                timer.Dispose();
            }
            return messages.GetRange(start, messages.Count - start);
        }

        /// <summary>
        /// Adapts the non-generic Application.OpenForms collection to IEnumerable&lt;Form&gt; for
        /// the list copies above.
        /// </summary>
        static IEnumerable<Form> OpenForms()
        {
            foreach (Form form in Application.OpenForms)
                yield return form;
        }

        /// <summary>
        /// Reads a field of the runtime type, public or not, so tests can reach a form's designer
        /// controls. Private fields declared on a base type are not found.
        /// </summary>
        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>Calls an event handler of the form, as its control would.</summary>
        public static void Raise(object target, string handler)
        {
            // Passes the target itself as sender and EventArgs.Empty, so the handler must take
            // exactly those two parameters.
            target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { target, EventArgs.Empty });
        }
    }
}
