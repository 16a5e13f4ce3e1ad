using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ZalleDor {
    // The log: one contact a line in the log file, comma-delimited in the order of Fields().
    public static class QSOList {
        public static List<VariablesQSO> QSOlist = new List<VariablesQSO>();
        public static string LogFile = "";
        static DateTime lastWrite;

        public static void Load() {
            QSOlist.Clear();
            if (ApplicationPath.FileExists(LogFile))
                foreach (string line in FileFunctions.ReadAsciiFile(LogFile, true))
                    QSOlist.Add(VariablesQSO.FromLine(line));
            lastWrite = File.GetLastWriteTimeUtc(LogFile);
        }

        public static void Add(VariablesQSO q) {
            QSOlist.Add(q);
            File.AppendAllText(LogFile, q.ToLine() + Environment.NewLine);
            lastWrite = File.GetLastWriteTimeUtc(LogFile);
        }

        // True when another program (another PC sharing the file) wrote the log since we last read or wrote it.
        public static bool ChangedOnDisk() {
            return File.GetLastWriteTimeUtc(LogFile) != lastWrite;
        }

        // Fills lv with the matching contacts, newest first, at most max of them.
        public static void ListMatches(ListView lv, Func<VariablesQSO, bool> match, int max) {
            lv.BeginUpdate();
            lv.Items.Clear();
            for (int i = QSOlist.Count - 1; i > -1 && lv.Items.Count < max; i--)
                if (match(QSOlist[i]))
                    lv.Items.Add(QSOlist[i].ToListViewItem());
            lv.EndUpdate();
        }
    }

    public class VariablesQSO {
        public string fldCall, fldDateStr, fldTimeOnStr, fldBand, fldMode, fldSerialNoSent, fldSerialNoR, fldNameR,
            fldSPCNum, fldCountryWorked, fldPrefix, fldComputerName, fldFrequency;

        string[] Fields() {
            return new[] { fldCall, fldDateStr, fldTimeOnStr, fldBand, fldMode, fldSerialNoSent, fldSerialNoR, fldNameR,
                fldSPCNum, fldCountryWorked, fldPrefix, fldComputerName, fldFrequency };
        }

        public string ToLine() {
            return string.Join(",", Fields().Select(f => f != null && f.Contains(",") ? "\"" + f + "\"" : f));
        }

        public static VariablesQSO FromLine(string line) {
            List<string> f = StringFunctions.ParseCommaDelimitedData(line);
            while (f.Count < 13)
                f.Add("");
            return new VariablesQSO { fldCall = f[0], fldDateStr = f[1], fldTimeOnStr = f[2], fldBand = f[3], fldMode = f[4],
                fldSerialNoSent = f[5], fldSerialNoR = f[6], fldNameR = f[7], fldSPCNum = f[8], fldCountryWorked = f[9],
                fldPrefix = f[10], fldComputerName = f[11], fldFrequency = f[12] };
        }

        // The list's 20 columns: the first twelve fields, seven spare columns, and the frequency in column 19.
        public ListViewItem ToListViewItem() {
            string[] columns = Enumerable.Repeat("", 20).ToArray();
            Array.Copy(Fields(), columns, 12);
            columns[19] = fldFrequency;
            return new ListViewItem(columns);
        }
    }
}
