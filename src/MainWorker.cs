/*
 * Shared program state and the main form's work steps: reading App.config into static fields,
 * listing the log, updating the clocks, checking a call before logging, the serial number, and the
 * notes for a typed call. Settings fields keep their defaults until LoadSettings fills them.
 * LoadSettings also creates the settings folder that holds the default log and the call history
 * file. The flags NeedToList and ListingNow record whether a relist is pending and whether one is
 * running.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ZalleDor {
    public static class MainWorker {
        public static string userPathSettings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "NA-SSB-SPRINT");
        public static string[] lblSecAbbr = new string[64];
        public static Label[] lblSecCtl = new Label[64];
        public static int SectionCounter, ContestSecondsElapsed;
        public static bool NeedToList, ListingNow, AllowDuplicates, ListCurrentBandOnly;
        public static double TotalScore;
        public static TelnetWorker telnetWorker = new TelnetWorker();

        public static string Setting(string key) {
            // A missing key gives "", so callers can compare it or take its Length without a null
            // check.
            return ConfigurationManager.AppSettings[key] ?? "";
        }

        // Reads App.config once at start into the fields that the program reads.
        public static void LoadSettings() {
            Variables.userCall = Setting("UserCall").ToUpper();
            Variables.userName = Setting("UserName");
            Variables.userState = Setting("UserState");
            DarkMode.Enabled = Setting("DarkMode") == "true";
            AllowDuplicates = Setting("AllowDuplicates") == "true";
            // int.TryParse writes 0 when the text does not parse, so a missing key sets these
            // fields to 0.
            int.TryParse(Setting("CWKeyingOption"), out CW.KeyingOption);
            RigInterface.Address = Setting("RigAddress");
            NetworkLogging.ServerAddress = Setting("TCPServer");
            NetworkLogging.TCPNetworkLogging = false;
            N3FJPAPIClient.Address = Setting("ApiAddress");
            WebContestStatusUploader.Address = Setting("ScoreboardAddress");
            int.TryParse(Setting("ScoreboardMinutes"), out WebContestStatusUploader.Minutes);
            telnetWorker.Address = Setting("TelnetAddress");
            telnetWorker.Enabled = Setting("TelnetEnabled") == "true";
            telnetWorker.KeepAlive = Setting("TelnetKeepAlive") == "true";
            // The folder is created before the default log path is built inside it.
            Directory.CreateDirectory(userPathSettings);
            QSOList.LogFile = Setting("LogFile").Length > 0 ? Setting("LogFile") : Path.Combine(userPathSettings, "SprintLog.txt");
        }

        // Lists the log newest first: count contacts, or with -1 the last 20 or all as the radio buttons say.
        public static void ListCallsInMainList(Form1 form, ListView lv, int count) {
            ListingNow = true;
            if (count < 0)
                count = form.radioButtonLast20.Checked ? 20 : int.MaxValue;
            QSOList.ListMatches(lv, q => !ListCurrentBandOnly || q.fldBand == form.txtEntryBand.Text, count);
            NeedToList = false;
            ListingNow = false;
        }

        public static void UpdateClocks(Label time, Label ampm, Label utcTime, Label utcDate) {
            DateTime now = DateTime.Now, utc = DateTime.UtcNow;
            time.Text = now.ToString("h:mm:ss");
            // The invariant culture makes the marker AM or PM whatever the local culture; the time
            // label itself is 12-hour and has no marker.
            ampm.Text = now.ToString("tt", CultureInfo.InvariantCulture);
            utcTime.Text = utc.ToString("HH:mm:ss") + "Z";
            utcDate.Text = utc.ToString("yyyy-MM-dd");
        }

        public static bool PreLogCheck(TextBox call, Label dialogue, Label possibleDuplicates) {
            // Only upper-case letters, digits and / pass, and an empty call matches as well; the
            // call box upper-cases what is typed.
            if (!Regex.IsMatch(call.Text, "^[A-Z0-9/]*$")) {
                System.Media.SystemSounds.Beep.Play();
                dialogue.Text = call.Text + " is not a valid call sign: use only letters, digits and /.";
                call.Focus();
                return false;
            }
            if (call.Text == Variables.userCall) {
                System.Media.SystemSounds.Beep.Play();
                dialogue.Text = call.Text + " is your own call sign.";
                call.Focus();
                return false;
            }
            return true;
        }

        public static string DetermineSerialNumberSent(bool next) {
            // This counts every contact in QSOlist: with 41 logged, true gives "42".
            return (QSOList.QSOlist.Count + (next ? 1 : 0)).ToString();
        }

        public static void CopyLastContactToClipboard() {
            // Clipboard access needs an STA thread, which Main provides.
            if (QSOList.QSOlist.Count > 0)
                Clipboard.SetText(QSOList.QSOlist[QSOList.QSOlist.Count - 1].ToLine());
        }

        public static string SectionContactTotals(string section) {
            return QSOList.QSOlist.Count(q => q.fldSPCNum == section) + " contacts";
        }

        // The watch-list description and the LoTW note for the call just typed.
        public static void CallTab(TextBox call, Label dialogue, Label possibleDuplicates, Label smallDialogue) {
            // The watch-list part comes first, and the label is cleared when neither list has the
            // call.
            string note = WatchList.SearchWatchListBool(call.Text) ? "Watch list: " + WatchList.SearchWatchList(call.Text) + "  " : "";
            if (LoTWUsers.CheckIfInList(call.Text))
                note += call.Text + " uses LoTW.";
            smallDialogue.Text = note;
        }
    }
}
