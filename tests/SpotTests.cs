/*
 * Tests the DX cluster path from login to spot list, section colouring, hover text and spot
 * clicks. Clicking a spot fills the entry boxes and tunes the dummy rig. The section click tunes
 * back to that section's stored spot. A separate case checks which lines ParseSpot accepts.
 */
using System.Linq;
using Xunit;

namespace ZalleDor.Tests {
    public class SpotTests {
        [Fact]
        public void ClusterSpotsFillTheListAndMarkNeededSections() {
            string login = null;
            // The cluster peer reads the login, sends a greeting (not a spot) and two spots, then
            // blocks on a read so the connection stays open.
            string cluster = TestEnvironment.Peer((r, w) => {
                login = r.ReadLine();
                w.WriteLine("Hello, this is the cluster");
                w.WriteLine("DX de W3LPL:     14025.0  K7XYZ        CW test                        2310Z");
                w.WriteLine("DX de W3LPL:     14250.0  W1AW         CQ sprint                      2312Z");
                r.ReadLine();
            });
            // Starts the dummy rig before the form, so the spot clicks can tune it.
            int hz = TestEnvironment.RigHz();
            using (Form1 form = TestEnvironment.NewForm()) {
                MainWorker.telnetWorker.Address = cluster;
                MainWorker.telnetWorker.Enabled = true;
                MainWorker.telnetWorker.Start(form);
                // Only the two spot lines become items; the greeting is skipped.
                TestEnvironment.Pump(() => form.lvDXSpot.Items.Count == 2);
                Assert.Equal("N0CALL", login);
                Assert.Equal(new[] { "2312Z", "W1AW", "14.25000", "CQ sprint" }, new[] { 0, 1, 2, 3 }.Select(i => form.lvDXSpot.Items[0].SubItems[i].Text));
                // W1AW's history gives CT, which is not worked in the empty log, so its label gets
                // the spotted colour.
                Assert.Equal(Variables.MultiplierColorNeededSpot, form.Controls["lblSecCT"].ForeColor);

                TestEnvironment.Invoke(form, "SectionMouseHover", form.Controls["lblSecCT"]);
                Assert.Contains("W1AW on 14.25000", form.lblDialogue.Text);

                form.lvDXSpot.Items[0].Selected = true;
                TestEnvironment.Invoke(form, "lvDXSpot_Click");
                Assert.Equal(new[] { "W1AW", "SSB", "20", "14.25000" }, new[] { form.txtEntryCall.Text, form.txtEntryMode.Text, form.txtEntryBand.Text, form.txtEntryFrequency.Text });
                // Clicking the W1AW spot tunes the rig to 14.25 MHz, which is 14250000 Hz.
                Assert.Equal(14250000, TestEnvironment.RigHz());

                form.lvDXSpot.Items[0].Selected = false;
                form.lvDXSpot.Items[1].Selected = true;
                TestEnvironment.Invoke(form, "lvDXSpot_Click");
                // K7XYZ at 14.025 MHz lies in the CW segment, so the mode becomes CW.
                Assert.Equal("CW", form.txtEntryMode.Text);

                TestEnvironment.Invoke(form, "SectionMouseClick", form.Controls["lblSecCT"]);
                Assert.Equal("CT", form.txtEntrySpcNum.Text);
                // Clicking the CT label uses the W1AW spot stored for CT, so the rig returns to
                // 14250000 Hz.
                Assert.Equal(14250000, TestEnvironment.RigHz());
            }
        }

        [Fact]
        public void OnlyDXSpotLinesAreSpots() {
            // 3750 kHz gives "3.75000", the lowercase call is uppercased, and a missing comment is
            // empty.
            Assert.Equal(new[] { "0001Z", "VE3ABC", "3.75000", "" }, TelnetWorker.ParseSpot("DX de K1TTT-#:   3750  ve3abc   0001Z"));
            Assert.Null(TelnetWorker.ParseSpot("DX de K1TTT: fourteen W1AW 0001Z"));
        }
    }
}
