/*
 * Tests network logging through TCPNetworkClient against a one-connection peer. With an echoing
 * server, an entry reaches the list and the log file only after it comes back and a second tick
 * runs. With a silent server, the fifth tick warns and keeps the entry. Once the server is gone,
 * logging is refused with a dialog.
 */
using Xunit;

namespace ZalleDor.Tests {
    public class NetworkTests {
        [Fact]
        public void ALoggedContactIsAddedWhenTheServerSendsItBack() {
            // Echoes every line, which the client treats as the server confirming the entry.
            string server = TestEnvironment.Peer((r, w) => { for (string l; (l = r.ReadLine()) != null; ) w.WriteLine(l); });
            using (Form1 form = TestEnvironment.NewForm()) {
                TCPNetworkClient.Start(form, server);
                TestEnvironment.Pump(() => TCPNetworkClient.ClientConnectionStatus());
                TestEnvironment.Type(form, "K1ABC", "5", "BOB", "MA");
                form.btnLogContact.PerformClick();
                Assert.False(form.TCPEntryVerified);
                // Right after the click the entry is neither verified nor logged; it waits for the
                // server's echo.
                Assert.Empty(QSOList.QSOlist);
                TestEnvironment.Pump(() => form.TCPEntryVerified);
                // The second tick moves the verified entry into the list and writes it to the log
                // file exactly once.
                TestEnvironment.Invoke(form, "tmrSecond_Tick");
                Assert.Equal("K1ABC", form.listView1.Items[0].Text);
                Assert.Single(System.IO.File.ReadAllLines(QSOList.LogFile));
            }
        }

        [Fact]
        public void AnUnansweredEntryWarnsAfterFiveSecondsAndALostServerRefusesLogging() {
            bool stop = false;
            // Accepts the connection but never answers, until the test sets stop.
            string server = TestEnvironment.Peer((r, w) => { while (!stop) System.Threading.Thread.Sleep(20); });
            using (Form1 form = TestEnvironment.NewForm())
            using (TestEnvironment.DialogCloser closer = new TestEnvironment.DialogCloser()) {
                TCPNetworkClient.Start(form, server);
                TestEnvironment.Pump(() => TCPNetworkClient.ClientConnectionStatus());
                TestEnvironment.Type(form, "K1ABC", "5", "BOB", "MA");
                form.btnLogContact.PerformClick();
                // Four ticks without an answer open no dialog; the fifth opens one and leaves the
                // call in its box.
                for (int i = 0; i < 4; i++)
                    TestEnvironment.Invoke(form, "tmrSecond_Tick");
                Assert.Equal(0, closer.Closed);
                TestEnvironment.Invoke(form, "tmrSecond_Tick");
                Assert.Equal(1, closer.Closed);
                Assert.Equal("K1ABC", form.txtEntryCall.Text);
                Assert.Contains("unexpectedly long time", form.lblDialogue.Text);

                stop = true;
                // Setting stop ends the peer and closes its socket, and the wait lasts until the
                // client reports it is disconnected.
                TestEnvironment.Pump(() => !TCPNetworkClient.ClientConnectionStatus());
                TestEnvironment.Type(form, "K1ABC", "5", "BOB", "MA");
                form.btnLogContact.PerformClick();
                // Logging with no server opens a second dialog and keeps the entry.
                Assert.Equal(2, closer.Closed);
                Assert.Equal("K1ABC", form.txtEntryCall.Text);
            }
        }
    }
}
