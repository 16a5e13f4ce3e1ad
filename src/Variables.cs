using System.Drawing;

namespace ZalleDor {
    public static class Variables {
        public static string userCall = "", userName = "", userState = "", currentBand = "20", currentMode = "SSB";
        public static bool ListPreviousMatchesOnCallTab = true, FillFieldsWhenTabbingFromCall = true;
        // Section label colours: worked, still needed, and still needed with a spot on the cluster.
        public static Color MultiplierColorWorked = Color.DarkGray, MultiplierColorNeeded = Color.DodgerBlue, MultiplierColorNeededSpot = Color.OrangeRed;
    }
}
