// Stand-in for the game's outside hosts, on 127.0.0.1 only: an HTTP server that the game reaches as its
// http_proxy (the cloud trigger file Trigger.txt, the user-info post) and that also serves the exchange-code
// server; and the SNTP responder (SntpResponder.cs) for the NTP pool names that the hosts file points here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
    public static class StandInServers
    {
        /// <summary>The port of the http_proxy setting when it points at this machine, else 18080.</summary>
        public static readonly int HttpPort = ProxyPort();
        public static readonly string ExchangeUrl = "http://127.0.0.1:" + HttpPort + "/exchange?code=";

        /// <summary>The last user-info JSON (form field "datainfo") that was posted.</summary>
        public static volatile string LastUserInfo;

        private static bool started;

        /// <summary>Starts the servers once per process; a port another run already holds is left to it.</summary>
        public static void Start()
        {
            lock (typeof(StandInServers))
            {
                if (started)
                {
                    return;
                }
                started = true;
                StartHttp();
                SntpResponder.Start();
            }
        }

        private static int ProxyPort()
        {
            Uri proxy;
            string setting = Environment.GetEnvironmentVariable("http_proxy");
            return setting != null && Uri.TryCreate(setting, UriKind.Absolute, out proxy) && proxy.IsLoopback ? proxy.Port : 18080;
        }

        public static string DataFile(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "Servers", name);
        }

        private static void StartHttp()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, HttpPort);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.WriteLine("stand-in HTTP server: port " + HttpPort + " is taken (" + e.Message + "), using that one");
                return;
            }
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }) { IsBackground = true, Name = "stand-in http" }.Start();
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string[] request = ReadLine(stream).Split(' ');
                    Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
                    {
                        int colon = line.IndexOf(':');
                        headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    string length;
                    byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                    for (int read = 0; read < body.Length;)
                    {
                        int n = stream.Read(body, read, body.Length - read);
                        if (n <= 0) break;
                        read += n;
                    }
                    string host;
                    headers.TryGetValue("Host", out host);
                    // A proxy request carries the absolute URL; a direct one only the path.
                    Uri url = request[1].StartsWith("http://") ? new Uri(request[1]) : new Uri("http://" + host + request[1]);
                    int status = 200;
                    string answer = Answer(request[0], url, Encoding.UTF8.GetString(body), ref status);
                    Write(stream, status, answer);
                }
                catch (Exception e)
                {
                    Write(stream, 400, e.Message);
                }
            }
        }

        private static string Answer(string method, Uri url, string body, ref int status)
        {
            // Any host's path ending in /Trigger.txt gets the same local file, whatever host the
            // URL names.
            if (method == "GET" && url.AbsolutePath.EndsWith("/Trigger.txt"))
            {
                return File.ReadAllText(DataFile("Trigger.txt"));
            }
            if (method == "GET" && url.IsLoopback && url.AbsolutePath == "/exchange")
            {
                return ExchangeServer.Answer(Query(url.Query, "code"));
            }
            if (method == "POST")
            {
                string info = Query(body, "datainfo");
                if (info != null)
                {
                    LastUserInfo = info;
                    return "ok";
                }
            }
            // Anything not listed gets 404 here, where a real proxy would pass the request on to
            // the host in the URL.
            status = 404;
            return "not served here: " + method + " " + url;
        }

        private static string Query(string form, string key)
        {
            foreach (string pair in form.TrimStart('?').Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == key)
                {
                    return WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            return null;
        }

        private static string ReadLine(Stream stream)
        {
            List<byte> line = new List<byte>();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r') line.Add((byte)b);
            }
            return Encoding.UTF8.GetString(line.ToArray());
        }

        private static void Write(Stream stream, int status, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Bad Request") + "\r\nContent-Type: text/plain; charset=utf-8\r\n"
                + "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
