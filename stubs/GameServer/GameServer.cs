// Stand-in for the game's own web server (result log, remote level data, "my game" image): a small
// HTTP server on 127.0.0.1 at a free port, started by the host (example, tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

namespace StandIns
{
    public static class GameServer
    {
        public class ResultLog
        {
            public int Number;
            public int Level;
            public int Second;
            public int Medal;
            public string Ip;
            public int IsPhone;
            public string UserId;
            public int IsSuccess;
            public int Version;

            public override string ToString()
            {
                return string.Format("#{0} level={1} second={2} medal={3} ip={4} is_phone={5} userid={6} is_success={7} version={8}",
                    Number, Level, Second, Medal, Ip, IsPhone, UserId, IsSuccess, Version);
            }
        }

        static HttpListener _listener;
        static string _url;
        static List<ResultLog> _resultLogs;
        static object _lock = new object();

        // Base URL while running ("http://127.0.0.1:PORT"), else null.
        public static string Url
        {
            get { return _url; }
        }

        // Rows posted to /insert_result_log, in order; read them under no other thread's writes
        // (the server adds to it from its own thread).
        public static List<ResultLog> ResultLogs
        {
            get
            {
                lock (_lock)
                {
                    if (_resultLogs == null)
                    {
                        _resultLogs = new List<ResultLog>();
                    }
                    return _resultLogs;
                }
            }
        }

        public static string Start()
        {
            lock (_lock)
            {
                if (_listener != null && _listener.IsListening)
                {
                    return _url;
                }

                // The free port is found by binding port 0; another process may take it before the
                // listener does, so a few tries are made.
                for (int attempt = 0; ; attempt++)
                {
                    int port = FreePort();
                    string url = "http://127.0.0.1:" + port;
                    var listener = new HttpListener();
                    listener.Prefixes.Add(url + "/");
                    try
                    {
                        listener.Start();
                    }
                    catch (HttpListenerException)
                    {
                        listener.Close();
                        if (attempt >= 4)
                        {
                            throw;
                        }
                        continue;
                    }

                    _listener = listener;
                    _url = url;
                    var thread = new Thread(() => Serve(listener));
                    thread.IsBackground = true;
                    thread.Name = "GameServer";
                    thread.Start();
                    Debug.Log("Server: listening at " + url);
                    return url;
                }
            }
        }

        public static void Stop()
        {
            lock (_lock)
            {
                if (_listener != null)
                {
                    _listener.Close();
                    _listener = null;
                    _url = null;
                }
            }
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Stop() closed the listener.
                    return;
                }

                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Debug.Log("Server: error " + e.Message);
                    try
                    {
                        context.Response.Abort();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string method = request.HttpMethod;
            string path = request.Url.AbsolutePath;
            string result;

            if (method == "POST" && path == "/insert_result_log")
            {
                Dictionary<string, string> form = ReadForm(request);
                ResultLog row = new ResultLog
                {
                    Level = FormInt(form, "level"),
                    Second = FormInt(form, "second"),
                    Medal = FormInt(form, "medal"),
                    Ip = FormString(form, "ip"),
                    IsPhone = FormInt(form, "is_phone"),
                    UserId = FormString(form, "userid"),
                    IsSuccess = FormInt(form, "is_success"),
                    Version = FormInt(form, "version"),
                };
                lock (_lock)
                {
                    ResultLogs.Add(row);
                    row.Number = _resultLogs.Count;
                }
                Respond(context, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(row.ToString()));
                result = "#" + row.Number;
            }
            else if (method == "POST" && path == "/load_level")
            {
                Dictionary<string, string> form = ReadForm(request);
                string line = LevelLine(FormInt(form, "Level"));
                if (line == null)
                {
                    Respond(context, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("no such level"));
                    result = "404";
                }
                else
                {
                    Respond(context, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(line));
                    result = "level " + FormInt(form, "Level");
                }
            }
            else if (method == "GET" && Regex.IsMatch(path, "^/my_game_image[0-9]+$"))
            {
                Respond(context, 200, "image/png", PlaceholderPng());
                result = "image";
            }
            else
            {
                Respond(context, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
                result = "404";
            }

            Debug.Log("Server: " + method + " " + path + " -> " + result);
        }

        static void Respond(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        // Form-urlencoded body (as WWWForm posts it).
        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                form[key] = value;
            }
            return form;
        }

        static string FormString(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : string.Empty;
        }

        static int FormInt(Dictionary<string, string> form, string key)
        {
            int value;
            int.TryParse(FormString(form, key), out value);
            return value;
        }

        // Line `level` (1-based) of the game's level data, or null if there is none.
        static string LevelLine(int level)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels.txt");
            if (level < 1 || !File.Exists(file))
            {
                return null;
            }
            string[] lines = File.ReadAllLines(file);
            if (level > lines.Length || lines[level - 1].Trim().Length == 0)
            {
                return null;
            }
            return lines[level - 1];
        }

        // A blank (white) 16 x 16 RGB PNG.
        static byte[] PlaceholderPng()
        {
            const int size = 16;
            var raw = new MemoryStream();
            for (int y = 0; y < size; y++)
            {
                raw.WriteByte(0); // filter: none
                for (int x = 0; x < size * 3; x++)
                {
                    raw.WriteByte(255);
                }
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(zlib);
            }

            var header = new MemoryStream();
            WriteInt(header, size);
            WriteInt(header, size);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5); // 8-bit RGB, no interlace

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            WriteChunk(png, "IHDR", header.ToArray());
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            WriteInt(stream, data.Length);
            stream.Write(typeBytes, 0, 4);
            stream.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            crc = Crc(crc, typeBytes);
            crc = Crc(crc, data);
            WriteInt(stream, (int)(crc ^ 0xFFFFFFFF));
        }

        static uint Crc(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }

        static void WriteInt(Stream stream, int value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }
}
