// Stands in for the eXplorer web portal (agent commands, file uploads, update downloads, licence server): a minimal HTTP/1.1 server on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Portal
{
    /// <summary>
    /// Reached as the agent's proxy, so requests carry the portal's absolute URLs; the last path segment names the call.
    /// Folder: runinfo.txt (operator's lines "Action=...", "CommandLine=...", "IP=..." repeated), uploads/ (every
    /// uploaded file, "call_filename"), updates/ (Agent.zip, Service.zip, served under /setups/), calls.log.
    /// </summary>
    public class PortalServer
    {
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        readonly TcpListener listener;
        readonly object logLock = new object();

        public string Folder { get; }
        // The licence server hands out no key: only a test's own call sets one.
        public string UpdateKey { get; set; }
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public PortalServer(string folder, int port)
        {
            Folder = folder;
            Directory.CreateDirectory(Path.Combine(folder, "uploads"));
            Directory.CreateDirectory(Path.Combine(folder, "updates"));
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        // Portal.exe <port> [folder]
        public static void Main(string[] args)
        {
            var portal = new PortalServer(args.Length > 1 ? args[1] : "portal", int.Parse(args[0]));
            portal.Start();
            Console.WriteLine("Portal on 127.0.0.1:" + portal.Port + ", folder " + Path.GetFullPath(portal.Folder));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try { while (true) { TcpClient tcp = listener.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => Serve(tcp)); } }
                catch (Exception) { } // stopped
            }) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Stop();

        /// <summary>Same scheme as the agent's CryptHelper.DecryptString: base64(IV + AES-256-CBC), key SHA-256 of the key string.</summary>
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha256 = SHA256.Create())
            {
                aes.Key = sha256.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray());
            }
        }

        void Serve(TcpClient tcp)
        {
            using (tcp)
            using (NetworkStream stream = tcp.GetStream())
            {
                try
                {
                    string[] request = ReadLine(stream).Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    if (headers.TryGetValue("Expect", out string expect) && expect.StartsWith("100")) Write(stream, Latin1.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    byte[] body = ReadBody(stream, headers);
                    Uri uri = new Uri(new Uri("http://" + (headers.TryGetValue("Host", out string host) ? host : "localhost")), request[1]);

                    string status = "200 OK";
                    byte[] answer = Handle(request[0], uri, headers, body, ref status);
                    Write(stream, Latin1.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + answer.Length + "\r\nContent-Type: application/octet-stream\r\nConnection: close\r\n\r\n"));
                    Write(stream, answer);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
            }
        }

        byte[] Handle(string method, Uri uri, Dictionary<string, string> headers, byte[] body, ref string status)
        {
            string call = uri.Segments.Last().Trim('/');
            headers.TryGetValue("Content-Type", out string contentType);
            string detail = contentType != null && contentType.StartsWith("multipart/form-data") ? "stored " + Store(call, contentType, body) : Latin1.GetString(body);
            lock (logLock)
            {
                File.AppendAllText(Path.Combine(Folder, "calls.log"), string.Format("{0:s} {1} {2} {3}{4}", DateTime.Now, method, uri.AbsoluteUri, detail, Environment.NewLine));
            }

            switch (call)
            {
                case "GetRunInfo":
                    return Encoding.UTF8.GetBytes(RunInfo(uri.Host));
                case "CheckLicense":
                    return new byte[0]; // the licence server gives no key
                case "PostInfo":
                case "PostNetworkDiscovery":
                    return Latin1.GetBytes("Licence refused"); // the agent's licence check looks for "ok" in these answers
            }
            if (uri.AbsolutePath.StartsWith("/setups/"))
            {
                string file = Path.Combine(Folder, "updates", call);
                if (File.Exists(file)) return File.ReadAllBytes(file);
                status = "404 Not Found";
                return Latin1.GetBytes("No such file");
            }
            return Latin1.GetBytes("Recorded");
        }

        string RunInfo(string host)
        {
            string file = Path.Combine(Folder, "runinfo.txt");
            var xml = new StringBuilder("<RunInfo>");
            var ips = new StringBuilder();
            foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new[] { "Action=Nothing to do!" })
            {
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                string key = line.Substring(0, eq).Trim(), value = SecurityElement.Escape(line.Substring(eq + 1).Trim());
                if (key == "IP") ips.Append("<IP>" + value + "</IP>");
                else if (key == "Action" || key == "CommandLine") xml.Append("<" + key + ">" + value + "</" + key + ">");
            }
            xml.Append("<IPs>" + ips + "</IPs>");
            foreach (string component in new[] { "Agent", "Service" })
            {
                string update = Path.Combine(Folder, "updates", component + ".zip");
                if (!File.Exists(update) || string.IsNullOrEmpty(UpdateKey)) continue;
                string hash;
                using (SHA256 sha256 = SHA256.Create()) hash = BitConverter.ToString(sha256.ComputeHash(File.ReadAllBytes(update))).Replace("-", "");
                string json = "{\"Hash\":\"" + hash + "\",\"DownloadUrl\":\"http://" + host + "/setups/" + component + ".zip\"}";
                // the agent decrypts the detail with its UpdateKey in upper case
                xml.Append("<Update" + component + "Detail>" + Encrypt(json, UpdateKey.ToUpperInvariant()) + "</Update" + component + "Detail>");
            }
            return xml.Append("</RunInfo>").ToString();
        }

        string Store(string call, string contentType, byte[] body)
        {
            string text = Latin1.GetString(body);
            string boundary = "--" + contentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
            int start = text.IndexOf("\r\n\r\n", text.IndexOf(boundary)) + 4;
            int end = text.IndexOf("\r\n" + boundary, start);
            string name = call + "_" + Path.GetFileName(Regex.Match(text, "filename=\"([^\"]*)\"").Groups[1].Value);
            File.WriteAllBytes(Path.Combine(Folder, "uploads", name), Latin1.GetBytes(text.Substring(start, end - start)));
            return name;
        }

        static byte[] ReadBody(Stream stream, Dictionary<string, string> headers)
        {
            if (headers.TryGetValue("Content-Length", out string length)) return ReadExactly(stream, int.Parse(length));
            if (!headers.TryGetValue("Transfer-Encoding", out string encoding) || !encoding.Contains("chunked")) return new byte[0];
            var body = new MemoryStream();
            for (int size; (size = Convert.ToInt32(ReadLine(stream).Split(';')[0].Trim(), 16)) > 0; ReadLine(stream))
            {
                body.Write(ReadExactly(stream, size), 0, size);
            }
            while (ReadLine(stream).Length > 0) { } // trailer
            return body.ToArray();
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = stream.Read(buffer, read, count - read)) == 0) throw new EndOfStreamException();
            }
            return buffer;
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b; (b = stream.ReadByte()) != '\n'; line.Append((char)b))
            {
                if (b < 0) throw new EndOfStreamException();
            }
            return line.ToString().TrimEnd('\r');
        }

        static void Write(Stream stream, byte[] data) => stream.Write(data, 0, data.Length);
    }
}
