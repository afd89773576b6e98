// Plain stand-in for the game's servers: starting, stopping and recording the requests of the HTTP and chat parts.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    /// <summary>Starts the stand-in server in this process.</summary>
    public static class StandInServer
    {
        /// <summary>
        /// Starts the HTTP part on 127.0.0.1:<paramref name="port"/> (0 = any free port) serving
        /// <paramref name="dataDir"/>, and the chat part on 127.0.0.1:<paramref name="chatPort"/> (0 = any free
        /// port, -1 = none), and returns once they accept connections.
        /// </summary>
        public static Running Start(string dataDir, int port, int chatPort = -1)
        {
            if (string.IsNullOrEmpty(dataDir)) throw new ArgumentException("dataDir is required", nameof(dataDir));
            if (port < 0 || port > 65535) throw new ArgumentOutOfRangeException(nameof(port));
            if (chatPort < -1 || chatPort > 65535) throw new ArgumentOutOfRangeException(nameof(chatPort));
            var running = new Running(dataDir);
            try
            {
                running.StartParts(port, chatPort);
            }
            catch
            {
                running.Stop();
                throw;
            }
            return running;
        }

        /// <summary>
        /// The stubs/GameServer/data folder: found by walking up from the app base directory, then
        /// from the current directory, looking for GameServer.csproj beside a data folder or for
        /// stubs/GameServer/data. Falls back to &lt;app base&gt;/data.
        /// </summary>
        public static string DefaultDataDir()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                string found = FindUpwards(start);
                if (found != null) return found;
            }
            return Path.Combine(AppContext.BaseDirectory, "data");
        }

        /// <summary>The chat port the login data names (GS_CHAT_PORT of mpassport/plogin.json's "current"), or -1.</summary>
        public static int ChatPortOf(string dataDir)
        {
            System.Text.Json.JsonElement data, current, port;
            int value;
            return new Replies(dataDir).ReadData(Path.Combine("mpassport", "plogin.json"), out data)
                && data.ValueKind == System.Text.Json.JsonValueKind.Object && data.TryGetProperty("current", out current)
                && current.TryGetProperty("GS_CHAT_PORT", out port) && int.TryParse(port.ToString(), out value) ? value : -1;
        }

        static string FindUpwards(string start)
        {
            DirectoryInfo dir = string.IsNullOrEmpty(start) ? null : new DirectoryInfo(start);
            while (dir != null)
            {
                string data = Path.Combine(dir.FullName, "data");
                if (File.Exists(Path.Combine(dir.FullName, "GameServer.csproj")) && Directory.Exists(data)) return data;
                string nested = Path.Combine(dir.FullName, "stubs", "GameServer", "data");
                if (Directory.Exists(nested)) return nested;
                dir = dir.Parent;
            }
            return null;
        }
    }

    /// <summary>A started stand-in server. Each listener (HTTP, chat) is a part; Stop ends them all.</summary>
    public sealed class Running
    {
        readonly object _lock = new object();
        readonly List<ReceivedRequest> _requests = new List<ReceivedRequest>();
        readonly List<ReceivedChat> _chats = new List<ReceivedChat>();
        ChatServer _chat;
        readonly List<Func<Task>> _stoppers = new List<Func<Task>>();
        int _stopped;

        internal Running(string dataDir)
        {
            DataDir = dataDir;
        }

        /// <summary>The port of the HTTP part.</summary>
        public int Port { get; private set; }

        /// <summary>The data folder, or several joined by the path separator.</summary>
        public string DataDir { get; }

        /// <summary>A snapshot of the requests received so far, oldest first.</summary>
        public IReadOnlyList<ReceivedRequest> Requests
        {
            get { lock (_lock) return _requests.ToArray(); }
        }

        public void ClearRequests()
        {
            lock (_lock) _requests.Clear();
        }

        /// <summary>The port of the chat part, or -1 when there is none.</summary>
        public int ChatPort { get; private set; } = -1;

        /// <summary>A snapshot of the chat packets received so far, oldest first.</summary>
        public IReadOnlyList<ReceivedChat> Chats
        {
            get { lock (_lock) return _chats.ToArray(); }
        }

        /// <summary>Closes every chat connection, as a restarted chat server would.</summary>
        public void DropChat()
        {
            if (_chat != null) _chat.Drop();
        }

        /// <summary>Stops every listener; safe to call twice.</summary>
        public void Stop()
        {
            if (Interlocked.Exchange(ref _stopped, 1) != 0) return;
            List<Func<Task>> stoppers;
            lock (_lock)
            {
                stoppers = new List<Func<Task>>(_stoppers);
                _stoppers.Clear();
            }
            stoppers.Reverse();
            foreach (Func<Task> stop in stoppers)
            {
                try { stop().GetAwaiter().GetResult(); }
                catch (Exception e) { Console.WriteLine("GameServer: error while stopping: " + e.Message); }
            }
        }

        internal void Record(ReceivedRequest request)
        {
            lock (_lock) _requests.Add(request);
        }

        internal void StartParts(int httpPort, int chatPort)
        {
            Port = StartHttp(httpPort);
            if (chatPort < 0) return;
            _chat = new ChatServer(chatPort, new Replies(DataDir), chat => { lock (_lock) _chats.Add(chat); });
            ChatPort = _chat.Port;
            lock (_lock) _stoppers.Add(() => { _chat.Stop(); return Task.CompletedTask; });
        }

        int StartHttp(int port)
        {
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
            {
                Args = Array.Empty<string>(),
                ApplicationName = typeof(StandInServer).Assembly.GetName().Name,
            });
            builder.Logging.ClearProviders();
            builder.Logging.AddSimpleConsole(o => o.SingleLine = true);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            // Signals belong to whoever hosts the server (Program, or a test process), not to this part.
            builder.Services.AddSingleton<IHostLifetime, NoSignalLifetime>();
            builder.WebHost.ConfigureKestrel(o =>
            {
                o.Listen(IPAddress.Loopback, port);
                o.AddServerHeader = false;
                // A proxy request whose Host header differs from its absolute target takes the target's host.
                o.AllowHostHeaderOverride = true;
            });

            WebApplication app = builder.Build();
            var replies = new Replies(DataDir);
            app.Run(context => Handle(context, replies));
            app.StartAsync().GetAwaiter().GetResult();
            lock (_lock) _stoppers.Add(async () =>
            {
                await app.StopAsync();
                await app.DisposeAsync();
            });

            string address = app.Services.GetRequiredService<IServer>().Features
                .Get<IServerAddressesFeature>().Addresses.First();
            return new Uri(address).Port;
        }

        async Task Handle(HttpContext context, Replies replies)
        {
            HttpRequest request = context.Request;
            var form = new Dictionary<string, string>(StringComparer.Ordinal);
            if (request.HasFormContentType)
            {
                IFormCollection collection = await request.ReadFormAsync(context.RequestAborted);
                foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in collection)
                    form[pair.Key] = pair.Value.ToString();
                foreach (IFormFile file in collection.Files)
                    if (!form.ContainsKey(file.Name)) form[file.Name] = "<file " + file.FileName + ", " + file.Length + " bytes>";
            }
            var queryArgs = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in request.Query)
                queryArgs[pair.Key] = pair.Value.ToString();

            string path = request.Path.HasValue ? request.Path.Value : "/";
            string query = request.QueryString.HasValue ? request.QueryString.Value.Substring(1) : "";
            string host = request.Host.HasValue ? request.Host.Value : "";

            Reply reply = replies.For(path, queryArgs);
            Record(new ReceivedRequest(request.Method, host, path, query, form, queryArgs, reply.Source));
            Log(request.Method, host, path, query, reply);

            context.Response.StatusCode = reply.StatusCode;
            if (reply.Body == null) return;
            context.Response.ContentType = reply.ContentType;
            context.Response.ContentLength = reply.Body.Length;
            if (!HttpMethods.IsHead(request.Method))
                await context.Response.Body.WriteAsync(reply.Body, 0, reply.Body.Length, context.RequestAborted);
        }

        static readonly object ConsoleLock = new object();

        static void Log(string method, string host, string path, string query, Reply reply)
        {
            string target = path;
            if (query.Length > 0)
            {
                // The game's fixed suffix (&phpp=…&phpl=…&pvc=…) says nothing about the request.
                int suffix = query.IndexOf("&phpp=", StringComparison.Ordinal);
                target += "?" + (suffix >= 0 ? query.Substring(0, suffix) + "&…" : query);
            }
            if (target.Length > 120) target = target.Substring(0, 119) + "…";
            string line = method + " " + host + " " + target + " -> " + reply.Note;
            lock (ConsoleLock)
            {
                if (reply.Warning) Console.WriteLine("GameServer: warning: " + line);
                else Console.WriteLine("GameServer: " + line);
            }
        }

        sealed class NoSignalLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }

    /// <summary>One request as the server received it.</summary>
    public sealed class ReceivedRequest
    {
        internal ReceivedRequest(string method, string host, string path, string query,
            Dictionary<string, string> form, Dictionary<string, string> queryArgs, string dataFile)
        {
            Method = method;
            Host = host;
            Path = path;
            Query = query;
            Form = new ReadOnlyDictionary<string, string>(form);
            QueryArgs = new ReadOnlyDictionary<string, string>(queryArgs);
            DataFile = dataFile;
        }

        /// <summary>GET, POST, …</summary>
        public string Method { get; }

        /// <summary>The Host header (for a proxy request, the game's host, e.g. master.studio.example).</summary>
        public string Host { get; }

        /// <summary>The path, e.g. /user.php.</summary>
        public string Path { get; }

        /// <summary>The raw query, without '?' ("" if none).</summary>
        public string Query { get; }

        /// <summary>The form fields of a urlencoded or multipart body (empty if none; repeated fields joined with ',').</summary>
        public IDictionary<string, string> Form { get; }

        /// <summary>The query parameters, decoded (repeated ones joined with ',').</summary>
        public IDictionary<string, string> QueryArgs { get; }

        /// <summary>The data file that answered (full path), or null when none did.</summary>
        public string DataFile { get; }

        public override string ToString() => Method + " " + Host + Path + (Query.Length > 0 ? "?" + Query : "");
    }
}
