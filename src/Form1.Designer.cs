using System.Drawing;
using System.Windows.Forms;

namespace ZalleDor {
    partial class Form1 {
        private System.ComponentModel.IContainer components = new System.ComponentModel.Container();
        internal TextBox txtEntryCall, txtEntrySerialNoR, txtEntryNameR, txtEntrySpcNum, txtEntryPrefix, txtEntryCountryWorked,
            txtEntryTimeOn, txtEntryDate, txtEntryBand, txtEntryMode, txtEntryFrequency, txtEntryClass, txtDXSpotting;
        internal Label lblDialogue, lblPossibleDuplicates, lblSmallDialogue, lblTimeRegular, lblAMPM, lblTimeUTC, label5, lblOperatingTime,
            lblUserFrequency, lblUrCall, lblExchange2, lblUrSec, lblQSO1, lblQSO2, lblQSO3, lblQSOPoints, lblQSO20, lblQSO60, lblSerialNext, lblRecentContacts;
        internal ListView listView1, lvDXSpot;
        internal Button btnLogContact, btnFind, btnDelete;
        internal CheckBox checkBox1, chkAnyPortionOfCall;
        internal RadioButton radioButtonLast20, radioButtonAl;
        internal MenuStrip menuStrip1;
        internal ToolStripMenuItem listPreviousContactsToolStripMenuItem, qSOsHrRateThisPCOnlyToolStripMenuItem, configureToolStripMenuItem;
        internal Timer tmrSecond, tmrMinute, fileTimer;

        protected override void Dispose(bool disposing) {
            if (disposing)
                components.Dispose();
            base.Dispose(disposing);
        }

        private T Add<T>(T control, string name, string text, int x, int y, int width, int height = 20) where T : Control {
            control.Name = name;
            control.Text = text;
            control.SetBounds(x, y, width, height);
            control.TabIndex = Controls.Count;
            Controls.Add(control);
            return control;
        }

        private Label AddLabel(string name, string text, int x, int y, int width, int height = 18) {
            return Add(new Label(), name, text, x, y, width, height);
        }

        // A caption above the box at x, and the box.
        private TextBox AddEntry(string name, string caption, int x, int width) {
            AddLabel("", caption, x, 58, width);
            return Add(new TextBox(), name, "", x, 76, width);
        }

        private void InitializeComponent() {
            SuspendLayout();
            Text = "NA SSB Sprint";
            ClientSize = new Size(1000, 690);
            Font = new Font("Microsoft Sans Serif", 8.25F);

            txtEntryCall = AddEntry("txtEntryCall", "Call", 10, 110);
            txtEntryCall.CharacterCasing = CharacterCasing.Upper;
            txtEntryCall.Leave += txtEntryCall_Leave;
            txtEntrySerialNoR = AddEntry("txtEntrySerialNoR", "Serial", 125, 50);
            txtEntryNameR = AddEntry("txtEntryNameR", "Name", 180, 90);
            txtEntrySpcNum = AddEntry("txtEntrySpcNum", "S/P/C", 275, 50);
            txtEntryPrefix = AddEntry("txtEntryPrefix", "Prefix", 330, 50);
            txtEntryCountryWorked = AddEntry("txtEntryCountryWorked", "Country", 385, 90);
            txtEntryTimeOn = AddEntry("txtEntryTimeOn", "Time", 480, 55);
            txtEntryTimeOn.Leave += txtEntryTimeOn_Leave;
            txtEntryDate = AddEntry("txtEntryDate", "Date", 540, 80);
            txtEntryBand = AddEntry("txtEntryBand", "Band", 625, 40);
            txtEntryMode = AddEntry("txtEntryMode", "Mode", 670, 45);
            txtEntryFrequency = AddEntry("txtEntryFrequency", "MHz", 720, 75);
            // The sprint exchange has no class.
            txtEntryClass = Add(new TextBox(), "txtEntryClass", "", 0, 0, 10);
            txtEntryClass.Visible = false;
            btnLogContact = Add(new Button(), "btnLogContact", "Log", 805, 74, 60, 24);
            btnLogContact.Click += btnLogContact_Click;
            AcceptButton = btnLogContact;
            btnFind = Add(new Button(), "btnFind", "Find", 870, 74, 60, 24);
            btnFind.Click += btnFind_Click;
            btnDelete = Add(new Button(), "btnDelete", "Delete", 935, 74, 60, 24);
            btnDelete.Visible = false;

            lblUrCall = AddLabel("lblUrCall", "", 10, 30, 90, 20);
            lblExchange2 = AddLabel("lblExchange2", "", 100, 30, 90, 20);
            lblUrSec = AddLabel("lblUrSec", "", 190, 30, 50, 20);
            lblTimeRegular = AddLabel("lblTimeRegular", "", 480, 30, 60);
            lblAMPM = AddLabel("lblAMPM", "", 540, 30, 30);
            lblTimeUTC = AddLabel("lblTimeUTC", "", 580, 30, 70);
            label5 = AddLabel("label5", "", 650, 30, 80);
            AddLabel("", "On time", 735, 30, 50);
            lblOperatingTime = AddLabel("lblOperatingTime", "0:00:00", 785, 30, 60);
            lblUserFrequency = AddLabel("lblUserFrequency", "", 860, 28, 130, 22);
            lblUserFrequency.Visible = false;

            lblDialogue = AddLabel("lblDialogue", "", 10, 105, 600, 65);
            lblPossibleDuplicates = AddLabel("lblPossibleDuplicates", "", 620, 105, 370);
            lblSmallDialogue = AddLabel("lblSmallDialogue", "", 620, 128, 370, 40);

            string[] scoreCaptions = { "QSOs", "Mults", "Points", "Score", "Rate 20m", "Rate 60m", "Next #" };
            string[] scoreNames = { "lblQSO1", "lblQSO2", "lblQSO3", "lblQSOPoints", "lblQSO20", "lblQSO60", "lblSerialNext" };
            Label[] scores = new Label[scoreNames.Length];
            for (int i = 0; i < scores.Length; i++) {
                AddLabel("", scoreCaptions[i], 10 + i * 140, 178, 60);
                scores[i] = AddLabel(scoreNames[i], "0", 70 + i * 140, 178, 70);
            }
            lblQSO1 = scores[0]; lblQSO2 = scores[1]; lblQSO3 = scores[2]; lblQSOPoints = scores[3]; lblQSO20 = scores[4]; lblQSO60 = scores[5]; lblSerialNext = scores[6];

            lblRecentContacts = AddLabel("lblRecentContacts", "Recent contacts (click: copy last)", 10, 205, 200);
            lblRecentContacts.Click += lblRecentContacts_Click;
            checkBox1 = Add(new CheckBox(), "checkBox1", "This band only", 220, 202, 110);
            checkBox1.CheckedChanged += checkBox1_CheckedChanged;
            radioButtonLast20 = Add(new RadioButton(), "radioButtonLast20", "Last 20", 340, 202, 70);
            radioButtonLast20.Checked = true;
            radioButtonLast20.Enter += radioButtonLast20_Enter;
            radioButtonAl = Add(new RadioButton(), "radioButtonAl", "All", 415, 202, 50);
            radioButtonAl.Enter += radioButtonAl_Enter;
            radioButtonAl.CheckedChanged += checkBox1_CheckedChanged;
            chkAnyPortionOfCall = Add(new CheckBox(), "chkAnyPortionOfCall", "Any portion of call", 475, 202, 140);
            chkAnyPortionOfCall.Enter += chkAnyPortionOfCall_Enter;

            listView1 = Add(new ListView(), "listView1", "", 10, 228, 980, 210);
            listView1.View = View.Details;
            listView1.FullRowSelect = true;
            string[] columns = { "Call", "Date", "Time", "Band", "Mode", "Sent", "Rcvd", "Name", "S/P/C", "Country", "Prefix", "PC", "", "", "", "", "", "", "", "MHz" };
            foreach (string c in columns)
                listView1.Columns.Add(c, c.Length == 0 ? 0 : 75);

            string[] sections = { "CT", "MA", "ME", "NH", "RI", "VT", "NY", "NJ", "DE", "MD", "PA", "DC", "VA", "NC", "SC", "GA", "FL", "AL", "TN", "KY",
                "AR", "LA", "MS", "NM", "TX", "OK", "CA", "AZ", "WA", "ID", "MT", "NV", "OR", "UT", "WY", "AK", "HI", "MI", "OH", "WV",
                "IL", "IN", "WI", "CO", "IA", "KS", "MN", "MO", "NE", "ND", "SD", "NL", "NS", "PE", "NB", "QC", "ON", "MB", "SK", "AB",
                "BC", "NT", "YT", "NU" };
            for (int i = 0; i < sections.Length; i++)
                AddLabel("lblSec" + sections[i], sections[i], 10 + i % 20 * 49, 448 + i / 20 * 20, 45);

            AddLabel("", "DX spots", 10, 538, 60);
            txtDXSpotting = Add(new TextBox(), "txtDXSpotting", "", 70, 535, 200);
            txtDXSpotting.TextChanged += txtDXSpotting_TextChanged;
            lvDXSpot = Add(new ListView(), "lvDXSpot", "", 10, 560, 980, 120);
            lvDXSpot.View = View.Details;
            lvDXSpot.FullRowSelect = true;
            foreach (string c in new[] { "Time", "Call", "MHz", "Comment" })
                lvDXSpot.Columns.Add(c, c == "Comment" ? 500 : 90);
            lvDXSpot.Click += lvDXSpot_Click;

            listPreviousContactsToolStripMenuItem = new ToolStripMenuItem("List previous contacts on call tab") { Checked = true };
            listPreviousContactsToolStripMenuItem.Click += listPreviousContactsToolStripMenuItem_Click;
            qSOsHrRateThisPCOnlyToolStripMenuItem = new ToolStripMenuItem("QSOs/hr rate: this PC only") { CheckOnClick = true };
            configureToolStripMenuItem = new ToolStripMenuItem("Configure...");
            configureToolStripMenuItem.Click += configureToolStripMenuItem_Click;
            menuStrip1 = new MenuStrip { Name = "menuStrip1" };
            menuStrip1.Items.Add(new ToolStripMenuItem("Options", null, listPreviousContactsToolStripMenuItem, qSOsHrRateThisPCOnlyToolStripMenuItem));
            menuStrip1.Items.Add(new ToolStripMenuItem("DX Spotting", null, configureToolStripMenuItem));
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;

            tmrSecond = new Timer(components) { Interval = 1000, Enabled = true };
            tmrSecond.Tick += tmrSecond_Tick;
            tmrMinute = new Timer(components) { Interval = 60000, Enabled = true };
            tmrMinute.Tick += tmrMinute_Tick;
            fileTimer = new Timer(components) { Interval = 3000, Enabled = true };
            fileTimer.Tick += fileTimer_Tick;

            Load += Form1_Load;
            MouseMove += Form1_MouseMove;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
