// A plain stand-in for the time service and the game's server, which can't be had here.
// It listens on 127.0.0.1 only and is addressed as an HTTP proxy (http_proxy), but it answers
// every request itself and never connects onward to any other host.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInServer
{
    public class Server : IDisposable
    {
        private readonly TcpListener listener;
        private Thread acceptThread;
        private volatile bool running;

        public Server(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get; private set; }

        public void Start()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "StandInServer" };
            acceptThread.Start();
        }

        public void Stop()
        {
            if (!running) return;
            running = false;
            listener.Stop();
            acceptThread.Join();
        }

        public void Dispose() { Stop(); }

        private void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { break; }
                catch (ObjectDisposedException) { break; }
                new Thread(() => Handle(client)) { IsBackground = true }.Start();
            }
        }

        private static void Handle(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 10000;
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    if (string.IsNullOrEmpty(requestLine)) return;
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { } // skip the headers
                    string[] parts = requestLine.Split(' ');
                    string path = parts.Length >= 2 && parts[0] == "GET" ? PathOf(parts[1]) : "";
                    string status = "200 OK", body;
                    if (path == "/cgi-bin/cgi_svrtime")
                        body = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    else if (path.EndsWith("/StringContentServlet.do", StringComparison.Ordinal))
                        body = "string content from the stand-in server";
                    else
                    {
                        status = "404 Not Found";
                        body = "not found";
                    }
                    byte[] content = Encoding.UTF8.GetBytes(body);
                    // Each connection gets one answer and is then closed, because the header says
                    // Connection: close and the client is disposed after the write. An HTTP/1.1
                    // server may instead keep the connection open for more requests.
                    string head = "HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\n"
                        + "Content-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(content, 0, content.Length);
                }
                catch (IOException) { }
                catch (SocketException) { }
            }
        }

        // Proxy form "http://host:port/path?query" or origin form "/path?query" -> "/path".
        private static string PathOf(string target)
        {
            Uri uri;
            string path = Uri.TryCreate(target, UriKind.Absolute, out uri) && uri.Scheme.StartsWith("http")
                ? uri.AbsolutePath : target;
            int q = path.IndexOf('?');
            return q >= 0 ? path.Substring(0, q) : path;
        }
    }
}
