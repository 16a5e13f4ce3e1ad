/*
 * Tests what leaving the call box does: filling empty boxes from call history and the prefix,
 * checking the country with a one-line API peer, showing watch-list and LoTW notes, detecting
 * dupes and listing partial matches. They also test the quoted comma parser, the LoTW list file,
 * and how a watch list with a bad line is loaded.
 */
using System;
using Xunit;

namespace ZalleDor.Tests {
    public class CallTabTests {
        /// <summary>
        /// Fills only the call and, optionally, the name, then runs the leave handler directly, as
        /// tabbing out would.
        /// </summary>
        static void Tab(Form1 form, string call, string typedName = "") {
            TestEnvironment.Type(form, call, "", typedName, "");
            form.txtEntryCall_Leave(form, EventArgs.Empty);
        }

        [Fact]
        public void LeavingTheCallBoxFillsAndChecksTheContact() {
            string request = null;
            // The peer keeps the single line the form sends and answers "NO". The test then
            // expects a request of "COUNTRYWORKED,Canada" and a "new in your master log" message.
            string api = TestEnvironment.Peer((r, w) => { request = r.ReadLine(); w.WriteLine("NO"); });
            // The prior log holds K1ABC on 20 m SSB in MA, for the dupe checks below.
            using (Form1 form = TestEnvironment.NewForm("K1ABC,2026-12-13,10:30,20,SSB,1,5,BOB,MA,USA,K1,pc1,14.25000")) {
                N3FJPAPIClient.Address = api;
                Tab(form, "VE3ABC");
                Assert.Equal(new[] { "BOB", "VE3", "Canada", "ON" }, new[] { form.txtEntryNameR.Text, form.txtEntryPrefix.Text, form.txtEntryCountryWorked.Text, form.txtEntrySpcNum.Text });
                Assert.Equal("COUNTRYWORKED,Canada", request);
                Assert.Contains("Canada is new in your master log", form.lblDialogue.Text);

                // History fills only the boxes still empty; the watch list and LoTW notes follow.
                Tab(form, "W1AW", "TYPED");
                // W1AW's history has name HIRAM and state CT, but the typed name stays, because
                // only empty boxes are filled.
                Assert.Equal(new[] { "TYPED", "CT", "USA" }, new[] { form.txtEntryNameR.Text, form.txtEntrySpcNum.Text, form.txtEntryCountryWorked.Text });
                Assert.Contains("ARRL, Newington", form.lblSmallDialogue.Text);
                Assert.Contains("LoTW", form.lblSmallDialogue.Text);

                Tab(form, "K1ABC");
                // K1ABC was already worked on the current band, so it is flagged, its section MA
                // comes from that contact, and the list shows just that one contact.
                Assert.Contains("Dupe", form.lblPossibleDuplicates.Text);
                Assert.Equal("MA", form.txtEntrySpcNum.Text);
                Assert.Single(form.listView1.Items);
                form.txtEntryBand.Text = "40";
                // On 40 m the earlier 20 m contact is no longer a dupe.
                Tab(form, "K1ABC");
                Assert.Equal("", form.lblPossibleDuplicates.Text);
                form.chkAnyPortionOfCall.Checked = true;
                // With partial matching on, "ABC" finds K1ABC.
                Tab(form, "ABC");
                Assert.Equal("K1ABC", form.listView1.Items[0].Text);
            }
        }

        [Theory]
        [InlineData("VE3", "ON")]
        [InlineData("VY2", "PEI")]
        [InlineData("VO1", "NL")]
        [InlineData("K1", "")]
        public void CanadianSectionComesFromThePrefix(string prefix, string section) {
            // K1 is not a Canadian prefix, so the section is empty.
            Assert.Equal(section, BandSectionStateLookup.CanadianSectionFromCall(prefix, 1));
        }

        [Fact]
        public void CommaDelimitedFieldsMayBeQuoted() {
            // A quoted field keeps its comma, and an empty field stays as an empty string.
            Assert.Equal(new[] { "W1AW", "ARRL, Newington", "", "CT" }, StringFunctions.ParseCommaDelimitedData("W1AW,\"ARRL, Newington\",,CT"));
        }

        [Fact]
        public void LoTWUsersComeFromTheListFile() {
            // The list file has W1AW with date fields and K1ABC alone; both are found.
            Assert.True(LoTWUsers.CheckIfInList("W1AW"));
            Assert.True(LoTWUsers.CheckIfInList("K1ABC"));
            Assert.False(LoTWUsers.CheckIfInList("N0CALL"));
        }

        [Fact]
        public void AWatchListLineWithOneFieldShowsTheErrorAndKeepsTheLinesBefore() {
            // The watch list lives in the sibling ACLog folder, not the contest folder.
            string file = System.IO.Path.Combine(TestEnvironment.Folder.Replace("NA-SSB-SPRINT", "ACLog"), "WatchList.txt");
            string good = System.IO.File.ReadAllText(file);
            // The middle line has one field, which makes it the bad line.
            System.IO.File.WriteAllLines(file, new[] { "K9AA,first", "K9BB", "K9CC,after" });
            using (TestEnvironment.DialogCloser closer = new TestEnvironment.DialogCloser()) {
                WatchList.OpenWatchListFile();
                // The good file is put back before any assertion, so a failure here cannot leave
                // the broken file for later tests.
                System.IO.File.WriteAllText(file, good);
                Assert.Equal(1, closer.Closed);
            }
            // The line before the bad one was loaded; the line after it was not.
            Assert.Equal("first", WatchList.SearchWatchList("K9AA"));
            Assert.False(WatchList.SearchWatchListBool("K9CC"));
            // Reloads the restored file, so later tests see the W1AW watch entry again.
            WatchList.OpenWatchListFile();
        }
    }
}
