using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace ZalleDor {
    public static class NetworkLogging {
        public static bool TCPNetworkLogging;
        public static string ServerAddress = "";

        // Opens a TCP connection to "host:port".
        public static TcpClient Connect(string address) {
            int colon = address.LastIndexOf(':');
            return new TcpClient(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
        }
    }

    // The TCP networking client: sends each contact to the server as one log line; every line the server sends is a contact.
    public static class TCPNetworkClient {
        static TcpClient client;
        static StreamWriter writer;

        public static bool ClientConnectionStatus() {
            return client != null && client.Connected;
        }

        public static void Start(Form1 form, string address) {
            NetworkLogging.TCPNetworkLogging = true;
            new Thread(() => {
                while (true) {
                    TcpClient connection = null;
                    try {
                        client = connection = NetworkLogging.Connect(address);
                        writer = new StreamWriter(connection.GetStream()) { AutoFlush = true };
                        StreamReader reader = new StreamReader(connection.GetStream());
                        string line;
                        while ((line = reader.ReadLine()) != null) {
                            string contact = line;
                            form.BeginInvoke((Action)(() => form.ContactFromServer(contact)));
                        }
                        connection.Close();
                    }
                    catch {
                    }
                    if (client == connection)
                        client = null;
                    Thread.Sleep(2000);
                }
            }) { IsBackground = true }.Start();
        }

        public static void Send(string line) {
            writer.WriteLine(line);
        }
    }

    // Every Minutes minutes, sends the score to the scoreboard at Address (an http URL) when one is set.
    public static class WebContestStatusUploader {
        public static string ValueScore1, ValueScore2, ValueScore3, ValueScore4, Q20, Q60, Address = "";
        public static int Minutes = 5;
        static int minutesElapsed;

        public static void MinuteTick() {
            if (Address.Length == 0 || ++minutesElapsed < Minutes)
                return;
            minutesElapsed = 0;
            string url = Address + "?call=" + Uri.EscapeDataString(Variables.userCall) + "&qsos=" + Uri.EscapeDataString(ValueScore1) +
                "&mults=" + Uri.EscapeDataString(ValueScore2) + "&points=" + Uri.EscapeDataString(ValueScore3) + "&score=" + Uri.EscapeDataString(ValueScore4) +
                "&q20=" + Uri.EscapeDataString(Q20) + "&q60=" + Uri.EscapeDataString(Q60);
            // A plain HTTP GET on a thread of its own: under Mono, WebClient waits for pool threads that system sounds hold.
            new Thread(() => {
                try {
                    Uri uri = new Uri(url);
                    using (TcpClient client = new TcpClient(uri.Host, uri.Port)) {
                        StreamWriter writer = new StreamWriter(client.GetStream());
                        writer.Write("GET " + uri.PathAndQuery + " HTTP/1.0\r\nHost: " + uri.Authority + "\r\n\r\n");
                        writer.Flush();
                        new StreamReader(client.GetStream()).ReadLine();
                    }
                }
                catch {
                }
            }) { IsBackground = true }.Start();
        }
    }

    // Client of the companion logger's API at Address: asks whether a value of a log field is in its master log.
    // The request is one line "FIELD,value"; the answer is YES or NO.
    public static class N3FJPAPIClient {
        public static string Address = "";

        public static void CheckMasterFileForEntity(string entity, Label dialogue, string field) {
            if (Address.Length == 0 || entity.Length == 0)
                return;
            try {
                using (TcpClient client = NetworkLogging.Connect(Address)) {
                    client.ReceiveTimeout = 2000;
                    StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                    writer.WriteLine(field + "," + entity);
                    if (new StreamReader(client.GetStream()).ReadLine() == "NO")
                        dialogue.Text += "\r\n" + entity + " is new in your master log!";
                }
            }
            catch {
            }
        }
    }
}
