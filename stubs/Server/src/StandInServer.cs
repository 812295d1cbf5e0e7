// Stand-in for the maker's web server (licence check, shared settings store, latest version),
// run on 127.0.0.1 for tests and local runs. The licence check always refuses.
// Protocol: form-encoded POSTs (as Seal.General.Common.CreatePostContent builds them); the answer body is
// "OK" + payload lines, or "NG" + a message line.
namespace EvriLioServer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Web;

    public sealed class StandInServer
    {
        const string TimeFormat = "yyyyMMddHHmmss";

        class StoredSettings
        {
            public DateTime Time;
            public string Data;
        }

        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, StoredSettings> _settings = new Dictionary<string, StoredSettings>();
        readonly string _latestVersion;

        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port + "/";

        StandInServer(int port, string latest_version)
        {
            Port = port;
            _latestVersion = latest_version;
        }

        /// <summary>Starts a server on 127.0.0.1:port (a free port when port is 0).</summary>
        public static StandInServer Start(int port = 0, string latestVersion = "1.0.0.0")
        {
            var server = new StandInServer(port == 0 ? free_port() : port, latestVersion);
            server._listener.Prefixes.Add(server.Url);
            server._listener.Start();
            new Thread(server.listen) { IsBackground = true, Name = "StandInServer" }.Start();
            return server;
        }

        public void Stop()
        {
            try { _listener.Close(); } catch (Exception) { }
        }

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            string version = args.Length > 1 ? args[1] : "1.0.0.0";
            var server = Start(port, version);
            Console.WriteLine("listening on " + server.Url);

            string line;
            while ((line = Console.ReadLine()) != "quit")
            {
                if (line == null)
                    Thread.Sleep(Timeout.Infinite);   // no stdin: run until killed
            }
            server.Stop();
            return 0;
        }

        static int free_port()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        void listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;   // stopped
                }
                ThreadPool.QueueUserWorkItem(_ => answer(context));
            }
        }

        void answer(HttpListenerContext context)
        {
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(body);

                string path = context.Request.Url.AbsolutePath.Trim('/');
                string text = handle(path, form);
                if (text == null)
                {
                    context.Response.StatusCode = 404;
                    text = ng("Unknown request.");
                }

                byte[] bytes = Encoding.UTF8.GetBytes(text);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                try { context.Response.Abort(); } catch (Exception) { }
            }
        }

        string handle(string path, NameValueCollection form)
        {
            switch (path)
            {
                case "api/license":
                    return ng("The activation code is not accepted.");

                case "api/version":
                    return ok(_latestVersion);

                case "api/settings/check":
                {
                    StoredSettings stored = find(form);
                    if (stored == null)
                        return ng("No settings are stored.");
                    DateTime client_time;
                    bool newer = !parse_time(form["time"], out client_time) || client_time < stored.Time;
                    return ok(newer ? "1" : "0");
                }

                case "api/settings/load":
                {
                    StoredSettings stored = find(form);
                    if (stored == null)
                        return ng("No settings are stored.");
                    return ok(stored.Time.ToString(TimeFormat, CultureInfo.InvariantCulture), stored.Data);
                }

                case "api/settings/save":
                {
                    string data = form_value(form["data"]);
                    if (string.IsNullOrEmpty(data))
                        return ng("No settings were sent.");
                    DateTime time;
                    if (!parse_time(form["time"], out time))
                        time = DateTime.UtcNow;
                    lock (_settings)
                        _settings[key(form)] = new StoredSettings { Time = time, Data = data };
                    return ok();
                }
            }
            return null;
        }

        StoredSettings find(NameValueCollection form)
        {
            StoredSettings stored;
            lock (_settings)
                return _settings.TryGetValue(key(form), out stored) ? stored : null;
        }

        static string key(NameValueCollection form) => form["company"] + "\n" + form["product"];

        static bool parse_time(string s, out DateTime time)
        {
            return DateTime.TryParseExact(s, TimeFormat, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time);
        }

        /// <summary>
        /// A byte[] field arrives URL-encoded twice (CreatePostContent, then FormUrlEncodedContent):
        /// one decoding is left after ParseQueryString. Base64 text never holds '%', so a '%' marks
        /// such a field; its bytes are kept as base64 unless they already are base64 text.
        /// </summary>
        static string form_value(string value)
        {
            if (value == null || value.IndexOf('%') < 0)
                return value;
            byte[] bytes = HttpUtility.UrlDecodeToBytes(value);
            string text = Encoding.ASCII.GetString(bytes);
            try
            {
                Convert.FromBase64String(text);
                return text;
            }
            catch (FormatException)
            {
                return Convert.ToBase64String(bytes);
            }
        }

        static string ok(params string[] lines) => "OK\n" + string.Join("\n", lines);

        static string ng(string message) => "NG\n" + message;
    }
}
