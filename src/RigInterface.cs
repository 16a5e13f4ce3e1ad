using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ZalleDor {
    // Talks to a rig control daemon (rigctld's text protocol) at Address: "f" reads the frequency in Hz, "F <Hz>" sets it.
    public static class RigInterface {
        public static string Address = "", strFrequency = "";
        public static bool PollingRig;
        static StreamReader reader;
        static StreamWriter writer;
        static readonly object rigLock = new object();

        public static void Start() {
            new Thread(Poll) { IsBackground = true }.Start();
        }

        static string Send(string command) {
            lock (rigLock) {
                writer.WriteLine(command);
                return reader.ReadLine();
            }
        }

        // Polls once a second; PollingRig stays true while the rig answers.
        static void Poll() {
            while (true) {
                try {
                    if (!PollingRig) {
                        NetworkStream stream = NetworkLogging.Connect(Address).GetStream();
                        reader = new StreamReader(stream);
                        writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
                    }
                    strFrequency = (double.Parse(Send("f")) / 1000000).ToString("N5");
                    PollingRig = true;
                }
                catch {
                    PollingRig = false;
                }
                Thread.Sleep(1000);
            }
        }

        // The two options are not used by this rig interface.
        public static void ChangeFrequency(double frequencyMHz, bool option1, bool option2) {
            try {
                Send("F " + Math.Round(frequencyMHz * 1000000));
            }
            catch {
                PollingRig = false;
            }
        }

        // "CW" inside a band's CW segment, else the mode given.
        public static string DetermineMode(double frequencyMHz, string mode, bool option) {
            for (int i = 0; i < BandSectionStateLookup.Bands.Length; i++)
                if (frequencyMHz >= BandSectionStateLookup.BandLow[i] && frequencyMHz < BandSectionStateLookup.CWTop[i])
                    return "CW";
            return mode;
        }
    }

    public static class CW {
        public static int KeyingOption;
        public static bool keyboardSending;
    }
}
