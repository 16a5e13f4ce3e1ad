// Stand-in for the WinKeyer CW keyer device: no keyer is attached here, so its status stays 0 (idle).
namespace ZalleDor {
    public static class Winkey {
        public static int WKStatus;
    }
}
