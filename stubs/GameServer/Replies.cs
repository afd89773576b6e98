// Plain stand-in for the game's servers: which data file answers a request, and the reply envelope around it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.StaticFiles;

namespace GameServer
{
    /// <summary>What the server sends back for one request.</summary>
    internal sealed class Reply
    {
        public int StatusCode;
        public string ContentType;
        public byte[] Body;
        /// <summary>The data file that answered (full path), or null.</summary>
        public string Source;
        /// <summary>For the log line.</summary>
        public string Note;
        public bool Warning;
    }

    /// <summary>
    /// Maps a request to a reply, reading the data folder afresh every time:
    /// <list type="bullet">
    /// <item>/&lt;any dirs&gt;/&lt;file&gt;.php?do=&lt;Name&gt; → data/&lt;file&gt;/&lt;Name&gt;.json</item>
    /// <item>/&lt;any dirs&gt;/&lt;file&gt;.php without do → data/&lt;file&gt;.json</item>
    /// <item>any other path → the raw bytes of data/&lt;path&gt;, or 404</item>
    /// </list>
    /// A .php reply is the envelope {"status":1,"message":"","time":&lt;unix s&gt;,"data":&lt;file JSON&gt;}.
    /// A file whose JSON is an object with a "data" key is the envelope itself (status, message and
    /// time are added when it lacks them), so it can set status 0, CurrentStatus, Banner, PayInfos,
    /// ErrorType, version, achievements…; a reply whose Data object has its own "data" key has to be
    /// written that way. A .php request without a data file gets status 0 "no data for …".
    /// </summary>
    internal sealed class Replies
    {
        static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions
        {
            CommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
        };

        static readonly FileExtensionContentTypeProvider ContentTypes = new FileExtensionContentTypeProvider();

        readonly string[] _dataDirs;

        // One data folder, or several joined by the path separator: a file in an earlier one wins (a run's own data
        // over the shared data).
        public Replies(string dataDir)
        {
            _dataDirs = dataDir.Split(Path.PathSeparator);
            for (int i = 0; i < _dataDirs.Length; i++)
            {
                string full = Path.GetFullPath(_dataDirs[i]);
                _dataDirs[i] = full.EndsWith(Path.DirectorySeparatorChar) ? full : full + Path.DirectorySeparatorChar;
            }
        }

        // The first existing file of that relative path in the data folders, or null (also for a path leaving them).
        public string Find(string relative)
        {
            foreach (string dir in _dataDirs)
            {
                string full = Path.GetFullPath(Path.Combine(dir, relative));
                if (full.StartsWith(dir, StringComparison.Ordinal) && File.Exists(full)) return full;
            }
            return null;
        }

        public Reply For(string path, IDictionary<string, string> queryArgs)
        {
            int slash = path.LastIndexOf('/');
            string last = path.Substring(slash + 1);
            if (last.EndsWith(".php", StringComparison.OrdinalIgnoreCase))
                return ForPhp(last.Substring(0, last.Length - 4), queryArgs);
            return ForRawFile(path);
        }

        Reply ForPhp(string file, IDictionary<string, string> queryArgs)
        {
            string doName;
            queryArgs.TryGetValue("do", out doName);
            string what = file + ".php" + (doName != null ? "?do=" + doName : "");

            string relative = doName != null ? Path.Combine(file, doName + ".json") : file + ".json";
            string full = IsPlainName(file) && (doName == null || IsPlainName(doName)) ? Find(relative) : null;
            if (full == null)
                return Envelope(Failure("no data for " + what), null,
                    "no data file " + Path.Combine("data", relative) + " for " + what, true);

            string text;
            try
            {
                text = File.ReadAllText(full);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return Envelope(Failure("cannot read data for " + what + ": " + e.Message), full, "cannot read " + full, true);
            }

            try
            {
                using (JsonDocument document = JsonDocument.Parse(text, ReadOptions))
                    return Envelope(Build(document.RootElement), full, Path.Combine("data", relative), false);
            }
            catch (JsonException e)
            {
                return Envelope(Failure("bad JSON in " + Path.Combine("data", relative) + ": " + e.Message), full,
                    "bad JSON in " + full + ": " + e.Message, true);
            }
        }

        static bool IsPlainName(string name)
        {
            return name.Length > 0 && name != "." && name != ".." &&
                   name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name.IndexOf('\\') < 0;
        }

        static bool IsEnvelope(JsonElement root)
        {
            return root.ValueKind == JsonValueKind.Object && root.TryGetProperty("data", out _);
        }

        // The data part of a data file, as a .php reply carries it, or false when there is no such file.
        public bool ReadData(string relative, out JsonElement data)
        {
            data = default;
            string file = Find(relative);
            if (file == null) return false;
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file), ReadOptions))
                data = (IsEnvelope(document.RootElement) ? document.RootElement.GetProperty("data") : document.RootElement).Clone();
            return true;
        }

        static byte[] Build(JsonElement root)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                {
                    writer.WriteStartObject();
                    if (IsEnvelope(root))
                    {
                        // The file is the whole envelope; fill in what it leaves out.
                        JsonElement value;
                        if (root.TryGetProperty("status", out value)) { writer.WritePropertyName("status"); value.WriteTo(writer); }
                        else writer.WriteNumber("status", 1);
                        if (root.TryGetProperty("message", out value)) { writer.WritePropertyName("message"); value.WriteTo(writer); }
                        else writer.WriteString("message", "");
                        if (root.TryGetProperty("time", out value)) { writer.WritePropertyName("time"); value.WriteTo(writer); }
                        else writer.WriteNumber("time", now);
                        foreach (JsonProperty property in root.EnumerateObject())
                            if (property.Name != "status" && property.Name != "message" && property.Name != "time")
                                property.WriteTo(writer);
                    }
                    else
                    {
                        writer.WriteNumber("status", 1);
                        writer.WriteString("message", "");
                        writer.WriteNumber("time", now);
                        writer.WritePropertyName("data");
                        root.WriteTo(writer);
                    }
                    writer.WriteEndObject();
                }
                return stream.ToArray();
            }
        }

        static byte[] Failure(string message)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                {
                    writer.WriteStartObject();
                    writer.WriteNumber("status", 0);
                    writer.WriteString("message", message);
                    writer.WriteNumber("time", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                    writer.WriteNull("data");
                    writer.WriteEndObject();
                }
                return stream.ToArray();
            }
        }

        static Reply Envelope(byte[] body, string source, string note, bool warning)
        {
            return new Reply
            {
                StatusCode = 200,
                ContentType = "application/json; charset=utf-8",
                Body = body,
                Source = source,
                Note = note,
                Warning = warning,
            };
        }

        Reply ForRawFile(string path)
        {
            string relative = path.TrimStart('/');
            string full = relative.Length == 0 ? null : Find(relative);
            if (full != null)
            {
                try
                {
                    byte[] bytes = File.ReadAllBytes(full);
                    string contentType;
                    if (!ContentTypes.TryGetContentType(full, out contentType)) contentType = "application/octet-stream";
                    return new Reply
                    {
                        StatusCode = 200,
                        ContentType = contentType,
                        Body = bytes,
                        Source = full,
                        Note = Path.Combine("data", relative) + " (" + bytes.Length + " bytes)",
                    };
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // Answered as missing below.
                }
            }
            return new Reply
            {
                StatusCode = 404,
                ContentType = "text/plain; charset=utf-8",
                Body = Encoding.UTF8.GetBytes("not found: " + path + "\n"),
                Note = "404, no file " + Path.Combine("data", relative),
                Warning = true,
            };
        }
    }
}
