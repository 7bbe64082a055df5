// Stand-in for the game's version server: answers POST /info from a data file and serves the hotfix files beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

// Plain HTTP/1.1 on 127.0.0.1, one request a connection. The data file holds what POST /info
// answers as "data" (its verInfo may be written as an object; it is sent as the JSON string the
// game expects). A GET names a file by its path under the data file's folder.
public sealed class VersionServer : IDisposable
{
    private readonly TcpListener listener;
    private readonly string dataFile;
    private readonly string folder;
    private readonly Action<string> log;

    public int Port { get; private set; }

    public VersionServer(string dataFile, int port, Action<string> log)
    {
        this.dataFile = Path.GetFullPath(dataFile);
        folder = Path.GetDirectoryName(this.dataFile);
        this.log = log;
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public void Start()
    {
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Task.Run(AcceptLoop);
    }

    public void Dispose()
    {
        listener.Stop();
    }

    private async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync();
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Serve(client));
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                string method, path, body;
                if (!ReadRequest(stream, out method, out path, out body))
                {
                    return;
                }
                int status;
                byte[] answer;
                string type;
                if (method == "POST" && path == "/info")
                {
                    answer = Encoding.UTF8.GetBytes(Info());
                    type = "application/json; charset=utf-8";
                    status = 200;
                }
                else if (method == "GET" && FileFor(path) != null)
                {
                    answer = File.ReadAllBytes(FileFor(path));
                    type = "application/octet-stream";
                    status = 200;
                }
                else
                {
                    answer = Encoding.UTF8.GetBytes("not found");
                    type = "text/plain";
                    status = 404;
                }
                log(method + " " + path + (body.Length > 0 ? " [" + body + "]" : "") + " -> " + status + ", " + answer.Length + " bytes");
                string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\n"
                    + "Content-Type: " + type + "\r\n"
                    + "Content-Length: " + answer.Length + "\r\n"
                    + "Connection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(answer, 0, answer.Length);
            }
            catch (Exception e)
            {
                log("error: " + e.Message);
            }
        }
    }

    // Reads the request line, the headers and a body of Content-Length bytes.
    private static bool ReadRequest(Stream stream, out string method, out string path, out string body)
    {
        method = path = body = null;
        List<byte> headBytes = new List<byte>();
        while (headBytes.Count < 4 || headBytes[headBytes.Count - 4] != '\r' || headBytes[headBytes.Count - 3] != '\n'
            || headBytes[headBytes.Count - 2] != '\r' || headBytes[headBytes.Count - 1] != '\n')
        {
            int b = stream.ReadByte();
            if (b < 0 || headBytes.Count > 65536)
            {
                return false;
            }
            headBytes.Add((byte)b);
        }
        string[] lines = Encoding.ASCII.GetString(headBytes.ToArray()).Split("\r\n");
        string[] first = lines[0].Split(' ');
        if (first.Length < 2)
        {
            return false;
        }
        method = first[0].ToUpperInvariant();
        path = first[1];
        int query = path.IndexOf('?');
        if (query >= 0)
        {
            path = path.Substring(0, query);
        }
        path = Uri.UnescapeDataString(path);
        int length = 0;
        for (int i = 1; i < lines.Length; i++)
        {
            int colon = lines[i].IndexOf(':');
            if (colon > 0 && lines[i].Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
            {
                int.TryParse(lines[i].Substring(colon + 1).Trim(), out length);
            }
        }
        byte[] bodyBytes = new byte[length];
        int read = 0;
        while (read < length)
        {
            int n = stream.Read(bodyBytes, read, length - read);
            if (n <= 0)
            {
                break;
            }
            read += n;
        }
        body = Encoding.UTF8.GetString(bodyBytes, 0, read);
        return true;
    }

    // The answer to POST /info, read from the data file each time so edits apply at once.
    private string Info()
    {
        JsonNode data = JsonNode.Parse(File.ReadAllText(dataFile));
        JsonNode verInfo = data["verInfo"];
        if (verInfo is JsonObject)
        {
            data["verInfo"] = verInfo.ToJsonString(Options);
        }
        JsonObject answer = new JsonObject();
        answer["code"] = 1;
        answer["data"] = data;
        return answer.ToJsonString(Options);
    }

    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    // The file a GET path names under the data file's folder; null when missing or outside it.
    private string FileFor(string path)
    {
        string full = Path.GetFullPath(Path.Combine(folder, path.TrimStart('/')));
        string inside = folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        if (!full.StartsWith(inside, StringComparison.Ordinal) || full == dataFile || !File.Exists(full))
        {
            return null;
        }
        return full;
    }
}

public static class Program
{
    // Arguments: [--port N] [--data FILE]; defaults: env VERSION_SERVER_PORT, else 8991, and
    // env VERSION_SERVER_DATA, else data/info.json beside this source file, so edits there apply at once.
    public static int Main(string[] args)
    {
        string portText = Environment.GetEnvironmentVariable("VERSION_SERVER_PORT");
        int port = string.IsNullOrEmpty(portText) ? 8991 : int.Parse(portText);
        string data = Environment.GetEnvironmentVariable("VERSION_SERVER_DATA");
        if (string.IsNullOrEmpty(data))
        {
            data = Path.Combine(SourceFolder(), "data", "info.json");
        }
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port")
            {
                port = int.Parse(args[i + 1]);
            }
            else if (args[i] == "--data")
            {
                data = args[i + 1];
            }
        }
        if (args.Length % 2 != 0 || !File.Exists(data))
        {
            Console.Error.WriteLine("usage: VersionServer [--port N] [--data FILE]  (data file: " + data + ")");
            return 2;
        }
        object gate = new object();
        using (VersionServer server = new VersionServer(data, port, line =>
        {
            lock (gate)
            {
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + line);
            }
        }))
        {
            server.Start();
            Console.WriteLine("version server on http://127.0.0.1:" + server.Port + "/ with " + Path.GetFullPath(data));
            Thread.Sleep(Timeout.Infinite);
        }
        return 0;
    }

    private static string SourceFolder([CallerFilePath] string file = "")
    {
        return Path.GetDirectoryName(file);
    }
}
