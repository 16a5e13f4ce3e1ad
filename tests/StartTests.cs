/*
 * Checks that a new form built from a two-contact log shows the operator's call, name and section,
 * 64 section labels with worked and needed colours, the score labels and the newest contact first.
 */
using Xunit;

namespace ZalleDor.Tests {
    public class StartTests {
        [Fact]
        public void StartShowsTheOperatorSectionsAndScoreFromTheLog() {
            using (Form1 form = TestEnvironment.NewForm("K1ABC,2026-12-13,10:30,20,SSB,1,5,BOB,MA,USA,K1,pc1,14.25000",
                "VE3XYZ,2026-12-13,10:40,40,SSB,2,12,ANN,ON,Canada,VE3,pc1,7.22000")) {
                Assert.Equal("N0CALL ALEX ON", form.lblUrCall.Text + " " + form.lblExchange2.Text + " " + form.lblUrSec.Text);
                Assert.Equal(64, MainWorker.SectionCounter);
                Assert.Equal(Variables.MultiplierColorWorked, form.Controls["lblSecMA"].ForeColor);
                // CT is in neither contact, so it keeps the needed colour.
                Assert.Equal(Variables.MultiplierColorNeeded, form.Controls["lblSecCT"].ForeColor);
                Assert.Equal(new[] { "2", "2", "4", "3" }, new[] { form.lblQSO1.Text, form.lblQSO2.Text, form.lblQSOPoints.Text, form.lblSerialNext.Text });
                Assert.Equal("VE3XYZ", form.listView1.Items[0].Text);
            }
        }
    }
}
