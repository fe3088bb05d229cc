// Stand-in for the game's web API: uploaded files, world objects, e-books, products, AI docs, videos, login and points.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using static Backend.Store;

namespace Backend
{
    public static class MaterialApi
    {
        static Store St => Program.Store;

        static JToken Num(string s)
        {
            long n;
            return long.TryParse(s, out n) ? (JToken)n : s;
        }

        // ---- uploaded files ----

        static JObject FileOut(JObject f)
        {
            JObject product = St.Products.FirstOrDefault(p => S(p, "materialId") == S(f, "id"));
            return new JObject
            {
                ["id"] = S(f, "id"),
                ["userId"] = Num(S(f, "userId")),
                ["name"] = S(f, "name") != "" ? S(f, "name") : S(f, "fileName"),
                ["fileName"] = S(f, "fileName"),
                ["fileType"] = S(f, "fileType"),
                ["fileSize"] = (long)D(f, "fileSize"),
                ["description"] = S(f, "description"),
                ["url"] = S(f, "url"),
                ["seo"] = S(f, "seo"),
                ["unitPrice"] = product != null ? S(product, "unitPrice") : S(f, "unitPrice"),
                ["createTime"] = S(f, "createTime")
            };
        }

        public static Reply ListFiles(Req r)
        {
            return Reply.Ok(new JArray(St.Files.Where(f => S(f, "userId") == r["userId"] && !B(f, "abVideo")).Select(FileOut)));
        }

        public static Reply DeleteFile(Req r)
        {
            return St.DeleteFile(r["id"]) ? Reply.Ok(true) : Reply.Fail(404, "file not found: " + r["id"]);
        }

        public static Reply Download(Req r)
        {
            bool thumb = r["thumbnail"].Equals("true", StringComparison.OrdinalIgnoreCase);
            byte[] bytes = St.ReadFile(r["id"], thumb);
            return bytes == null ? Reply.Http(404, "file not found: " + r["id"]) : Reply.Raw(bytes, S(St.File1(r["id"]), "fileName"));
        }

        /// <summary>Multipart: the fields as in the caller's form, parts "file" and "thumbnail" (either may be alone).</summary>
        public static Reply Upload(Req r)
        {
            KeyValuePair<string, byte[]> main, thumb;
            bool hasMain = r.Files.TryGetValue("file", out main);
            bool hasThumb = r.Files.TryGetValue("thumbnail", out thumb);
            if (!hasMain && r.Files.Count > 0 && !(hasThumb && r.Files.Count == 1))
            {
                main = r.Files.First(kv => !kv.Key.Equals("thumbnail", StringComparison.OrdinalIgnoreCase)).Value;
                hasMain = true;
            }
            if (!hasMain && !hasThumb)
            {
                return Reply.Fail(400, "no file part");
            }
            string fileName = r["fileName"] != "" ? r["fileName"] : System.IO.Path.GetFileName(hasMain ? main.Key : thumb.Key);
            var meta = new JObject
            {
                ["id"] = St.NewId(),
                ["userId"] = r["userId"],
                ["name"] = r["name"] != "" ? r["name"] : fileName,
                ["fileName"] = fileName,
                ["fileType"] = r["fileType"],
                ["description"] = r["description"],
                ["url"] = r["url"],
                ["seo"] = r["seo"],
                ["unitPrice"] = r["unitPrice"]
            };
            St.AddFile(meta, hasMain ? main.Value : thumb.Value, hasThumb ? thumb.Value : null);
            JObject o = FileOut(meta);
            o["materialId"] = S(meta, "id");
            return Reply.Ok(o);
        }

        // ---- world objects ----

        static JObject WorldOut(JObject w)
        {
            return new JObject
            {
                ["id"] = S(w, "id"),
                ["userId"] = S(w, "userId"),
                ["materialId"] = S(w, "materialId"),
                ["coordinate"] = S(w, "coordinate"),
                ["json"] = S(w, "json"),
                ["lowClearJson"] = S(w, "lowClearJson"),
                ["likes"] = St.LikeCount("object:" + S(w, "id"), w),
                ["views"] = (long)D(w, "views"),
                ["createTime"] = S(w, "createTime")
            };
        }

        static JObject World(string id)
        {
            return St.WorldObjects.FirstOrDefault(w => S(w, "id") == id && id != "");
        }

        static Reply IdAndUser(JObject w)
        {
            return Reply.Ok(new JObject { ["id"] = S(w, "id"), ["userId"] = S(w, "userId") });
        }

        static string CheckPosted(Req r)
        {
            if (r["json"] != "")
            {
                try
                {
                    JObject.Parse(r["json"]);
                }
                catch (Newtonsoft.Json.JsonException)
                {
                    return "json is not a JSON object";
                }
            }
            return r["coordinate"] != "" && !Coord(r["coordinate"], out _, out _) ? "coordinate must be lon,lat,height" : null;
        }

        public static Reply AddInfo(Req r)
        {
            string bad = r["json"] == "" ? "json is missing" : CheckPosted(r);
            if (bad != null)
            {
                return Reply.Fail(400, bad);
            }
            var w = new JObject
            {
                ["id"] = St.NewId(),
                ["userId"] = r["userId"],
                ["materialId"] = r["materialId"],
                ["json"] = r["json"],
                ["coordinate"] = r["coordinate"],
                ["lowClearJson"] = r["lowClearJson"],
                ["views"] = 0,
                ["createTime"] = TimeText()
            };
            St.WorldObjects.Add(w);
            return IdAndUser(w);
        }

        /// <summary>updateInfo and updateMaterialAllUser: changes the posted fields; an unknown id is added.</summary>
        public static Reply UpdateInfo(Req r)
        {
            string bad = CheckPosted(r);
            if (bad != null)
            {
                return Reply.Fail(400, bad);
            }
            JObject w = World(r["id"]);
            if (w == null)
            {
                if (r["json"] == "")
                {
                    return Reply.Fail(404, "world object not found: " + r["id"]);
                }
                w = new JObject { ["id"] = r["id"] != "" ? r["id"] : St.NewId(), ["views"] = 0, ["createTime"] = TimeText() };
                St.WorldObjects.Add(w);
            }
            foreach (string k in new[] { "userId", "materialId", "json", "coordinate", "lowClearJson" })
            {
                if (r[k] != "")
                {
                    w[k] = r[k];
                }
            }
            return IdAndUser(w);
        }

        public static Reply DeleteInfo(Req r)
        {
            JObject w = World(r["id"]);
            if (w == null)
            {
                return Reply.Fail(404, "world object not found: " + r["id"]);
            }
            St.WorldObjects.Remove(w);
            St.Likes.Remove("object:" + S(w, "id"));
            return IdAndUser(w);
        }

        /// <summary>Objects within rangeMeters (or range=) of coordinate=lon,lat,height, nearest first.</summary>
        public static Reply SearchInfo(Req r)
        {
            double lon, lat, range;
            if (!Coord(r["coordinate"], out lon, out lat))
            {
                return Reply.Fail(400, "coordinate must be lon,lat,height");
            }
            range = double.TryParse(r["range"], NumberStyles.Float, CultureInfo.InvariantCulture, out range) ? range : St.RangeMeters;
            var near = new List<KeyValuePair<double, JObject>>();
            foreach (JObject w in St.WorldObjects)
            {
                double wl, wa;
                if (Coord(S(w, "coordinate"), out wl, out wa))
                {
                    double m = Meters(lon, lat, wl, wa);
                    if (m <= range)
                    {
                        near.Add(new KeyValuePair<double, JObject>(m, w));
                    }
                }
            }
            return Reply.Ok(new JArray(near.OrderBy(kv => kv.Key).Select(kv => WorldOut(kv.Value))));
        }

        public static Reply SearchUserInfo(Req r)
        {
            return Reply.Ok(new JArray(St.WorldObjects.Where(w => S(w, "userId") == r["userId"]).Select(WorldOut)));
        }

        public static Reply SearchAllUsersInfo(Req r)
        {
            return Reply.Ok(new JArray(St.WorldObjects.Select(WorldOut)));
        }

        public static Reply RangeMeters(Req r)
        {
            return Reply.Ok(St.RangeMeters);
        }

        public static Reply ObjectLike(Req r)
        {
            JObject w = World(r["materialInfoId"]);
            return w == null ? Reply.Fail(404, "world object not found: " + r["materialInfoId"])
                : Reply.Ok(St.ToggleLike("object:" + S(w, "id"), r["userId"]));
        }

        public static Reply ObjectLikeCheck(Req r)
        {
            JObject w = World(r["materialInfoId"]);
            return w == null ? Reply.Fail(404, "world object not found: " + r["materialInfoId"])
                : Reply.Ok(St.IsLiked("object:" + S(w, "id"), r["userId"]));
        }

        public static Reply ObjectView(Req r)
        {
            JObject w = World(r["materialInfoId"]);
            if (w == null)
            {
                return Reply.Fail(404, "world object not found: " + r["materialInfoId"]);
            }
            w["views"] = (long)D(w, "views") + 1;
            return Reply.Ok(w["views"]);
        }

        // ---- e-books: a page's bytes are the file whose id is its pageUuid ----

        public static Reply UserEBooks(Req r)
        {
            return Reply.Ok(new JArray(St.EBooks.Where(b => S(b, "userId") == r["userId"]).Select(b =>
            {
                JArray pages = b["pages"] as JArray ?? new JArray();
                return new JObject
                {
                    ["guid"] = S(b, "guid"),
                    ["name"] = S(b, "name"),
                    ["userId"] = S(b, "userId"),
                    ["cover"] = pages.Count > 0 ? S((JObject)pages[0], "pageUuid") : "",
                    ["pageCount"] = pages.Count
                };
            })));
        }

        public static Reply EBookPages(Req r)
        {
            JObject b = St.EBooks.FirstOrDefault(x => S(x, "guid") == r["guid"]);
            if (b == null)
            {
                return Reply.Fail(404, "e-book not found: " + r["guid"]);
            }
            return Reply.Ok(new JArray((b["pages"] as JArray ?? new JArray()).OfType<JObject>().Select(p => new JObject
            {
                ["pageUuid"] = S(p, "pageUuid"),
                ["pageName"] = S(p, "pageName") != "" ? S(p, "pageName") : S(b, "name")
            })));
        }

        /// <summary>A page's bytes; an e-book's id asks for its cover, its first page.</summary>
        public static Reply EBookDownload(Req r)
        {
            JObject b = St.EBooks.FirstOrDefault(x => S(x, "guid") == r["pageUuid"]);
            string id = b != null && b["pages"] is JArray pages && pages.Count > 0 ? S((JObject)pages[0], "pageUuid") : r["pageUuid"];
            byte[] bytes = St.ReadFile(id, false);
            return bytes == null ? Reply.Http(404, "page not found: " + r["pageUuid"]) : Reply.Raw(bytes, S(St.File1(id), "fileName"));
        }

        // ---- products ----

        static JObject ProductOut(JObject p)
        {
            // every field the callers read is present; numbers stay numbers (the list is read into long/double)
            var o = (JObject)p.DeepClone();
            foreach (string k in new[] { "uuid", "materialId", "productName", "unitPrice", "discount", "virtualProd", "userId" })
            {
                if (S(o, k) == "")
                {
                    o[k] = k == "materialId" || k == "unitPrice" ? (JToken)0 : "";
                }
            }
            return o;
        }

        public static Reply ListProducts(Req r)
        {
            return Reply.OkText(new JArray(St.Products.Select(ProductOut)));
        }

        public static Reply ProductInfo(Req r)
        {
            JObject p = St.Products.FirstOrDefault(x => S(x, "materialId") == r["materialId"]);
            return p == null ? Reply.Ok("") : Reply.OkText(ProductOut(p));
        }

        public static Reply AiDocs(Req r)
        {
            return Reply.Ok(new JArray(St.AiDocs.Where(d => S(d, "spaceId") == r["spaceId"])));
        }

        // ---- videos cut from models (kept as files with the uuid as id) ----

        public static Reply VideoSave(Req r)
        {
            KeyValuePair<string, byte[]> file;
            if (!r.Files.TryGetValue("file", out file))
            {
                return Reply.Fail(400, "no file part");
            }
            string uuid = r["uuid"].Trim() != "" ? r["uuid"].Trim() : St.NewId();
            St.AddFile(new JObject
            {
                ["id"] = uuid,
                ["userId"] = r["userId"],
                ["name"] = r["name"],
                ["fileName"] = r["fileName"] != "" ? r["fileName"] : file.Key,
                ["fileType"] = r["fileType"] != "" ? r["fileType"] : "Video",
                ["description"] = r["description"],
                ["abVideo"] = true
            }, file.Value, null);
            return Reply.Ok(new JObject
            {
                ["id"] = uuid,
                ["uuid"] = uuid,
                ["url"] = r.BaseUrl + "/api/v1/game/abVideo/download?uuid=" + Uri.EscapeDataString(uuid)
            });
        }

        public static Reply VideoDelete(Req r)
        {
            return St.DeleteFile(r["uuid"]) ? Reply.Ok(true) : Reply.Fail(404, "video not found: " + r["uuid"]);
        }

        public static Reply VideoDownload(Req r)
        {
            byte[] bytes = St.ReadFile(r["uuid"], false);
            return bytes == null ? Reply.Http(404, "video not found: " + r["uuid"]) : Reply.Raw(bytes, S(St.File1(r["uuid"]), "fileName"));
        }

        // ---- login and points ----

        public static Reply Login(Req r)
        {
            JObject u = St.Users.FirstOrDefault(x => S(x, "email").Equals(r["email"].Trim(), StringComparison.OrdinalIgnoreCase) && r["email"].Trim() != "");
            if (u == null)
            {
                return Reply.Fail(2004, "email does not exist");
            }
            if (S(u, "password") != r["password"].Trim())
            {
                return Reply.Fail(2005, "password is incorrect");
            }
            u["sessionId"] = Guid.NewGuid().ToString("N");
            return Reply.Ok(new JObject
            {
                ["username"] = S(u, "username"),
                ["id"] = (long)D(u, "id"),
                ["sessionId"] = S(u, "sessionId"),
                ["skin"] = S(u, "skin"),
                ["skinType"] = (int)D(u, "skinType"),
                ["googleMapKey"] = S(u, "googleMapKey"),
                ["photonMeetingKey"] = S(u, "photonMeetingKey"),
                ["chatgptKey"] = S(u, "chatgptKey"),
                ["longitude"] = D(u, "longitude"),
                ["latitude"] = D(u, "latitude"),
                ["height"] = D(u, "height"),
                ["rotat_y"] = D(u, "rotat_y"),
                ["mirror"] = S(u, "mirror"),
                ["admin"] = B(u, "admin")
            });
        }

        static JObject Grade(JObject u)
        {
            long points = (long)D(u, "integral");
            return new JObject
            {
                ["id"] = (long)D(u, "id"),
                ["userId"] = (long)D(u, "id"),
                ["integral"] = points,
                ["exp"] = points.ToString(CultureInfo.InvariantCulture),
                ["grade"] = (1 + points / 100).ToString(CultureInfo.InvariantCulture),
                ["propportion"] = ((points % 100) / 100.0).ToString("0.##", CultureInfo.InvariantCulture)
            };
        }

        public static Reply AddIntegral(Req r)
        {
            double add;
            if (!double.TryParse(r["integral"] != "" ? r["integral"] : r["value"], NumberStyles.Float, CultureInfo.InvariantCulture, out add))
            {
                return Reply.Fail(400, "integral must be a number");
            }
            JObject u = St.Users.FirstOrDefault(x => S(x, "id") == r["userId"]);
            if (u == null)
            {
                St.Users.Add(u = new JObject { ["id"] = Num(r["userId"]) });
            }
            u["integral"] = (long)(D(u, "integral") + add);
            return Reply.Ok(Grade(u));
        }
    }
}
