/*
 * Tests the form's timers. The second tick shows the date, the UTC clock, the operating time and
 * the rig frequency from the dummy rig. The minute tick computes the 20- and 60-minute rates and
 * uploads the score to a loopback scoreboard. It also checks how DetermineMode and
 * BandFromFrequency map frequencies at the edges of the CW segment and of the 20 m band.
 */
using System;
using System.Drawing;
using Xunit;

namespace ZalleDor.Tests {
    public class TimerTests {
        [Fact]
        public void SecondTimerShowsClocksOperatingTimeAndTheRigFrequency() {
            // RigHz starts the dummy rig if needed; the wait lasts until polling has formatted its
            // frequency, e.g. 14285000 Hz as "14.28500".
            TestEnvironment.Pump(() => RigInterface.strFrequency == (TestEnvironment.RigHz() / 1000000.0).ToString("N5"));
            // The logged contact uses the rig's current frequency, and the label is then expected
            // to be shown in red.
            using (Form1 form = TestEnvironment.NewForm("K1ABC,2026-12-13,10:30,20,SSB,1,5,BOB,MA,USA,K1,pc1," + RigInterface.strFrequency)) {
                // Reset so that a single tick reads "0:00:01".
                MainWorker.ContestSecondsElapsed = 0;
                TestEnvironment.Invoke(form, "tmrSecond_Tick");
                Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), form.label5.Text);
                Assert.EndsWith("Z", form.lblTimeUTC.Text);
                Assert.Equal("0:00:01", form.lblOperatingTime.Text);
                Assert.True(form.lblUserFrequency.Visible);
                Assert.Equal(RigInterface.strFrequency, form.lblUserFrequency.Text);
                Assert.Equal(Color.Red, form.lblUserFrequency.BackColor);
            }
        }

        [Fact]
        public void MinuteTimerCountsRatesAndUploadsTheScore() {
            string request = null;
            // The scoreboard peer keeps the request line and answers with a bare HTTP 200.
            string scoreboard = TestEnvironment.Peer((r, w) => { request = r.ReadLine(); w.Write("HTTP/1.0 200 OK\r\n\r\n"); });
            string now = DateTime.UtcNow.ToString("yyyy-MM-dd,HH:mm");
            // Both contacts are stamped with the current minute, so both fall in both windows: two
            // in 20 minutes give 6 per hour, and two in 60 minutes give 2.
            using (Form1 form = TestEnvironment.NewForm("K1ABC," + now + ",20,SSB,1,5,BOB,MA,USA,K1,pc1,14.2", "K2ABC," + now + ",20,SSB,2,5,BOB,NY,USA,K2,pc1,14.2")) {
                WebContestStatusUploader.Address = "http://" + scoreboard + "/";
                // One minute, so this single tick uploads.
                WebContestStatusUploader.Minutes = 1;
                TestEnvironment.Invoke(form, "tmrMinute_Tick");
                Assert.Equal(new[] { "6", "2" }, new[] { form.lblQSO20.Text, form.lblQSO60.Text });
                TestEnvironment.Pump(() => request != null);
                // The query carries the call and the counts shown on the form, including both
                // rates.
                Assert.StartsWith("GET /?call=N0CALL&qsos=2&mults=2&points=2&score=4&q20=6&q60=2 ", request);
            }
        }

        [Theory]
        [InlineData(14.149, "CW", "20")]
        [InlineData(14.150, "SSB", "20")]
        [InlineData(14.35, "SSB", "20")]
        [InlineData(14.36, "SSB", "")]
        public void ModeAndBandFollowTheFrequency(double frequency, string mode, string band) {
            Assert.Equal(mode, RigInterface.DetermineMode(frequency, "SSB", false));
            Assert.Equal(band, BandSectionStateLookup.BandFromFrequency(frequency.ToString()));
        }
    }
}
