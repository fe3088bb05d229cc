// Stand-in for the game's web API: an HTTP server on 127.0.0.1 (Kestrel) that answers the paths the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Command line: --urls URL (default http://127.0.0.1:5080), --data FILE (JSON that fills the store),
    /// --files DIR (where uploaded and loaded file bytes are kept; default a new temp folder).
    /// </summary>
    public static class Program
    {
        public static Store Store;

        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>Builds the server without running it (the tests start it in their own process).</summary>
        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            string urls = builder.Configuration["urls"];
            if (string.IsNullOrEmpty(urls))
            {
                urls = "http://127.0.0.1:5080";
                builder.WebHost.UseUrls(urls);
            }
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(o =>
            {
                o.Limits.MaxRequestBodySize = null;
                // comments travel in the query string, up to 10000 characters percent-encoded
                o.Limits.MaxRequestLineSize = 1 << 20;
                o.Limits.MaxRequestHeadersTotalSize = 1 << 20;
            });
            builder.Services.Configure<FormOptions>(o =>
            {
                o.MultipartBodyLengthLimit = long.MaxValue;
                o.ValueLengthLimit = int.MaxValue;
            });

            string files = builder.Configuration["files"];
            bool tempFiles = string.IsNullOrEmpty(files);
            if (tempFiles)
            {
                files = Path.Combine(Path.GetTempPath(), "backend-files-" + Environment.ProcessId);
            }
            Store = new Store(files);
            string data = builder.Configuration["data"];
            if (!string.IsNullOrEmpty(data))
            {
                Store.Load(data);
            }

            Dictionary<string, Func<Req, Reply>> routes = Routes.Build();
            WebApplication app = builder.Build();
            app.Run(ctx => Handle(ctx, routes));
            if (tempFiles)
            {
                // a folder of our own making goes when the server stops
                app.Lifetime.ApplicationStopped.Register(() => Directory.Delete(files, true));
            }
            Console.WriteLine($"Backend stand-in on {urls}, files in {files}");
            return app;
        }

        static async Task Handle(HttpContext ctx, Dictionary<string, Func<Req, Reply>> routes)
        {
            Req req = await Req.Read(ctx);
            Reply reply;
            Func<Req, Reply> handler;
            if (req.Method == "OPTIONS")
            {
                reply = new Reply { Bytes = new byte[0] };
            }
            else if (!routes.TryGetValue(req.Method + " " + req.Path, out handler)
                && !routes.TryGetValue("* " + req.Path, out handler))
            {
                reply = Reply.Http(404, "no such path: " + req.Method + " " + req.Path);
            }
            else
            {
                lock (Store.Gate)
                {
                    try
                    {
                        reply = handler(req);
                    }
                    catch (Exception e)
                    {
                        reply = Reply.Http(500, e.GetType().Name + ": " + e.Message);
                    }
                }
            }
            Console.WriteLine($"{req.Method} {req.Path}{ctx.Request.QueryString} -> {reply.Code}"
                + (reply.Json != null ? " " + Cut(reply.Json, 160) : $" ({reply.Bytes?.Length ?? 0} bytes)"));
            await reply.Write(ctx);
        }

        static string Cut(string s, int n)
        {
            return s.Length <= n ? s : s.Substring(0, n) + "...";
        }
    }

    /// <summary>One request with everything read up front: query, form fields, JSON body fields and file parts.</summary>
    public class Req
    {
        public string Method;
        public string Path;
        public string BaseUrl;
        public string Body = "";
        public JToken Json;
        public Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, KeyValuePair<string, byte[]>> Files = new Dictionary<string, KeyValuePair<string, byte[]>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A parameter from the query, else the form, else the JSON body; "" when absent.</summary>
        public string this[string key]
        {
            get
            {
                string v;
                return Values.TryGetValue(key, out v) && v != null ? v : "";
            }
        }

        void Put(string key, string value)
        {
            if (!Values.ContainsKey(key))
            {
                Values[key] = value;
            }
        }

        public static async Task<Req> Read(HttpContext ctx)
        {
            HttpRequest h = ctx.Request;
            var r = new Req
            {
                Method = h.Method.ToUpperInvariant(),
                Path = h.Path.Value.TrimEnd('/'),
                BaseUrl = h.Scheme + "://" + h.Host.Value
            };
            foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> q in h.Query)
            {
                r.Put(q.Key, q.Value.ToString());
            }
            if (h.HasFormContentType)
            {
                IFormCollection form = await h.ReadFormAsync();
                foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> f in form)
                {
                    r.Put(f.Key, f.Value.ToString());
                }
                foreach (IFormFile file in form.Files)
                {
                    using var ms = new MemoryStream();
                    await file.CopyToAsync(ms);
                    r.Files[file.Name] = new KeyValuePair<string, byte[]>(file.FileName, ms.ToArray());
                }
            }
            else
            {
                using var sr = new StreamReader(h.Body, Encoding.UTF8);
                r.Body = await sr.ReadToEndAsync();
                string t = r.Body.Trim();
                if (t.StartsWith("{") || t.StartsWith("["))
                {
                    try
                    {
                        r.Json = JToken.Parse(t);
                    }
                    catch (JsonException)
                    {
                    }
                }
                if (r.Json is JObject jo)
                {
                    foreach (JProperty p in jo.Properties().Where(p => p.Value is JValue))
                    {
                        r.Put(p.Name, Store.S(jo, p.Name));
                    }
                }
            }
            return r;
        }
    }

    /// <summary>An answer: the JSON envelope {status, message, timestamp, data}, or raw bytes.</summary>
    public class Reply
    {
        public int Code = 200;
        public string Json;
        public byte[] Bytes;
        public string ContentType = "application/octet-stream";

        /// <summary>status first and no spaces: the callers test the text for {"status":200.</summary>
        public static Reply Env(int status, string message, JToken data)
        {
            var env = new JObject
            {
                ["status"] = status,
                ["message"] = message,
                ["timestamp"] = Store.Now(),
                ["data"] = data ?? JValue.CreateNull()
            };
            return new Reply { Json = env.ToString(Formatting.None) };
        }

        public static Reply Ok(JToken data)
        {
            return Env(200, "success", data);
        }

        /// <summary>data as a JSON string, for callers that parse data a second time.</summary>
        public static Reply OkText(JToken data)
        {
            return Env(200, "success", new JValue(data.ToString(Formatting.None)));
        }

        public static Reply Fail(int status, string message)
        {
            return Env(status, message, null);
        }

        /// <summary>An HTTP error, so that the caller's request fails instead of reading the body as content.</summary>
        public static Reply Http(int code, string message)
        {
            Reply r = Env(code, message, null);
            r.Code = code;
            return r;
        }

        public static Reply Raw(byte[] bytes, string name)
        {
            string ext = System.IO.Path.GetExtension(name ?? "").ToLowerInvariant();
            string type = ext == ".png" ? "image/png" : ext == ".jpg" || ext == ".jpeg" ? "image/jpeg"
                : ext == ".mp4" ? "video/mp4" : ext == ".mp3" ? "audio/mpeg" : ext == ".wav" ? "audio/wav"
                : "application/octet-stream";
            return new Reply { Bytes = bytes, ContentType = type };
        }

        public async Task Write(HttpContext ctx)
        {
            ctx.Response.StatusCode = Code;
            if (Json != null)
            {
                ctx.Response.ContentType = "application/json; charset=utf-8";
                await ctx.Response.WriteAsync(Json);
            }
            else
            {
                ctx.Response.ContentType = ContentType;
                ctx.Response.ContentLength = Bytes.Length;
                await ctx.Response.Body.WriteAsync(Bytes, 0, Bytes.Length);
            }
        }
    }
}
