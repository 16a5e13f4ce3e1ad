/*
 * Shared fixture for every test. The static constructor makes a fresh temp settings folder with
 * call history, LoTW and watch-list files, and points MainWorker at it. NewForm writes the log and
 * opens a form. Peer gives one-connection loopback servers, used as cluster, API, scoreboard,
 * network server and rig. Pump spins the message loop until a condition holds. DialogCloser
 * dismisses modal dialogs. Tests run one at a time because they share this folder and the
 * program's static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalleDor.Tests {
    // A settings folder of its own, the program's Form1, a local TCP peer, and a pump for the form's messages.
    static class TestEnvironment {
        /// <summary>
        /// A GUID makes the folder unique per run. Replacing its last segment gives the sibling
        /// ACLog folder.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "zalledor-" + Guid.NewGuid().ToString("N"), "NA-SSB-SPRINT");

        static TestEnvironment() {
            Directory.CreateDirectory(Folder);
            Directory.CreateDirectory(Folder.Replace("NA-SSB-SPRINT", "ACLog"));
            // Call history puts the call at field 0, the name at field 6 and the state at field 9.
            File.WriteAllLines(Path.Combine(Folder, "CallHistory.txt"), new[] { "VE3ABC,,,,,,BOB", "W1AW,,,,,,HIRAM,,,CT", "K7XYZ,,,,,,JO,,,AZ" });
            File.WriteAllLines(Path.Combine(Folder, "LoTWUsers.txt"), new[] { "W1AW,2026-12-01,10:00:00", "K1ABC" });
            File.WriteAllLines(Path.Combine(Folder.Replace("NA-SSB-SPRINT", "ACLog"), "WatchList.txt"), new[] { "W1AW,\"ARRL, Newington\"" });
            // This runs on first use of TestEnvironment, so a test must touch this class before it
            // creates a Form1 of its own.
            MainWorker.userPathSettings = Folder;
        }

        public static Form1 NewForm(params string[] logLines) {
            // Overwrites the log each time; with no arguments the log is empty.
            File.WriteAllLines(Path.Combine(Folder, "SprintLog.txt"), logLines);
            Form1 form = new Form1();
            form.Show();
            // Lets the form's load and show handlers and other queued messages run before the test
            // asserts.
            Application.DoEvents();
            return form;
        }

        // Runs one of Form1's private event handlers, as its control would.
        public static void Invoke(Form1 form, string handler, object sender = null) {
            // Only private instance handlers are searched; a misspelt name makes GetMethod return
            // null and the call throw. The sender defaults to the form.
            typeof(Form1).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new[] { sender ?? form, EventArgs.Empty });
        }

        // Types a contact into the entry boxes.
        public static void Type(Form1 form, string call, string serial, string name, string state) {
            form.txtEntryCall.Text = call;
            form.txtEntrySerialNoR.Text = serial;
            form.txtEntryNameR.Text = name;
            form.txtEntrySpcNum.Text = state;
        }

        // While it lives, closes every modal dialog (message boxes) that opens, counting them.
        public class DialogCloser : IDisposable {
            public int Closed;
            /// <summary>
            /// A Windows Forms timer ticks through the message loop, and a modal dialog pumps its
            /// own loop, so this fires while ShowDialog or a message box is waiting.
            /// </summary>
            readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true };

            public DialogCloser() {
                timer.Tick += (s, e) => {
                    // Copies the list first, because closing a form changes Application.OpenForms
                    // during the loop.
                    foreach (Form f in new System.Collections.Generic.List<Form>(Application.OpenForms.Cast<Form>()))
                        if (f.Modal) {
                            Closed++;
                            f.Close();
                        }
                };
            }

            public void Dispose() {
                // Stops the timer; dialogs opened afterwards stay open.
                timer.Dispose();
            }
        }

        // A dummy rig on 127.0.0.1 in rigctld's protocol, polled by RigInterface from the first test that needs it on.
        static int rigHz = 14285000;
        /// <summary>
        /// Lazy starts the rig peer and RigInterface's polling once, on the first RigHz call. That
        /// matters because Peer serves only one connection and RigInterface keeps its connection
        /// open.
        /// </summary>
        static readonly Lazy<bool> rig = new Lazy<bool>(() => {
            RigInterface.Address = Peer((r, w) => {
                for (string l; (l = r.ReadLine()) != null; )
                    if (l == "f")
                        w.WriteLine(rigHz);
                    else {
                        // Any line other than "f" is treated as "F <Hz>": "F 14250000" gives
                        // 14250000 after dropping "F ".
                        rigHz = int.Parse(l.Substring(2));
                        w.WriteLine("RPRT 0");
                    }
            });
            RigInterface.Start();
            // Waits for the first successful poll.
            Pump(() => RigInterface.PollingRig);
            return true;
        });

        public static int RigHz() {
            // rig.Value is always true; reading it starts the rig before the current frequency is
            // returned.
            return rig.Value ? rigHz : 0;
        }

        public static void Pump(Func<bool> until) {
            // At most 250 rounds of 20 ms, about five seconds. On a timeout it returns without
            // failing and leaves the next assertion to report.
            for (int i = 0; i < 250 && !until(); i++) {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        // Accepts one connection on 127.0.0.1 and serves it; returns "127.0.0.1:port".
        public static string Peer(Action<StreamReader, StreamWriter> serve) {
            // Port 0 lets the system pick a free port, read back below.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() => {
                using (TcpClient client = listener.AcceptTcpClient()) {
                    // Stops listening after the first accept, so each peer serves exactly one
                    // connection.
                    listener.Stop();
                    try {
                        // Uses "\n" line endings. An IOException when the other side goes away is
                        // swallowed, so it does not end the test process.
                        serve(new StreamReader(client.GetStream()), new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" });
                    }
                    catch (IOException) {
                    }
                }
            }) { IsBackground = true }.Start();
            // Returns at once; the listener is already started, so a client can connect before the
            // thread reaches AcceptTcpClient.
            return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        }
    }
}
