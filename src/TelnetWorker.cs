/*
 * Connects on a background thread to a DX cluster at Address, sends the operator's call as the
 * login line, and reads its lines until the connection ends. Lines that parse as spots are handed
 * to the form's UI thread with BeginInvoke. There AddSpot puts each spot at the top of the spot
 * list, adds it to the shared spots list, and uses the caller's call history to find its section.
 * A section that is not yet worked gets the spotted colour, and its latest spot is kept in
 * SectionSpots. Start closes any earlier connection before starting a new Run. The settings dialog
 * calls Start again with the saved form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace ZalleDor {
    // DX spotting from a DX cluster (telnet): logs in with the operator's call and reads its "DX de" spot lines.
    public class TelnetWorker {
        public string Address = "";
        public bool Enabled, KeepAlive;
        // The last spot of each still-needed section.
        public Dictionary<string, VariablesWatchListRecords> SectionSpots = new Dictionary<string, VariablesWatchListRecords>();
        /// <summary>
        /// Set by Start. Run and AddSpot use it to reach the UI thread and the spot list.
        /// </summary>
        Form1 form;
        /// <summary>
        /// The current cluster connection. Start closes it before a new Run begins.
        /// </summary>
        TcpClient client;
        /// <summary>
        /// Shared by Run and the keep-alive. Until Run has connected it is null, and a keep-alive
        /// write then fails into the empty catch.
        /// </summary>
        StreamWriter writer;
        int keepAliveCounter;

        public bool TelnetEnabled() {
            return Enabled;
        }

        // 0: spots come from the DX cluster.
        public int TelnetDXDataSource() {
            return 0;
        }

        public bool TelnetKeepAliveEnabled() {
            return KeepAlive;
        }

        // Called each minute: a keep-alive line every five minutes.
        public void IncrementKeepAliveCounter() {
            // Pre-increment: calls one to four return early, and the fifth resets the counter and
            // sends.
            if (++keepAliveCounter < 5)
                return;
            keepAliveCounter = 0;
            try {
                // Sends only the line ending set in Run ("\r\n").
                writer.WriteLine();
            }
            catch {
            }
        }

        // (Re)connects to the cluster when spotting is enabled.
        public void Start(Form1 owner) {
            form = owner;
            if (client != null)
                client.Close();
            client = null;
            // Both conditions are needed; otherwise the worker stays disconnected after the close
            // above.
            if (Enabled && Address.Length > 0)
                new Thread(Run) { IsBackground = true }.Start();
        }

        void Run() {
            try {
                client = NetworkLogging.Connect(Address);
                // Telnet-style CRLF line endings; AutoFlush sends the login line without waiting
                // for a buffer to fill.
                writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                // The login is the operator's call alone; the spot test expects "N0CALL" here.
                writer.WriteLine(Variables.userCall);
                StreamReader reader = new StreamReader(client.GetStream());
                string line;
                // The loop ends when the cluster closes (ReadLine gives null) or any error reaches
                // the catch. There is no reconnect until Start is called again.
                while ((line = reader.ReadLine()) != null) {
                    string[] spot = ParseSpot(line);
                    // BeginInvoke posts to the UI thread without waiting, because this reader
                    // thread must not touch the form's controls.
                    if (spot != null)
                        form.BeginInvoke((Action)(() => AddSpot(spot)));
                }
            }
            catch {
            }
        }

        // "DX de SPOTTER: FREQ_kHz CALL comment TIMEZ" gives { time, call, frequency in MHz, comment }; other lines give null.
        public static string[] ParseSpot(string line) {
            // Group 1 is the frequency in kHz (digits, optional decimals), group 2 the call, group
            // 3 the comment (lazy, so trailing spaces stay out), and group 4 the four-digit time
            // with Z. "fourteen" fails group 1, so the line gives null.
            Match m = Regex.Match(line, @"^DX de \S+:\s+(\d+(?:\.\d+)?)\s+(\S+)\s*(.*?)\s*(\d{4}Z)", RegexOptions.IgnoreCase);
            if (!m.Success)
                return null;
            // The order matches the spot list's columns. Example: "14250.0" / 1000 = 14.25,
            // formatted N5 as "14.25000"; a call of "ve3abc" becomes "VE3ABC".
            return new[] { m.Groups[4].Value, m.Groups[2].Value.ToUpper(), (double.Parse(m.Groups[1].Value) / 1000).ToString("N5"), m.Groups[3].Value };
        }

        void AddSpot(string[] spot) {
            // Index 0, so the newest spot is shown first.
            form.lvDXSpot.Items.Insert(0, new ListViewItem(spot));
            // The record keeps the call and the MHz frequency text as its Description.
            VariablesWatchListRecords record = new VariablesWatchListRecords { Call = spot[1], Description = spot[2] };
            // Every spot is added here, whether or not its section is needed.
            DXSpotsListACLog.DXSpotslist.Add(record);
            List<string> history = HistoryFile.Find(spot[1]);
            // No history entry, or one too short to hold the state field, leaves the spot listed
            // without marking any section.
            if (history == null || history.Count <= HistoryFile.StateField)
                return;
            string section = history[HistoryFile.StateField];
            // Labels already in the worked colour are left alone. A later spot for the same
            // section replaces the stored record.
            for (int i = 0; i < MainWorker.SectionCounter; i++)
                if (MainWorker.lblSecAbbr[i] == section && MainWorker.lblSecCtl[i].ForeColor != Variables.MultiplierColorWorked) {
                    MainWorker.lblSecCtl[i].ForeColor = Variables.MultiplierColorNeededSpot;
                    SectionSpots[section] = record;
                }
        }

        // The Configure dialog: cluster address, enabled, keep-alive.
        public void ShowDXSpottingForm() {
            Form dialog = InputBox.NewDialog("DX Spotting", 300, 120);
            TextBox address = new TextBox { Text = Address, Bounds = new Rectangle(110, 10, 180, 20) };
            CheckBox enabled = new CheckBox { Text = "Enabled", Checked = Enabled, Bounds = new Rectangle(10, 40, 130, 20) };
            CheckBox keepAlive = new CheckBox { Text = "Keep alive", Checked = KeepAlive, Bounds = new Rectangle(150, 40, 140, 20) };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(215, 85, 75, 25) };
            dialog.Controls.AddRange(new Control[] { new Label { Text = "Cluster host:port", Bounds = new Rectangle(10, 12, 100, 20) }, address, enabled, keepAlive, ok });
            dialog.AcceptButton = ok;
            // Cancel keeps the old settings and the current connection.
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            Address = address.Text;
            Enabled = enabled.Checked;
            KeepAlive = keepAlive.Checked;
            // Restarts with the new settings. This closes the old connection and connects only if
            // Enabled and an address are set.
            Start(form);
        }
    }
}
