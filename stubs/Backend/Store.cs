// Stand-in for the game's web API: the in-memory state, filled at start from the --data JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Records are JObjects so that any field the data file gives passes through to the answers.
    /// Per-user reactions (likes, comment likes, presence, paid tickets) are kept beside them.
    /// File bytes live on disk under FilesDir, one file per id (and "id.thumb" for a thumbnail).
    /// </summary>
    public class Store
    {
        public readonly object Gate = new object();
        public readonly string FilesDir;
        public readonly long StartedAt = Now();
        long nextId = 100000;

        public List<JObject> Users = new List<JObject>();
        public List<JObject> Templates = new List<JObject>();
        public List<JObject> Spaces = new List<JObject>();
        public List<JObject> Files = new List<JObject>();
        public List<JObject> Comments = new List<JObject>();
        public List<JObject> WorldObjects = new List<JObject>();
        public List<JObject> EBooks = new List<JObject>();
        public List<JObject> Products = new List<JObject>();
        public List<JObject> Playlists = new List<JObject>();
        public List<JObject> AiDocs = new List<JObject>();
        public List<JObject> LotteryPending = new List<JObject>();
        public double RangeMeters = 5000;
        public double SpaceSearchMeters = 5000;
        public int CallLimit = 3;

        // "space:ID" or "object:ID" -> users who like it
        public Dictionary<string, HashSet<string>> Likes = new Dictionary<string, HashSet<string>>();
        // comment id -> user id -> last likeStatus sent ("1".."4")
        public Dictionary<string, Dictionary<string, string>> CommentReactions = new Dictionary<string, Dictionary<string, string>>();
        // user id -> space id the user is in
        public Dictionary<string, string> Presence = new Dictionary<string, string>();
        // space id -> users who paid its ticket; no request fills it, only a test's own call
        public Dictionary<string, HashSet<string>> TicketsPaid = new Dictionary<string, HashSet<string>>();
        // "user:space" -> AI calls made; no request counts them, only a test's own call
        public Dictionary<string, int> Calls = new Dictionary<string, int>();

        public Store(string filesDir)
        {
            FilesDir = filesDir;
            Directory.CreateDirectory(FilesDir);
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public static string TimeText()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public string NewId()
        {
            return (++nextId).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>A field as text: "" when missing or null; objects and arrays as compact JSON.</summary>
        public static string S(JObject o, string key)
        {
            JToken t = o?.GetValue(key, StringComparison.OrdinalIgnoreCase);
            if (t == null || t.Type == JTokenType.Null)
            {
                return "";
            }
            if (t is JValue v)
            {
                return Convert.ToString(v.Value, CultureInfo.InvariantCulture);
            }
            return t.ToString(Formatting.None);
        }

        public static double D(JObject o, string key, double def = 0)
        {
            double d;
            return double.TryParse(S(o, key), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : def;
        }

        public static bool B(JObject o, string key)
        {
            bool b;
            return bool.TryParse(S(o, key), out b) && b;
        }

        public static string Fmt(double d)
        {
            return d.ToString("0.###", CultureInfo.InvariantCulture);
        }

        // ---- loading ----

        public void Load(string path)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            JObject root = JObject.Parse(File.ReadAllText(path));
            Users = List(root, "users");
            Templates = List(root, "templates");
            Spaces = List(root, "spaces");
            Comments = List(root, "comments");
            WorldObjects = List(root, "worldObjects");
            EBooks = List(root, "ebooks");
            Products = List(root, "products");
            Playlists = List(root, "playlists");
            AiDocs = List(root, "aiDocs");
            if (root["lottery"] is JObject lot)
            {
                LotteryPending = List(lot, "pending");
            }
            RangeMeters = D(root, "rangeMeters", RangeMeters);
            SpaceSearchMeters = D(root, "spaceSearchMeters", SpaceSearchMeters);
            CallLimit = (int)D(root, "callLimit", CallLimit);

            // ids handed out later stay clear of the loaded ones; records without one get one
            List<JObject> withIds = Comments.Concat(WorldObjects).Concat(root["files"] as JArray ?? new JArray())
                .OfType<JObject>().Concat(Playlists).ToList();
            foreach (JObject o in withIds)
            {
                long n;
                if (long.TryParse(S(o, "id"), out n) && n >= nextId)
                {
                    nextId = n;
                }
            }
            foreach (JObject o in withIds.Where(x => S(x, "id") == ""))
            {
                o["id"] = NewId();
            }

            foreach (JObject f in List(root, "files"))
            {
                byte[] main = Content(f, "", dir);
                byte[] thumb = Content(f, "thumbnail", dir);
                foreach (string k in new[] { "base64", "text", "path", "thumbnailBase64", "thumbnailText", "thumbnailPath" })
                {
                    f.Remove(k);
                }
                AddFile(f, main, thumb);
            }
            foreach (JObject s in Spaces)
            {
                if (s["detail"] != null && s["detail"].Type == JTokenType.String)
                {
                    s["detail"] = ParseDetail(S(s, "detail"));
                }
                TakeLikes(s, "space:" + S(s, "spaceId"));
            }
            foreach (JObject w in WorldObjects)
            {
                TakeLikes(w, "object:" + S(w, "id"));
                if (w["json"] != null && w["json"].Type != JTokenType.String)
                {
                    w["json"] = w["json"].ToString(Formatting.None);
                }
            }
            Console.WriteLine($"Loaded {path}: {Spaces.Count} spaces, {Templates.Count} templates, {Files.Count} files, "
                + $"{Comments.Count} comments, {WorldObjects.Count} world objects, {EBooks.Count} e-books, {Products.Count} products");
        }

        /// <summary>"likes" in the data file: a count, or the ids of the users who like it.</summary>
        void TakeLikes(JObject rec, string key)
        {
            if (rec["likes"] is JArray likers)
            {
                Likes[key] = new HashSet<string>(likers.Select(x => x.ToString()));
            }
            else if (rec["likes"] != null)
            {
                rec["likeBase"] = (long)D(rec, "likes");
            }
            rec.Remove("likes");
        }

        static List<JObject> List(JObject root, string key)
        {
            return (root[key] as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
        }

        /// <summary>Bytes given in the data file as base64, text or a path next to the data file.</summary>
        static byte[] Content(JObject f, string prefix, string dir)
        {
            string key(string k) => prefix == "" ? k : prefix + char.ToUpperInvariant(k[0]) + k.Substring(1);
            if (f[key("base64")] != null)
            {
                return Convert.FromBase64String(S(f, key("base64")));
            }
            if (f[key("text")] != null)
            {
                return Encoding.UTF8.GetBytes(S(f, key("text")));
            }
            if (f[key("path")] != null)
            {
                return File.ReadAllBytes(Path.Combine(dir, S(f, key("path"))));
            }
            return null;
        }

        /// <summary>Template JSON given as text or as base64 of that text.</summary>
        public static JObject ParseDetail(string text)
        {
            text = (text ?? "").Trim();
            if (text == "")
            {
                return new JObject();
            }
            if (!text.StartsWith("{"))
            {
                text = Encoding.UTF8.GetString(Convert.FromBase64String(text));
            }
            return JObject.Parse(text);
        }

        public string UserName(string userId)
        {
            JObject u = Users.FirstOrDefault(x => S(x, "id") == userId);
            return u != null && S(u, "username") != "" ? S(u, "username") : "player" + userId;
        }

        // ---- files ----

        string FilePath(string id, bool thumb)
        {
            var sb = new StringBuilder();
            foreach (char c in id)
            {
                sb.Append(char.IsLetterOrDigit(c) || c == '-' || c == '_' ? c.ToString() : "%" + ((int)c).ToString("X4"));
            }
            return Path.Combine(FilesDir, sb + (thumb ? ".thumb" : ".bin"));
        }

        public void AddFile(JObject meta, byte[] main, byte[] thumb)
        {
            string id = S(meta, "id");
            Files.RemoveAll(x => S(x, "id") == id);
            if (main != null)
            {
                File.WriteAllBytes(FilePath(id, false), main);
                meta["fileSize"] = main.LongLength;
            }
            if (thumb != null)
            {
                File.WriteAllBytes(FilePath(id, true), thumb);
            }
            if (meta["createTime"] == null)
            {
                meta["createTime"] = TimeText();
            }
            Files.Add(meta);
        }

        public JObject File1(string id)
        {
            return Files.FirstOrDefault(x => S(x, "id") == id);
        }

        /// <summary>The file's bytes, or its thumbnail's when asked and present; null when neither exists.</summary>
        public byte[] ReadFile(string id, bool thumb)
        {
            if (thumb && File.Exists(FilePath(id, true)))
            {
                return File.ReadAllBytes(FilePath(id, true));
            }
            string p = FilePath(id, false);
            return File.Exists(p) ? File.ReadAllBytes(p) : null;
        }

        public bool DeleteFile(string id)
        {
            File.Delete(FilePath(id, false));
            File.Delete(FilePath(id, true));
            return Files.RemoveAll(x => S(x, "id") == id) > 0;
        }

        // ---- spaces ----

        public JObject Space(string spaceId)
        {
            return Spaces.FirstOrDefault(x => S(x, "spaceId") == spaceId);
        }

        public JObject DetailOf(JObject space)
        {
            if (space["detail"] is JObject own)
            {
                return own;
            }
            JObject t = Templates.FirstOrDefault(x => S(x, "templateId") == S(space, "templateId"));
            return t?["detail"] as JObject ?? new JObject();
        }

        public int LikeCount(string key, JObject rec)
        {
            HashSet<string> set;
            return (int)D(rec, "likeBase") + (Likes.TryGetValue(key, out set) ? set.Count : 0);
        }

        public bool ToggleLike(string key, string user)
        {
            HashSet<string> set;
            if (!Likes.TryGetValue(key, out set))
            {
                Likes[key] = set = new HashSet<string>();
            }
            if (set.Remove(user))
            {
                return false;
            }
            set.Add(user);
            return true;
        }

        public bool IsLiked(string key, string user)
        {
            HashSet<string> set;
            return Likes.TryGetValue(key, out set) && set.Contains(user);
        }

        /// <summary>A space as the callers read it: detail is base64 of the template JSON.</summary>
        public JObject SpaceOut(JObject s)
        {
            JObject detail = DetailOf(s);
            string id = S(s, "spaceId");
            string audio = S(s, "audioUrl") != "" ? S(s, "audioUrl") : S(detail, "radioUrl");
            var o = new JObject
            {
                ["id"] = (long)D(s, "id"),
                ["spaceId"] = id,
                ["userId"] = (long)D(s, "userId"),
                ["templateId"] = (long)D(s, "templateId"),
                ["name"] = S(s, "name"),
                ["description"] = S(s, "description"),
                ["detail"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(detail.ToString(Formatting.None))),
                ["gameType"] = (int)D(s, "gameType", D(detail, "gameType")),
                ["audioUrl"] = audio,
                ["radioUrl"] = audio,
                ["posX"] = S(s, "posX"),
                ["posY"] = S(s, "posY"),
                ["posZ"] = S(s, "posZ") == "" ? "0" : S(s, "posZ"),
                ["scale"] = S(s, "scale") == "" ? "1" : S(s, "scale"),
                ["rotaY"] = S(s, "rotaY") == "" ? "0" : S(s, "rotaY"),
                // A space stored with an empty status is not placed on the globe; one stored without any is.
                ["status"] = s["status"] == null ? "1" : S(s, "status"),
                ["createTime"] = S(s, "createTime"),
                ["likes"] = LikeCount("space:" + id, s).ToString(CultureInfo.InvariantCulture),
                ["views"] = ((long)D(s, "views")).ToString(CultureInfo.InvariantCulture),
                ["thumbnail"] = S(s, "thumbnail"),
                ["spaceDeploy"] = B(s, "spaceDeploy"),
                ["spaceInit"] = B(s, "spaceInit"),
                ["isSupportTicket"] = B(detail, "isSupportTicket"),
                ["isSupportTips"] = B(detail, "isSupportTips"),
                ["isSupportDonation"] = B(detail, "isSupportDonation"),
                ["spaceSeoUrl"] = S(s, "spaceSeoUrl"),
                ["country"] = S(s, "country"),
                ["address"] = S(s, "address")
            };
            return o;
        }

        // ---- geography ----

        /// <summary>"lon,lat[,height]" to (lon, lat); false when it doesn't parse.</summary>
        public static bool Coord(string text, out double lon, out double lat)
        {
            lon = lat = 0;
            string[] p = (text ?? "").Split(',');
            return p.Length >= 2
                && double.TryParse(p[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
                && double.TryParse(p[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lat);
        }

        /// <summary>Great-circle distance in meters.</summary>
        public static double Meters(double lon1, double lat1, double lon2, double lat2)
        {
            const double R = 6371000;
            double rad = Math.PI / 180;
            double dLat = (lat2 - lat1) * rad;
            double dLon = (lon2 - lon1) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * R * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }
}
