/*
 * Tests logging with the Log Contact button against a fresh form. Accepted contacts go to the list
 * (newest first), the score labels, the section colours and the log file, and a second form
 * reloads them. Each missing or invalid entry is refused with its reason. The time box formats or
 * refuses input. The list views filter by count, band and partial call. A line appended to the log
 * file by another program is picked up by the file timer.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ZalleDor.Tests {
    public class LoggingTests {
        /// <summary>
        /// One prior contact with W9DUP on 20 m SSB in IL, used as the existing log for the refusal
        /// cases.
        /// </summary>
        const string Dupe = "W9DUP,2026-12-13,10:30,20,SSB,1,5,BOB,IL,USA,W9,pc1,14.25000";

        [Fact]
        public void EnterLogsContactsToTheListScoreAndLogFile() {
            using (Form1 form = TestEnvironment.NewForm()) {
                TestEnvironment.Type(form, "K1ABC", "5", "BOB", "MA");
                form.btnLogContact.PerformClick();
                TestEnvironment.Type(form, "VE3XYZ", "12", "ANN", "ON");
                form.btnLogContact.PerformClick();
                // The list shows the newest contact first, while QSOlist keeps logging order with
                // serials 1 and 2.
                Assert.Equal(new[] { "VE3XYZ", "K1ABC" }, form.listView1.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Text));
                Assert.Equal(new[] { "1", "2" }, QSOList.QSOlist.Select(q => q.fldSerialNoSent));
                // Logging the ON contact marks its section label as worked.
                Assert.Equal(Variables.MultiplierColorWorked, form.Controls["lblSecON"].ForeColor);
                // After two contacts the count labels read 2 and 2, points read 4, the next serial
                // is 3, and the call box is cleared for the next entry.
                Assert.Equal(new[] { "2", "2", "4", "3", "" }, new[] { form.lblQSO1.Text, form.lblQSO2.Text, form.lblQSOPoints.Text, form.lblSerialNext.Text, form.txtEntryCall.Text });
                Assert.Equal("20", form.txtEntryBand.Text);
                // The recent-contacts click copies to the clipboard with the newest contact first.
                TestEnvironment.Invoke(form, "lblRecentContacts_Click");
                Assert.StartsWith("VE3XYZ,", System.Windows.Forms.Clipboard.GetText());
            }
            // This second form reads the log file the first one wrote, without rewriting it, so
            // both contacts come back in file order.
            using (Form1 form = new Form1()) {
                form.Show();
                Assert.Equal(new[] { "K1ABC", "VE3XYZ" }, QSOList.QSOlist.Select(q => q.fldCall));
            }
        }

        /// <summary>
        /// Each row breaks one rule and names part of the expected refusal message. N0CALL is the
        /// operator's own call, and W9DUP repeats the prior contact on 20 m.
        /// </summary>
        [Theory]
        [InlineData("", "5", "BOB", "MA", "type a call sign")]
        [InlineData("K1ABC", "", "BOB", "MA", "serial number")]
        [InlineData("K1ABC", "5", "", "MA", "type a name")]
        [InlineData("K1ABC", "5", "BOB", "", "state, province or country")]
        [InlineData("K1ABC", "5", "BOB", "ZZ", "ZZ is an invalid abbreviation")]
        [InlineData("K1-BC", "5", "BOB", "MA", "not a valid call sign")]
        [InlineData("N0CALL", "5", "BOB", "MA", "your own call sign")]
        [InlineData("W9DUP", "5", "BOB", "IL", "W9DUP is a dupe on 20 m")]
        public void PreLogCheckRefusesAndSaysWhy(string call, string serial, string name, string state, string message) {
            using (Form1 form = TestEnvironment.NewForm(Dupe)) {
                TestEnvironment.Type(form, call, serial, name, state);
                form.btnLogContact.PerformClick();
                Assert.Contains(message, form.lblDialogue.Text);
                // After any refusal the preloaded dupe is still the only contact.
                Assert.Single(QSOList.QSOlist);
            }
        }

        [Fact]
        public void TimeOnBoxFormatsFourDigitsAndRefusesAnInvalidTime() {
            using (Form1 form = TestEnvironment.NewForm())
            using (TestEnvironment.DialogCloser closer = new TestEnvironment.DialogCloser()) {
                form.txtEntryTimeOn.Text = "1234";
                TestEnvironment.Invoke(form, "txtEntryTimeOn_Leave");
                // "1234" is reformatted to "12:34" without any dialog; "99:99" brings up exactly
                // one.
                Assert.Equal("12:34", form.txtEntryTimeOn.Text);
                Assert.Equal(0, closer.Closed);
                form.txtEntryTimeOn.Text = "99:99";
                TestEnvironment.Invoke(form, "txtEntryTimeOn_Leave");
                Assert.Equal(1, closer.Closed);
            }
        }

        [Fact]
        public void ListShowsTheLast20OrAllThisBandOnlyOrPartialMatches() {
            // 22 contacts on 20 m (W0AAA to W21AAA) followed by 3 on 40 m (VE3AB1 to VE3AB3).
            string[] log = Enumerable.Range(0, 22).Select(i => "W" + i + "AAA,2026-12-13,10:30,20,SSB,1,5,BOB,MA,USA,W1,pc1,14.2")
                .Concat(Enumerable.Range(1, 3).Select(i => "VE3AB" + i + ",2026-12-13,10:31,40,SSB,1,5,ANN,ON,Canada,VE3,pc1,7.2")).ToArray();
            using (Form1 form = TestEnvironment.NewForm(log)) {
                // By default only the last 20 are shown, newest first.
                Assert.Equal(20, form.listView1.Items.Count);
                Assert.Equal("VE3AB3", form.listView1.Items[0].Text);
                form.radioButtonAl.Checked = true;
                // radioButtonAl shows all 25. With checkBox1 also set, only the 22 contacts on the
                // current band, 20 m, remain.
                Assert.Equal(25, form.listView1.Items.Count);
                form.checkBox1.Checked = true;
                Assert.Equal(22, form.listView1.Items.Count);
                // "AB" matches only the three VE3AB calls, since the W calls contain "AAA".
                DupeCheck.ListPrevousContactsIncludingPartials("AB", form.listView1);
                Assert.Equal(3, form.listView1.Items.Count);
                form.checkBox1.Checked = false;
            }
        }

        [Fact]
        public void ALineAnotherProgramAddsToTheLogFileIsListed() {
            using (Form1 form = TestEnvironment.NewForm(Dupe)) {
                System.Threading.Thread.Sleep(50);
                // The appended contact appears at the top after one file-timer tick, and the count
                // becomes 2.
                File.AppendAllText(QSOList.LogFile, "K2NEW,2026-12-13,10:32,20,SSB,9,7,SUE,NY,USA,K2,pc2,14.26\n");
                TestEnvironment.Invoke(form, "fileTimer_Tick");
                Assert.Equal("K2NEW", form.listView1.Items[0].Text);
                Assert.Equal("2", form.lblQSO1.Text);
            }
        }
    }
}
