/*
 * Runs the main contest entry form: the operator types a contact into the txtEntry boxes, and
 * logging it validates those boxes through PreLogCheck and builds a VariablesQSO. Under TCP
 * networking the record is sent to the server and only enters QSOList when it comes back through
 * ContactFromServer; otherwise AddContact stores it at once. Leaving the call box fills the other
 * boxes from earlier contacts and the history file, and marks dupes. A one-second timer drives the
 * clocks, the rig frequency display, operating time, deferred relisting and the TCP reply timeout.
 * A minute timer updates the contact rates, and a file timer reloads a shared log changed by
 * another PC. The section labels are found at load and matched by index against a 64-entry master
 * table of abbreviations and names.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace ZalleDor {
    public partial class Form1 : Form {
        public void txtEntryCall_Leave(object sender, EventArgs e) {
            // Leaving the call box for the contact list, the spot list, the menu or one of these
            // buttons skips all the lookups below, so clicking those controls does not refill or
            // relabel the entry boxes.
            if (ActiveControl.Name == "listView1" || ActiveControl.Name == "btnLogContact" ||
                ActiveControl.Name == "menuStrip1" || ActiveControl.Name == "lvDXSpot" || ActiveControl.Name == "btnFind" ||
                ActiveControl.Name == "btnClear" || ActiveControl.Name == "btnSpotLast")
                return;

            if (txtEntryCall.TextLength > 0) {
                // Runs first so the most recent logged contact with this exact call can fill the
                // name and section boxes while they are still empty; the lookups below see those
                // values.
                PreviousContactInfo(txtEntryCall.Text);
                if (Variables.ListPreviousMatchesOnCallTab)
                    DupeCheck.ListPrevousContacts(txtEntryCall.Text, listView1);
                // Sets the prefix and country boxes, which the Canada step below reads. With this
                // option off, those boxes keep whatever they held before.
                if (Variables.FillFieldsWhenTabbingFromCall)
                    FillFieldsWhenTabbingFromCallField();

                // Shows the dupe count for this call on the current band; the count it returns is
                // not used here.
                DupeCheckForm1TabFromCall();

                // One throwaway TextBox takes every output of the history lookup that this form
                // does not show, so only the name and section boxes get filled from the history
                // file.
                TextBox tmpTxtBox = new TextBox();
                HistoryFile.LookupCall(txtEntryCall.Text, lblDialogue, tmpTxtBox, tmpTxtBox,
                    tmpTxtBox, tmpTxtBox, tmpTxtBox, txtEntryNameR, tmpTxtBox, tmpTxtBox, txtEntrySpcNum, tmpTxtBox,
                    tmpTxtBox, tmpTxtBox, tmpTxtBox, tmpTxtBox, tmpTxtBox, tmpTxtBox, tmpTxtBox, 0);
                HistoryFile.NameForDialogue(txtEntryNameR, lblDialogue, txtEntryCall.Text);

                // Only for a Canadian call whose section box is still empty after the steps above.
                // The lookup works from the prefix box, and the two results it could give as NWT
                // and PEI are rewritten to NT and PE, the abbreviations the master section table
                // and the section labels use.
                if (txtEntrySpcNum.TextLength == 0 && txtEntryCall.TextLength > 0 && txtEntryCountryWorked.Text == "Canada") {
                    txtEntrySpcNum.Text = BandSectionStateLookup.CanadianSectionFromCall(txtEntryPrefix.Text, 1);
                    if (txtEntrySpcNum.Text == "NWT")
                        txtEntrySpcNum.Text = "NT";
                    if (txtEntrySpcNum.Text == "PEI")
                        txtEntrySpcNum.Text = "PE";
                }

                N3FJPAPIClient.CheckMasterFileForEntity(txtEntryCountryWorked.Text, lblDialogue, "COUNTRYWORKED");

                MainWorker.CallTab(txtEntryCall, lblDialogue, lblPossibleDuplicates, lblSmallDialogue);

                if (txtEntryCall.Text == "FENVIDEX") {
                    System.Media.SystemSounds.Beep.Play();
                    lblDialogue.BackColor = Color.LightCyan;
                    lblDialogue.Text = "FENVIDEX, Alex, wrote this software!  Please say hi!";
                }
            }
        }

        private void txtDXSpotting_TextChanged(object sender, EventArgs e) {

        }

        private void radioButtonLast20_Enter(object sender, EventArgs e) {
            txtEntryCall.Focus();
        }

        private void radioButtonAl_Enter(object sender, EventArgs e) {
            txtEntryCall.Focus();
        }

        private void chkAnyPortionOfCall_Enter(object sender, EventArgs e) {
            txtEntryCall.Focus();
        }

        /// <summary>
        /// Fires once a second. Any exception from the steps below is swallowed, so one failing
        /// step ends that tick without stopping the timer.
        /// </summary>
        private void tmrSecond_Tick(object sender, EventArgs e) {
            try
            {
                UpdateClocks();
                DisplayFrequencyIfPolling();

                // Relisting under TCP is deferred until the call box is empty, no listing is
                // running and the delete button is hidden; NeedToList is set by ContactFromServer.
                // The file timer is switched off while the list is rebuilt and switched back on
                // afterwards.
                if (NetworkLogging.TCPNetworkLogging && MainWorker.NeedToList && txtEntryCall.TextLength == 0 && !MainWorker.ListingNow && !btnDelete.Visible) {
                    fileTimer.Enabled = false;
                    MainWorker.ListCallsInMainList(this, listView1, -1);
                    fileTimer.Enabled = true;
                }

                // One tick adds one second, so ContestSecondsElapsed counts the seconds the form
                // has been running while tracking was on.
                if (TrackOperatingTime) {
                    MainWorker.ContestSecondsElapsed++;
                    UpdateTotalOperatingTime();
                }

                // With keying option 3, the CW mode, a visible small dialogue and a Winkey status
                // of 0, the small label is hidden unless keyboard sending is on, and its text is
                // set to the F12 hint.
                if (CW.KeyingOption == 3 && Variables.currentMode == "CW" && lblSmallDialogue.Visible && Winkey.WKStatus == 0) {
                    if (!CW.keyboardSending)
                        FormFunctions.SetControlVisibility(this, lblSmallDialogue, false);
                    FormFunctions.SetTextToControl(this, lblSmallDialogue, "Press F12 to exit keyboard CW.");
                }

                CheckTCPEntryVerification();
            }
            catch
            {
                //Do Nothing
            }
        }

        private void UpdateClocks() {
            MainWorker.UpdateClocks(lblTimeRegular, lblAMPM, lblTimeUTC, label5);
        }

        private void UpdateTotalOperatingTime() {
            // ContestSecondsElapsed becomes a TimeSpan of seconds: 3725 gives 1 hour, 2 minutes
            // and 5 seconds before it is formatted.
            TimeSpan currentTimeSpan = new TimeSpan(0, 0, MainWorker.ContestSecondsElapsed);
            lblOperatingTime.Text = StringFunctions.FormatElapsedTime(currentTimeSpan);
        }

        /// <summary>
        /// Keeps the frequency label and column 19 of the contact list in step with rig polling.
        /// Both are hidden while the rig is not polled. When polling starts, column 19 takes column
        /// 4's width. Errors are swallowed.
        /// </summary>
        private void DisplayFrequencyIfPolling() {
            try {
                if (lblUserFrequency.Visible && !RigInterface.PollingRig)
                    lblUserFrequency.Visible = false;

                if (listView1.Columns[19].Width > 0 && !RigInterface.PollingRig)
                    listView1.Columns[19].Width = 0;

                if (RigInterface.PollingRig) {

                    if (!lblUserFrequency.Visible)
                        lblUserFrequency.Visible = true;

                    if (RigInterface.strFrequency != lblUserFrequency.Text)
                        FormFunctions.SetTextToControl(this, lblUserFrequency, RigInterface.strFrequency);

                    if (listView1.Columns[19].Width == 0)
                        listView1.Columns[19].Width = listView1.Columns[4].Width;

                    // Starts each tick from the normal label colour; the closeness test below may
                    // override it.
                    lblUserFrequency.BackColor = lblUrCall.BackColor;

                    if (QSOList.QSOlist.Count > 0) {
                        double tmpdblFrequency = 0;
                        double tmpQSOListFrequency = 0;
                        // Compares the rig frequency with the frequency of the last contact in the
                        // list. If either string does not parse, the label keeps the normal
                        // colour.
                        if (Double.TryParse(RigInterface.strFrequency, out tmpdblFrequency) && Double.TryParse(QSOList.QSOlist[QSOList.QSOlist.Count - 1].fldFrequency, out tmpQSOListFrequency)) {
                            double tmpdblDelta = tmpdblFrequency - tmpQSOListFrequency;

                            // A difference under 0.004999 turns the label black, and one under
                            // 0.000999 turns it red. Example: 14.250 against a last contact at
                            // 14.247 gives 0.003, black; against 14.2495 it gives 0.0005, red.
                            if ((tmpdblDelta > -.004999) && (tmpdblDelta < .004999)) {
                                lblUserFrequency.BackColor = Color.Black;
                                if ((tmpdblDelta > -.000999) && (tmpdblDelta < .000999)) {
                                    lblUserFrequency.BackColor = Color.Red;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                //Do Nothing
            }
        }

        /// <summary>
        /// Called once a second. TCPEntryVerified is set to false when a contact is sent and back
        /// to true by ContactFromServer when that call returns. Once the counter passes 4, on the
        /// fifth tick without a reply, it beeps, puts the unconfirmed call back in the call box and
        /// shows the warning.
        /// </summary>
        private void CheckTCPEntryVerification() {
            if (NetworkLogging.TCPNetworkLogging && !TCPEntryVerified) {
                TCPSecondsElapsedForVerification++;
                if (TCPSecondsElapsedForVerification > 4) {
                    TCPSecondsElapsedForVerification = 0;
                    // Marked verified here too, so the warning appears only once for each
                    // unconfirmed entry.
                    TCPEntryVerified = true;
                    System.Media.SystemSounds.Beep.Play();
                    txtEntryCall.Text = LastEnteredCall;
                    FormFunctions.SetTextToControl(this, lblDialogue, "The server is taking an unexpectedly long time to process your last entry.  If the contact does not appear in your Recent Contacts list above, please check the server and then try entering the contact again.");
                    MessageBox.Show("The server is taking an unexpectedly long time to process your last entry.  If the contact does not appear in your Recent Contacts list above, please check the server and then try entering the contact again.\r\n\r\nIf you continue to have trouble with the server, try using a PC with a faster processor for your server and make sure that there aren't any programs such as virus protection software blocking the TCP ports or adding unnecessary encryption overhead.  Also, for faster performance, make sure that your server is hosting your log file on its local hard drive, not over the network.\r\n\r\nIf that doesn't correct the problem, switch to the File Share networking option by clicking Settings > Network from the menu options and following the directions on the form that appears.", "Server Failed to Respond.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void PopulateExchangeLabels() {
            // Shows the operator's own call, name and state as the exchange being sent.
            lblUrCall.Text = Variables.userCall;
            lblExchange2.Text = Variables.userName;
            lblUrSec.Text = Variables.userState;
        }

        /// <summary>
        /// Walks only the form's direct child controls, so a label or box inside a container is not
        /// seen. Each label whose name starts with lblSec gets the next slot in
        /// MainWorker.lblSecAbbr and lblSecCtl, in enumeration order, plus hover and click
        /// handlers. Each txtEntry box gets the shared enter and leave handlers.
        /// </summary>
        private void AssignLabelsAndEventsOnLoad() {
            IEnumerator index = Controls.GetEnumerator();
            int tmpCount = 0;
            while (index.MoveNext()) {
                if (index.Current is Label) {
                    Label tmpLabel = (Label)index.Current;
                    if (tmpLabel.Name.StartsWith("lblSec")) {
                        MainWorker.lblSecAbbr[tmpCount] = tmpLabel.Text.ToUpper();
                        MainWorker.lblSecCtl[tmpCount] = tmpLabel;
                        tmpLabel.MouseMove += new MouseEventHandler(SectionMouseHover);
                        tmpLabel.MouseClick += new MouseEventHandler(SectionMouseClick);
                        tmpCount++;
                    }
                }
                if (index.Current is TextBox) {
                    TextBox tmpTxtBox = (TextBox)index.Current;
                    if (tmpTxtBox.Name.StartsWith("txtEntry")) {
                        tmpTxtBox.Enter += new EventHandler(TextEntryGenericEnterEvent);
                        tmpTxtBox.Leave += new EventHandler(TextEntryGenericLeaveEvent);
                    }
                }
            }
            // SectionCounter is how many lblSec labels were found. SetToolTips,
            // LookupFullSectionName and the section check in PreLogCheck loop up to it, so this
            // must run before them.
            MainWorker.SectionCounter = tmpCount;
        }

        private void AssignColors(bool adjustfonts = true) {
            DarkMode.ColorContestConfigurable(this, listView1, lvDXSpot, adjustfonts);
        }

        private void lblRecentContacts_Click(object sender, EventArgs e) {
            // Clicking the Recent Contacts caption copies the last contact to the clipboard.
            MainWorker.CopyLastContactToClipboard();
        }

        private void ColorSectionsWorkedSingle(string section) {
            OtherMultiplierLists.ColorSectionsSingle(this,section);
        }

        private void ColorSectionsWorkedOnLoad() {
            OtherMultiplierLists.ColorSectionsOnLoad(this);
        }

        private void txtEntryTimeOn_Leave(object sender, EventArgs e) {
            // Four digits without a colon are read as HHMM: 1430 becomes 14:30 before validation.
            // An empty box is allowed; anything else that fails the check keeps focus here.
            if (txtEntryTimeOn.TextLength == 4 && txtEntryTimeOn.Text.IndexOf(":") == -1)
                txtEntryTimeOn.Text = txtEntryTimeOn.Text.Substring(0, 2) + ":" + txtEntryTimeOn.Text.Substring(2, 2);

            if (txtEntryTimeOn.TextLength > 0 && (!StringFunctions.CheckValidDateTime(txtEntryTimeOn.Text))) {
                txtEntryTimeOn.Focus();
                MessageBox.Show(txtEntryTimeOn.Text + " is an invalid time format.", "Invalid Time Format.", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void UpdateScoreLabels() {
            // Both QSO labels show the contact count, and the points equal multipliers times
            // contacts: 120 contacts and 40 multipliers give 4,800.
            FormFunctions.SetTextToControl(this, lblQSO1, QSOList.QSOlist.Count.ToString("N0"));
            int tmpTotalMults = OtherMultiplierLists.TotalMultipliers();
            FormFunctions.SetTextToControl(this, lblQSO2, tmpTotalMults.ToString("N0"));
            FormFunctions.SetTextToControl(this, lblQSO3, QSOList.QSOlist.Count.ToString("N0"));
            FormFunctions.SetTextToControl(this, lblQSOPoints, (tmpTotalMults * QSOList.QSOlist.Count).ToString("N0"));
            UpdateTimeLabels();
            // TotalScore is read back from the N0-formatted points label, so it always matches
            // what is shown.
            MainWorker.TotalScore = Convert.ToDouble(lblQSOPoints.Text);

            FormFunctions.SetTextToControl(this, lblSerialNext, MainWorker.DetermineSerialNumberSent(true));

            WebContestStatusUploader.ValueScore1 = lblQSO1.Text;
            WebContestStatusUploader.ValueScore2 = lblQSO2.Text;
            WebContestStatusUploader.ValueScore3 = lblQSO3.Text;
            WebContestStatusUploader.ValueScore4 = lblQSOPoints.Text;
            WebContestStatusUploader.Q20 = lblQSO20.Text;
            WebContestStatusUploader.Q60 = lblQSO60.Text;
        }

        /// <summary>
        /// Walks the log from the newest entry backwards. It counts contacts up to 20 whole minutes
        /// old and up to 60 whole minutes old, and stops at the first counted contact 61 or more
        /// minutes old. Entries whose date and time do not parse are skipped.
        /// </summary>
        private void UpdateTimeLabels() {
            int intContacts60 = 0;
            int intContacts20 = 0;
            DateTime LastDTG;

            String ComputerName = System.Net.Dns.GetHostName();

            for (int i = QSOList.QSOlist.Count - 1; i > -1; i--) {
                if (DateTime.TryParse(QSOList.QSOlist[i].fldDateStr + " " + QSOList.QSOlist[i].fldTimeOnStr, out LastDTG)) {
                    // With the this-PC-only menu item checked, contacts logged from other computer
                    // names are skipped without ending the walk.
                    if (!qSOsHrRateThisPCOnlyToolStripMenuItem.Checked || (qSOsHrRateThisPCOnlyToolStripMenuItem.Checked && QSOList.QSOlist[i].fldComputerName == ComputerName)) {
                        TimeSpan diffTime = GetAndSetSystemTime.GetCurrentSystemDateAndTimeFormatted() - LastDTG;
                        // Whole minutes: a difference of 1 hour 5 minutes 40 seconds counts as 65,
                        // so the walk breaks there.
                        int iMinutes = diffTime.Minutes + diffTime.Hours * 60 + diffTime.Days * 24 * 60;
                        if (iMinutes < 21) {
                            intContacts20++;
                        }
                        if (iMinutes >= 61)
                            break;
                        else {
                            intContacts60++;
                        }
                    }
                }
            }
            // The 20-minute count is multiplied by 3 to give a rate per hour: 7 contacts in the
            // last 20 minutes shows 21.
            FormFunctions.SetTextToControl(this, lblQSO20, (intContacts20 * 3).ToString());
            FormFunctions.SetTextToControl(this, lblQSO60, intContacts60.ToString());

            WebContestStatusUploader.Q20 = lblQSO20.Text;
            WebContestStatusUploader.Q60 = lblQSO60.Text;
        }

        /// <summary>
        /// Runs once a minute; any exception is swallowed. The telnet keep-alive counter moves only
        /// when telnet is enabled, the data source is 0 and keep-alive is on.
        /// </summary>
        private void tmrMinute_Tick(object sender, EventArgs e) {
            try
            {
                UpdateTimeLabels();

                if (MainWorker.telnetWorker.TelnetEnabled() && MainWorker.telnetWorker.TelnetDXDataSource() == 0) {
                    if (MainWorker.telnetWorker.TelnetKeepAliveEnabled())
                        MainWorker.telnetWorker.IncrementKeepAliveCounter();
                }

                WebContestStatusUploader.MinuteTick();
            }
            catch
            {
                //Do Nothing
            }
        }

        /// <summary>
        /// Returns false at the first failed check and leaves a message or focus for the operator;
        /// true means btnLogContact may log. The call is uppercased first, so every later check and
        /// the stored record see upper case.
        /// </summary>
        private bool PreLogCheck() {
            txtEntryCall.Text = txtEntryCall.Text.ToUpper();

            if (!MainWorker.PreLogCheck(this.txtEntryCall, this.lblDialogue, this.lblPossibleDuplicates))
                return false;

            if (txtEntryCall.TextLength == 0) {
                System.Media.SystemSounds.Beep.Play();
                lblDialogue.Text = "Please type a call sign before pressing enter.\r\n\r\nYou can use the space bar or tab key to tab between fields.";
                txtEntryCall.Focus();
                return false;
            }

            if (txtEntrySerialNoR.TextLength == 0) {
                lblDialogue.Text = "Please type the serial number received before pressing enter.\r\n\r\nYou can use the space bar or tab key to tab between fields.";
                System.Media.SystemSounds.Beep.Play();
                return false;
            }

            if (txtEntryNameR.TextLength == 0) {
                lblDialogue.Text = "Please type a name before pressing enter.\r\n\r\nYou can use the space bar or tab key to tab between fields.";
                System.Media.SystemSounds.Beep.Play();
                return false;
            }

            if (txtEntrySpcNum.TextLength == 0) {
                lblDialogue.Text = "Please type the state, province or country before pressing enter.\r\n\r\nYou can use the space bar or tab key to tab between fields.";
                System.Media.SystemSounds.Beep.Play();
                return false;
            }

            bool blnSecAbbrFound = false;
            // Entries of four or more characters skip this check. Shorter ones must exactly match
            // one of the abbreviations read from the section labels at load; otherwise logging
            // stops.
            if (this.txtEntrySpcNum.TextLength < 4) {
                if (!blnSecAbbrFound) {
                    for (int i = 0; i < MainWorker.SectionCounter; i++) {
                        if (txtEntrySpcNum.Text == MainWorker.lblSecAbbr[i]) {
                            blnSecAbbrFound = true;
                            break;
                        }
                    }
                    if (!blnSecAbbrFound) {
                        System.Media.SystemSounds.Beep.Play();
                        txtEntrySpcNum.Focus();
                        lblDialogue.Text = txtEntrySpcNum.Text + " is an invalid abbreviation.";
                        return false;
                    }
                }
            }

            // In post-contest mode the typed time and date are stored, so both must pass
            // validation; in normal mode the clock supplies them.
            if (PostContestMode) {
                

                if (txtEntryTimeOn.TextLength == 4 && txtEntryTimeOn.Text.IndexOf(":") == -1)
                    txtEntryTimeOn.Text = txtEntryTimeOn.Text.Substring(0, 2) + ":" + txtEntryTimeOn.Text.Substring(2, 2);

                if (!StringFunctions.CheckValidDateTime(txtEntryTimeOn.Text)) {
                    txtEntryTimeOn.Focus();

                    MessageBox.Show(txtEntryTimeOn.Text + " is an invalid time format.", "Invalid Time Format.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                if (!StringFunctions.CheckValidDateTime(txtEntryDate.Text)) {
                    txtEntryDate.Focus();
                    MessageBox.Show(txtEntryDate.Text + " is an invalid date format.", "Invalid Date Format", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }

            // A dupe on the current band blocks logging unless duplicates are allowed.
            if (DupeCheckForm1TabFromCall() > 0 && !MainWorker.AllowDuplicates)
                return false;

            // Under TCP networking a lost server connection blocks logging, because the contact
            // could only reach the log through the server.
            if((NetworkLogging.TCPNetworkLogging) && !TCPNetworkClient.ClientConnectionStatus()) {
                MessageBox.Show("You are networking via TCP, however, you have lost connection to the server.  Please wait until you reestablish TCP connection to the server and try again.\r\n\r\nAlternatively, switch to file share networking.  Click File > Open, navigate to the shared log file and select it.\r\n\r\nFor best results, All PCs on your network should either all be using file share networking or TCP networking.\r\n\r\nPlease try again.", "TCP Server Connection Lost", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts at least two characters, with a digit first and a last character that sorts at
        /// or after A. Example: 2A passes; A2 fails because 2 sorts before A and A is no digit,
        /// giving the number-then-letter message; 2 alone fails on length.
        /// </summary>
        private bool CheckClass() {
            if (txtEntryClass.TextLength < 2) {
                System.Media.SystemSounds.Beep.Play();
                txtEntryClass.Focus();
                lblDialogue.Text = "Please type a valid class before pressing enter, such as 2A.\r\n\r\nYou can use the space bar or tab key to tab between fields.";
                return false;
            }

            int result = 0;
            bool blnNumber = int.TryParse(txtEntryClass.Text.Substring(0, 1), out result);

            // result is overwritten here with the comparison of the last character against A; the
            // parsed number from the line above is not used.
            result = txtEntryClass.Text.Substring((txtEntryClass.Text.Length - 1)).CompareTo("A");
            
            if (result > -1) {
                if (blnNumber)
                    return true;
            }

            System.Media.SystemSounds.Beep.Play();

            if ((result < 0) && (!blnNumber))
                lblDialogue.Text = "Invalid class.  Please type a number followed by a letter, such as 2A.";

            if (result < 0) {
                if (blnNumber)
                    lblDialogue.Text = "Invalid class.  Please type a letter after the number, such as 2A.";
            }

            if ((result > -1) && (!blnNumber))
                lblDialogue.Text = "Invalid class.  Please type a number before the letter, such as 2A.";

            return false;
        }

        /// <summary>
        /// Gives each section label a tooltip with its full name. A name not found among the first
        /// SectionCounter master entries shows as empty text.
        /// </summary>
        private void SetToolTips() {
            ToolTip[] tmpLabelToolTips = new ToolTip[MainWorker.SectionCounter];
            for (int i = 0; i < MainWorker.SectionCounter; i++) {
                tmpLabelToolTips[i] = new ToolTip();
                tmpLabelToolTips[i].SetToolTip(MainWorker.lblSecCtl[i], LookupFullSectionName(MainWorker.lblSecAbbr[i]));
            }
        }

        /// <summary>
        /// Hovering shows the section's full name and contact totals. When the label has the
        /// needed-spot colour, the latest spot for that section is shown as well.
        /// </summary>
        private void SectionMouseHover(object sender, System.EventArgs e) {
            Label clickedLabel = (Label)sender;
            lblPossibleDuplicates.Text = LookupFullSectionName(clickedLabel.Text) + "   " + MainWorker.SectionContactTotals(clickedLabel.Text);

            if (clickedLabel.ForeColor == Variables.MultiplierColorNeededSpot) {
                DisplaySpotOnMouseHover(clickedLabel.Text);
            }
        }

        /// <summary>
        /// Clicking a section label puts its abbreviation into the section box, focuses it and, if
        /// the rig is polled and a spot exists, tunes to it.
        /// </summary>
        private void SectionMouseClick(object sender, System.EventArgs e) {
            Label clickedLabel = (Label)sender;
            txtEntrySpcNum.Text = clickedLabel.Text;
            txtEntrySpcNum.Focus();
            TuneToLastSpotAfterLblSectionClick(clickedLabel.Text);
        }

        private void Form1_MouseMove(object sender, MouseEventArgs e) {

        }

        /// <summary>
        /// Fills all 64 slots, 0 to 63, of the two parallel arrays. Index i of the abbreviation
        /// array pairs with index i of the name array. The index order is not alphabetical.
        /// </summary>
        private void PopulaterMasterSectionList() {
            LookupSectionAbbreviation[1] = "CT"; LookupSectionName[1] = "Connecticut";
            LookupSectionAbbreviation[2] = "MA"; LookupSectionName[2] = "Massachusetts";
            LookupSectionAbbreviation[3] = "ME"; LookupSectionName[3] = "Maine";
            LookupSectionAbbreviation[4] = "NH"; LookupSectionName[4] = "New Hampshire";
            LookupSectionAbbreviation[5] = "RI"; LookupSectionName[5] = "Rhode Island";
            LookupSectionAbbreviation[6] = "VT"; LookupSectionName[6] = "Vermont";
            LookupSectionAbbreviation[7] = "NY"; LookupSectionName[7] = "New York";
            LookupSectionAbbreviation[8] = "NJ"; LookupSectionName[8] = "New Jersey";
            LookupSectionAbbreviation[9] = "AK"; LookupSectionName[9] = "Alaska";
            LookupSectionAbbreviation[10] = "MD"; LookupSectionName[10] = "Maryland";
            LookupSectionAbbreviation[11] = "PA"; LookupSectionName[11] = "Pennsylvania";
            LookupSectionAbbreviation[27] = "DE"; LookupSectionName[27] = "Delaware";
            LookupSectionAbbreviation[12] = "AL"; LookupSectionName[12] = "Alabama";
            LookupSectionAbbreviation[13] = "FL"; LookupSectionName[13] = "Florida";
            LookupSectionAbbreviation[14] = "GA"; LookupSectionName[14] = "Georgia";
            LookupSectionAbbreviation[15] = "KY"; LookupSectionName[15] = "Kentucky";
            LookupSectionAbbreviation[16] = "NC"; LookupSectionName[16] = "North Carolina";
            LookupSectionAbbreviation[17] = "SC"; LookupSectionName[17] = "South Carolina";
            LookupSectionAbbreviation[18] = "TN"; LookupSectionName[18] = "Tennessee";
            LookupSectionAbbreviation[19] = "VA"; LookupSectionName[19] = "Virginia";
            LookupSectionAbbreviation[20] = "AR"; LookupSectionName[20] = "Arkansas";
            LookupSectionAbbreviation[21] = "LA"; LookupSectionName[21] = "Louisiana";
            LookupSectionAbbreviation[22] = "MS"; LookupSectionName[22] = "Mississippi";
            LookupSectionAbbreviation[23] = "NM"; LookupSectionName[23] = "New Mexico";
            LookupSectionAbbreviation[24] = "TX"; LookupSectionName[24] = "Texas";
            LookupSectionAbbreviation[25] = "OK"; LookupSectionName[25] = "Oklahoma";
            LookupSectionAbbreviation[26] = "CA"; LookupSectionName[26] = "California";
            LookupSectionAbbreviation[28] = "AZ"; LookupSectionName[28] = "Arizona";
            LookupSectionAbbreviation[29] = "WA"; LookupSectionName[29] = "Washington";
            LookupSectionAbbreviation[30] = "ID"; LookupSectionName[30] = "Idaho";
            LookupSectionAbbreviation[31] = "MT"; LookupSectionName[31] = "Montana";
            LookupSectionAbbreviation[32] = "NV"; LookupSectionName[32] = "Nevada";
            LookupSectionAbbreviation[33] = "OR"; LookupSectionName[33] = "Oregon";
            LookupSectionAbbreviation[34] = "UT"; LookupSectionName[34] = "Utah";
            LookupSectionAbbreviation[35] = "WY"; LookupSectionName[35] = "Wyoming";
            LookupSectionAbbreviation[37] = "MI"; LookupSectionName[37] = "Michigan";
            LookupSectionAbbreviation[38] = "OH"; LookupSectionName[38] = "Ohio";
            LookupSectionAbbreviation[39] = "WV"; LookupSectionName[39] = "West Virginia";
            LookupSectionAbbreviation[40] = "IL"; LookupSectionName[40] = "Illinois";
            LookupSectionAbbreviation[41] = "IN"; LookupSectionName[41] = "Indiana";
            LookupSectionAbbreviation[42] = "WI"; LookupSectionName[42] = "Wisconsin";
            LookupSectionAbbreviation[43] = "CO"; LookupSectionName[43] = "Colorado";
            LookupSectionAbbreviation[44] = "IA"; LookupSectionName[44] = "Iowa";
            LookupSectionAbbreviation[45] = "KS"; LookupSectionName[45] = "Kansas";
            LookupSectionAbbreviation[46] = "MN"; LookupSectionName[46] = "Minnesota";
            LookupSectionAbbreviation[47] = "MO"; LookupSectionName[47] = "Missouri";
            LookupSectionAbbreviation[48] = "NE"; LookupSectionName[48] = "Nebraska";
            LookupSectionAbbreviation[49] = "ND"; LookupSectionName[49] = "North Dakota";
            LookupSectionAbbreviation[50] = "SD"; LookupSectionName[50] = "South Dakota";
            LookupSectionAbbreviation[36] = "QC"; LookupSectionName[36] = "Quebec";
            LookupSectionAbbreviation[51] = "NS"; LookupSectionName[51] = "Nova Scotia";
            LookupSectionAbbreviation[52] = "MB"; LookupSectionName[52] = "Manitoba";
            LookupSectionAbbreviation[53] = "SK"; LookupSectionName[53] = "Saskatchewan";
            LookupSectionAbbreviation[54] = "AB"; LookupSectionName[54] = "Alberta";
            LookupSectionAbbreviation[55] = "BC"; LookupSectionName[55] = "British Columbia";
            LookupSectionAbbreviation[56] = "NT"; LookupSectionName[56] = "Northern Territories";
            LookupSectionAbbreviation[57] = "DC"; LookupSectionName[57] = "District of Columbia";
            LookupSectionAbbreviation[58] = "HI"; LookupSectionName[58] = "Hawaii";
            LookupSectionAbbreviation[0] = "ON"; LookupSectionName[0] = "Ontario";
            LookupSectionAbbreviation[59] = "NB"; LookupSectionName[59] = "New Brunswick";
            LookupSectionAbbreviation[60] = "PE"; LookupSectionName[60] = "Prince Edward Island";
            LookupSectionAbbreviation[61] = "YT"; LookupSectionName[61] = "Yukon Territory";
            LookupSectionAbbreviation[62] = "NU"; LookupSectionName[62] = "Nunavut";
            LookupSectionAbbreviation[63] = "NL"; LookupSectionName[63] = "Newfoundland-Labrador";
        }

        /// <summary>
        /// Scans master-table indices 0 up to SectionCounter for an exact abbreviation match. An
        /// abbreviation stored at or beyond SectionCounter, or an unknown one, yields an empty
        /// string.
        /// </summary>
        private string LookupFullSectionName(string q) {
            for (int i = 0; i < MainWorker.SectionCounter; i++) {
                if (LookupSectionAbbreviation[i] == q) {
                    return LookupSectionName[i];
                }
            }
            return "";
        }

        private void PreviousContactInfo(string call) {
            // Newest contact first, exact call match only. It fills only the boxes that are still
            // empty and stops at the first match.
            for (int i = QSOList.QSOlist.Count - 1; i > -1; i--) {
                if (QSOList.QSOlist[i].fldCall == call) {
                    if (txtEntryNameR.TextLength == 0)
                        txtEntryNameR.Text = QSOList.QSOlist[i].fldNameR;
                    if (txtEntrySpcNum.TextLength == 0)
                        txtEntrySpcNum.Text = QSOList.QSOlist[i].fldSPCNum;
                    break;
                }
            }
        }

        /// <summary>
        /// Clicking a spot clears the entry boxes and loads the spot: sub-item 1 is read as the
        /// call and sub-item 2 as the frequency. Errors are swallowed.
        /// </summary>
        private void lvDXSpot_Click(object sender, EventArgs e) {
            try
            {
                ClearLocalAllEntryTextBoxes();
                txtEntryCall.Focus();
                lblDialogue.BackColor = Color.FromArgb(0, 192, 192);

                if (lvDXSpot.SelectedItems.Count > 0) {
                    txtEntryCall.Text = lvDXSpot.SelectedItems[0].SubItems[1].Text;
                    txtEntryCall.SelectionLength = 0;
                    txtEntryCall.SelectionStart = txtEntryCall.TextLength;

                    lblDialogue.Text = lvDXSpot.SelectedItems[0].SubItems[1].Text + ": " + lvDXSpot.SelectedItems[0].SubItems[3].Text + " on " + lvDXSpot.SelectedItems[0].SubItems[2].Text + "!";

                    double tmpdblFrequency = 0;
                    // A frequency that does not parse stays 0: the rig is not retuned and the
                    // frequency box is left unchanged.
                    Double.TryParse(lvDXSpot.SelectedItems[0].SubItems[2].Text, out tmpdblFrequency);
                    if (RigInterface.PollingRig && tmpdblFrequency > 0)
                        RigInterface.ChangeFrequency(tmpdblFrequency, true, false);

                    // Every mode other than CW is recorded as SSB. On the 160 band the current
                    // mode is kept instead of the one derived from the frequency.
                    string tmpMode = RigInterface.DetermineMode(tmpdblFrequency, "SSB", false);
                    if (tmpMode != "CW")
                        tmpMode = "SSB";

                    Variables.currentBand = BandSectionStateLookup.BandFromFrequency(tmpdblFrequency.ToString());

                    if (Variables.currentBand == "160")
                        tmpMode = Variables.currentMode;

                    Variables.currentMode = tmpMode;

                    FormFunctions.SetTextToControl(this, txtEntryMode, tmpMode);
                    FormFunctions.SetTextToControl(this, txtEntryBand, Variables.currentBand);

                    CompletedBandMapClicking();

                    if (tmpdblFrequency > 0)
                        FormFunctions.SetTextToControl(this, txtEntryFrequency, tmpdblFrequency.ToString("N5"));

                }
            }
            catch
            {
                //Do Nothing
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e) {
            // The list is rebuilt at once so the filter takes effect, and focus goes back to the
            // call box.
            MainWorker.ListCurrentBandOnly = checkBox1.Checked;
            MainWorker.ListCallsInMainList(this, listView1, -1);
            txtEntryCall.Focus();
        }

        private void btnFind_Click(object sender, EventArgs e) {
            // The file timer is paused while the modal input box is open, so the log is not
            // reloaded underneath the search. It is resumed whether the search runs or is
            // cancelled.
            fileTimer.Enabled = false;
            string tmpstrInput = "";
            System.Media.SystemSounds.Asterisk.Play();
            if (InputBox.Display("Call Sign Search", "Please enter any part of the call sign you are searching for such as the suffix, prefix or whole call.  All partial matches will be returned.", ref tmpstrInput) != DialogResult.Cancel)
                if (tmpstrInput.Length > 0)
                    DupeCheck.ListPrevousContactsIncludingPartials(tmpstrInput.ToUpper(), listView1);
            fileTimer.Enabled = true;
            txtEntryCall.Focus();
        }

        private void listPreviousContactsToolStripMenuItem_Click(object sender, EventArgs e) {
            // The menu item toggles its own check mark; that state decides whether leaving the
            // call box lists earlier contacts.
            if (listPreviousContactsToolStripMenuItem.Checked)
                listPreviousContactsToolStripMenuItem.Checked = false;
            else
                listPreviousContactsToolStripMenuItem.Checked = true;
            Variables.ListPreviousMatchesOnCallTab = listPreviousContactsToolStripMenuItem.Checked;
        }

        private void configureToolStripMenuItem_Click(object sender, EventArgs e) {
            MainWorker.telnetWorker.ShowDXSpottingForm();
        }

        /// <summary>
        /// Both arrays have 64 slots, indexed as filled by PopulaterMasterSectionList.
        /// TCPEntryVerified starts true, so the one-second check does nothing until a contact is
        /// sent over TCP.
        /// </summary>
        internal string[] LookupSectionAbbreviation = new string[64], LookupSectionName = new string[64];
        internal bool TrackOperatingTime = true, PostContestMode, TCPEntryVerified = true;
        internal int TCPSecondsElapsedForVerification;
        internal string LastEnteredCall = "";

        public Form1() {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: settings before anything reads them, the log before coloring and
        /// listing, the master table before the label scan, and the label scan before the tooltips.
        /// Rig and TCP clients start only when an address is set.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e) {
            MainWorker.LoadSettings();
            PostContestMode = MainWorker.Setting("PostContestMode") == "true";
            QSOList.Load();
            PopulaterMasterSectionList();
            AssignLabelsAndEventsOnLoad();
            SetToolTips();
            PopulateExchangeLabels();
            AssignColors();
            ColorSectionsWorkedOnLoad();
            txtEntryBand.Text = Variables.currentBand;
            txtEntryMode.Text = Variables.currentMode;
            MainWorker.ListCallsInMainList(this, listView1, -1);
            UpdateScoreLabels();
            WatchList.OpenWatchListFile();
            if (RigInterface.Address.Length > 0)
                RigInterface.Start();
            MainWorker.telnetWorker.Start(this);
            if (NetworkLogging.ServerAddress.Length > 0)
                TCPNetworkClient.Start(this, NetworkLogging.ServerAddress);
        }

        private void btnLogContact_Click(object sender, EventArgs e) {
            if (!PreLogCheck())
                return;
            // One UTC reading supplies both the date and the time, so they cannot straddle
            // midnight; post-contest mode uses the typed values instead.
            DateTime utc = DateTime.UtcNow;
            VariablesQSO q = new VariablesQSO {
                fldCall = txtEntryCall.Text,
                fldDateStr = PostContestMode ? txtEntryDate.Text : utc.ToString("yyyy-MM-dd"),
                fldTimeOnStr = PostContestMode ? txtEntryTimeOn.Text : utc.ToString("HH:mm"),
                fldBand = txtEntryBand.Text, fldMode = txtEntryMode.Text,
                fldFrequency = RigInterface.PollingRig ? RigInterface.strFrequency : txtEntryFrequency.Text,
                fldSerialNoSent = MainWorker.DetermineSerialNumberSent(true), fldSerialNoR = txtEntrySerialNoR.Text,
                fldNameR = txtEntryNameR.Text, fldSPCNum = txtEntrySpcNum.Text, fldCountryWorked = txtEntryCountryWorked.Text,
                fldPrefix = txtEntryPrefix.Text, fldComputerName = System.Net.Dns.GetHostName()
            };
            // Under TCP networking the contact is added when the server sends it back.
            if (NetworkLogging.TCPNetworkLogging) {
                // The call is remembered and the reply timer reset, so CheckTCPEntryVerification
                // can report a server that never echoes this contact.
                LastEnteredCall = q.fldCall;
                TCPEntryVerified = false;
                TCPSecondsElapsedForVerification = 0;
                TCPNetworkClient.Send(q.ToLine());
            }
            else {
                AddContact(q);
                MainWorker.ListCallsInMainList(this, listView1, -1);
            }
            ClearLocalAllEntryTextBoxes();
            txtEntryCall.Focus();
        }

        /// <summary>
        /// Adding one contact recolors only its own section and then recomputes every score label.
        /// </summary>
        private void AddContact(VariablesQSO q) {
            QSOList.Add(q);
            ColorSectionsWorkedSingle(q.fldSPCNum);
            UpdateScoreLabels();
        }

        /// <summary>
        /// Each contact line from the server is added, whoever sent it, and the list is marked for
        /// rebuilding on a later one-second tick. A matching call confirms this PC's pending entry.
        /// </summary>
        internal void ContactFromServer(string line) {
            VariablesQSO q = VariablesQSO.FromLine(line);
            AddContact(q);
            MainWorker.NeedToList = true;
            if (q.fldCall == LastEnteredCall)
                TCPEntryVerified = true;
        }

        // File-share networking: another PC wrote the shared log file.
        private void fileTimer_Tick(object sender, EventArgs e) {
            // Nothing happens unless the log file has changed. Then the whole log is reloaded, and
            // the list, section colors and scores are rebuilt from it.
            if (!QSOList.ChangedOnDisk())
                return;
            QSOList.Load();
            MainWorker.ListCallsInMainList(this, listView1, -1);
            ColorSectionsWorkedOnLoad();
            UpdateScoreLabels();
        }

        // The count of logged contacts with this call on the band in the band box.
        private int DupeCheckForm1TabFromCall() {
            // Counts exact matches of call and band over the whole log: W1AW logged twice on 20
            // shows Dupe: worked 2 time(s) on 20 m. A count of zero clears the label but leaves
            // the dialogue text as it was.
            int count = 0;
            foreach (VariablesQSO q in QSOList.QSOlist)
                if (q.fldCall == txtEntryCall.Text && q.fldBand == txtEntryBand.Text)
                    count++;
            lblPossibleDuplicates.Text = count > 0 ? "Dupe: worked " + count + " time(s) on " + txtEntryBand.Text + " m" : "";
            if (count > 0)
                lblDialogue.Text = txtEntryCall.Text + " is a dupe on " + txtEntryBand.Text + " m.";
            return count;
        }

        private void FillFieldsWhenTabbingFromCallField() {
            // The prefix runs to the last digit of the leading letters and digits: VE3ABC gives VE3.
            txtEntryPrefix.Text = System.Text.RegularExpressions.Regex.Match(txtEntryCall.Text.Split('/')[0], "^[A-Z0-9]*[0-9]").Value;
            // The country is cleared, then every pattern is tried against the whole call and the
            // last one to match wins. A call matching none leaves the box empty.
            txtEntryCountryWorked.Text = "";
            string[,] countries = { { "^V[AEOY]", "Canada" }, { "^(A[A-L]|[KNW])", "USA" }, { "^(XE|XF)", "Mexico" } };
            for (int i = 0; i < countries.GetLength(0); i++)
                if (System.Text.RegularExpressions.Regex.IsMatch(txtEntryCall.Text, countries[i, 0]))
                    txtEntryCountryWorked.Text = countries[i, 1];
        }

        private void ClearLocalAllEntryTextBoxes() {
            // Band, mode, frequency and date are left alone, so the next contact keeps them.
            foreach (TextBox t in new[] { txtEntryCall, txtEntrySerialNoR, txtEntryNameR, txtEntrySpcNum, txtEntryCountryWorked, txtEntryPrefix, txtEntryTimeOn, txtEntryClass })
                t.Clear();
        }

        // The box that has focus is shown with its colours swapped.
        private void TextEntryGenericEnterEvent(object sender, EventArgs e) {
            // Enter and Leave each swap the colors, so the box shows its normal colors again once
            // focus has left it.
            SwapColors((TextBox)sender);
        }

        private void TextEntryGenericLeaveEvent(object sender, EventArgs e) {
            SwapColors((TextBox)sender);
        }

        private static void SwapColors(TextBox box) {
            Color back = box.BackColor;
            box.BackColor = box.ForeColor;
            box.ForeColor = back;
        }

        private void DisplaySpotOnMouseHover(string section) {
            VariablesWatchListRecords spot;
            // Shows the spot stored for this section, if there is one.
            if (MainWorker.telnetWorker.SectionSpots.TryGetValue(section, out spot))
                lblDialogue.Text = LookupFullSectionName(section) + " spotted: " + spot.Call + " on " + spot.Description;
        }

        private void TuneToLastSpotAfterLblSectionClick(string section) {
            VariablesWatchListRecords spot;
            if (RigInterface.PollingRig && MainWorker.telnetWorker.SectionSpots.TryGetValue(section, out spot))
                RigInterface.ChangeFrequency(double.Parse(spot.Description), true, false);
        }

        private void CompletedBandMapClicking() {
            // After a spot click has changed the band, the dupe check is run again against the new
            // band.
            DupeCheckForm1TabFromCall();
        }
    }
}
