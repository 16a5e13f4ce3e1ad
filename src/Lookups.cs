/*
 * Lookups that fill and color the entry form: the band from a frequency, a Canadian section from a
 * prefix, prefill from a call history file, duplicate lists, section multiplier coloring and
 * counting, and a dark color scheme. Contacts come from QSOList.QSOlist, and section labels from
 * the parallel MainWorker arrays lblSecAbbr and lblSecCtl. These methods read the log and only
 * change control text, items and colors.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ZalleDor {
    public static class BandSectionStateLookup {
        // Band edges in MHz, and the top of each band's CW segment.
        public static readonly string[] Bands = { "160", "80", "40", "20", "15", "10" };
        public static readonly double[] BandLow = { 1.8, 3.5, 7.0, 14.0, 21.0, 28.0 };
        public static readonly double[] BandHigh = { 2.0, 4.0, 7.3, 14.35, 21.45, 29.7 };
        public static readonly double[] CWTop = { 1.84, 3.6, 7.125, 14.15, 21.2, 28.3 };

        public static string BandFromFrequency(string frequencyMHz) {
            double f;
            // A frequency that does not parse leaves f at 0, which lies in no band, so the result
            // is "". Edges are inclusive, so "14.250" gives "20" and "14.35" does too.
            double.TryParse(frequencyMHz, out f);
            for (int i = 0; i < Bands.Length; i++)
                if (f >= BandLow[i] && f <= BandHigh[i])
                    return Bands[i];
            return "";
        }

        // Section from a Canadian prefix such as VE3.
        public static string CanadianSectionFromCall(string prefix, int option) {
            if (prefix.Length < 3)
                return "";
            string letters = prefix.Substring(0, 2);
            // The digit is the last character, so "VE3" gives 3 and index 2, "ON". "VO" maps to NL
            // whatever the digit, and any other letters give "".
            int digit = prefix[prefix.Length - 1] - '0';
            if ((letters == "VE" || letters == "VA") && digit >= 1 && digit <= 9)
                return new[] { "NS", "QC", "ON", "MB", "SK", "AB", "BC", "NWT", "NB" }[digit - 1];
            if (letters == "VO")
                return "NL";
            if (letters == "VY" && digit >= 0 && digit <= 2)
                return new[] { "NU", "YT", "PEI" }[digit];
            return "";
        }
    }

    // The call history file: call, then one field per text box of LookupCall, in that order.
    public static class HistoryFile {
        public const int StateField = 9;

        public static List<string> Find(string call) {
            string path = Path.Combine(MainWorker.userPathSettings, "CallHistory.txt");
            if (!ApplicationPath.FileExists(path))
                return null;
            // The whole file is read on each lookup, and the first line whose first field equals
            // the call exactly wins. Null means either no file or no match.
            return FileFunctions.ReadAsciiFile(path, true).Select(StringFunctions.ParseCommaDelimitedData).FirstOrDefault(f => f[0] == call);
        }

        public static void LookupCall(string call, Label dialogue, TextBox box1, TextBox box2, TextBox box3, TextBox box4, TextBox box5,
            TextBox box6, TextBox box7, TextBox box8, TextBox box9, TextBox box10, TextBox box11, TextBox box12, TextBox box13,
            TextBox box14, TextBox box15, TextBox box16, TextBox box17, int option) {
            List<string> fields = Find(call);
            if (fields == null)
                return;
            TextBox[] boxes = { box1, box2, box3, box4, box5, box6, box7, box8, box9, box10, box11, box12, box13, box14, box15, box16, box17 };
            // Field i goes into box i, so field 0, the call, is skipped. Only empty boxes are
            // filled, which keeps what the operator typed, and a short line simply fills fewer
            // boxes.
            for (int i = 1; i < fields.Count && i <= boxes.Length; i++)
                if (boxes[i - 1].TextLength == 0)
                    boxes[i - 1].Text = fields[i];
        }

        public static void NameForDialogue(TextBox name, Label dialogue, string call) {
            if (name.TextLength > 0)
                dialogue.Text = "Hi " + name.Text + "! (" + call + ")";
        }
    }

    public static class DupeCheck {
        // The contacts with this call; any that hold it as a part when the form's "any portion of call" box is checked.
        public static void ListPrevousContacts(string call, ListView lv) {
            // lv must sit on a Form1, because its owning form is cast to read the check box.
            if (((Form1)lv.FindForm()).chkAnyPortionOfCall.Checked)
                ListPrevousContactsIncludingPartials(call, lv);
            else
                QSOList.ListMatches(lv, q => q.fldCall == call, int.MaxValue);
        }

        public static void ListPrevousContactsIncludingPartials(string part, ListView lv) {
            // This is a substring match: "W1" also lists calls with W1 in the middle, and an empty
            // part lists every contact.
            QSOList.ListMatches(lv, q => q.fldCall.Contains(part), int.MaxValue);
        }
    }

    public static class OtherMultiplierLists {
        public static void ColorSectionsOnLoad(Form1 form) {
            for (int i = 0; i < MainWorker.SectionCounter; i++)
                MainWorker.lblSecCtl[i].ForeColor = QSOList.QSOlist.Any(q => q.fldSPCNum == MainWorker.lblSecAbbr[i]) ? Variables.MultiplierColorWorked : Variables.MultiplierColorNeeded;
        }

        public static void ColorSectionsSingle(Form1 form, string section) {
            for (int i = 0; i < MainWorker.SectionCounter; i++)
                if (MainWorker.lblSecAbbr[i] == section)
                    MainWorker.lblSecCtl[i].ForeColor = Variables.MultiplierColorWorked;
        }

        // The distinct sections in the log.
        public static int TotalMultipliers() {
            // Values outside the section table are not counted: a log with ON, ON, QC and XX gives
            // 2.
            return QSOList.QSOlist.Select(q => q.fldSPCNum).Distinct().Count(s => MainWorker.lblSecAbbr.Contains(s));
        }
    }

    public static class DarkMode {
        public static bool Enabled;

        public static void ColorContestConfigurable(Form form, ListView list1, ListView list2, bool adjustfonts) {
            if (!Enabled)
                return;
            form.BackColor = Color.FromArgb(30, 30, 30);
            form.ForeColor = Color.Gainsboro;
            foreach (Control c in form.Controls.Cast<Control>().Where(c => c is TextBox).Concat(new[] { list1, list2 })) {
                c.BackColor = Color.FromArgb(50, 50, 50);
                c.ForeColor = Color.White;
            }
        }
    }
}
