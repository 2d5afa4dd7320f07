// Stand-in for the game's message server, which is not rebuilt: a small HTTP server on 127.0.0.1. A GET
// answers with the JSON array of the messages in its data file whose id is above the lastMsgID query
// value; a GET of a .png path answers with a blank image (the art is missing). It also serves requests
// sent to it as a proxy, so the game's own server address can be pointed at it with http_proxy.
// Run: dotnet run --project stubs/MessageServer -- PORT [DATA_FILE]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

public sealed class MessageServer : IDisposable
{
    static readonly byte[] BlankPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAAAAACPAi4CAAAAKUlEQVR42u3MQREAAAwCIPuX1hD77SAA6VEEAoFAIBAIBAKBQCAQfA8Gpwvw4qrwDDIAAAAASUVORK5CYII=");

    readonly TcpListener m_listener;
    readonly string m_dataFile;

    public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

    /// <summary>Listens on 127.0.0.1 at the port (0 picks a free one) and serves until disposed.</summary>
    public MessageServer(int port, string dataFile)
    {
        m_dataFile = dataFile;
        m_listener = new TcpListener(IPAddress.Loopback, port);
        m_listener.Start();
        Task.Run(Serve);
    }

    static void Main(string[] args)
    {
        string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "messages.json");
        using (MessageServer server = new MessageServer(int.Parse(args[0]), data))
        {
            Console.WriteLine("Message server on http://127.0.0.1:" + server.Port + "/ with " + data + "; Ctrl+C stops it.");
            Task.Delay(-1).Wait();
        }
    }

    async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = await m_listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Answer(client));
        }
    }

    void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }

            // The target is a path, or a whole URL when the server is used as a proxy.
            string target = request.Length > 1 ? request[1] : "/";
            string path = target.Contains("://") ? new Uri(target).AbsolutePath : target.Split('?')[0];
            byte[] body;
            string type;
            if (path.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            {
                body = BlankPng;
                type = "image/png";
            }
            else
            {
                Match last = Regex.Match(target, @"[?&]lastMsgID=(-?\d+)");
                int lastId = last.Success ? int.Parse(last.Groups[1].Value) : 0;
                JArray newer = new JArray(JArray.Parse(File.ReadAllText(m_dataFile)).Where(m => (int)m["id"] > lastId));
                body = Encoding.UTF8.GetBytes(newer.ToString());
                type = "application/json";
            }
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
    }

    public void Dispose()
    {
        m_listener.Stop();
    }
}
