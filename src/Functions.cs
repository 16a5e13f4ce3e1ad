/*
 * Static helpers used across the program: comma-field and elapsed-time text handling, whole-file
 * line reading, file and folder checks, setting control text or visibility from any thread, the
 * current UTC time, and a modal text-input dialog. None of them keeps state; each works only on
 * its arguments and on the files or controls it is given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ZalleDor {
    public static class StringFunctions {
        public static string FormatElapsedTime(TimeSpan span) {
            // Hours are the whole total and do not wrap at 24, so 25 h 3 min 7 s gives "25:03:07".
            return (int)span.TotalHours + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
        }

        public static bool CheckValidDateTime(string text) {
            DateTime parsed;
            // Parsing follows the current culture's date rules, and the parsed value is discarded;
            // only success is returned.
            return DateTime.TryParse(text, out parsed);
        }

        // Splits on commas; a double-quoted field may hold commas.
        public static List<string> ParseCommaDelimitedData(string line) {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            // Quote characters switch the quoted state and are dropped, so a,"b,c",d gives a, then
            // b,c, then d. An empty line yields one empty field, and a trailing comma adds an
            // empty last field.
            foreach (char c in line) {
                if (c == '"')
                    quoted = !quoted;
                else if (c == ',' && !quoted) {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                    field.Append(c);
            }
            fields.Add(field.ToString());
            return fields;
        }
    }

    public static class FileFunctions {
        public static List<string> ReadAsciiFile(string path, bool skipBlankLines) {
            // The whole file is read at once; with skipBlankLines, lines holding only whitespace
            // are dropped too.
            return File.ReadAllLines(path).Where(l => !skipBlankLines || l.Trim().Length > 0).ToList();
        }
    }

    public static class ApplicationPath {
        public static bool DirectoryExists(string path) {
            return Directory.Exists(path);
        }

        public static bool FileExists(string path) {
            return File.Exists(path);
        }
    }

    public static class FormFunctions {
        public static void SetTextToControl(Form form, Control control, string text) {
            // InvokeRequired is asked of the form, so control must belong to it; Invoke blocks the
            // calling thread until the UI thread has set the text.
            if (form.InvokeRequired)
                form.Invoke((Action)(() => control.Text = text));
            else
                control.Text = text;
        }

        public static void SetControlVisibility(Form form, Control control, bool visible) {
            if (form.InvokeRequired)
                form.Invoke((Action)(() => control.Visible = visible));
            else
                control.Visible = visible;
        }
    }

    public static class GetAndSetSystemTime {
        public static DateTime GetCurrentSystemDateAndTimeFormatted() {
            return DateTime.UtcNow;
        }
    }

    public static class InputBox {
        // An empty fixed dialog of the given client size, centred on its parent.
        public static Form NewDialog(string title, int width, int height) {
            return new Form { Text = title, ClientSize = new Size(width, height), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false };
        }

        // A small modal dialog: the prompt, a text box, OK and Cancel.
        public static DialogResult Display(string title, string prompt, ref string value) {
            Form dialog = NewDialog(title, 400, 120);
            TextBox input = new TextBox { Text = value, Bounds = new Rectangle(10, 60, 380, 20) };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(230, 88, 75, 25) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(315, 88, 75, 25) };
            dialog.Controls.AddRange(new Control[] { new Label { Text = prompt, Bounds = new Rectangle(10, 8, 380, 48) }, input, ok, cancel });
            dialog.AcceptButton = ok;
            dialog.CancelButton = cancel;
            DialogResult result = dialog.ShowDialog();
            // The typed text is written back to value even on Cancel, so callers must check the
            // result.
            value = input.Text;
            return result;
        }
    }
}
