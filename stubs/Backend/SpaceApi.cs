// Stand-in for the game's web API: spaces, their likes/views/presence, playlists and music, lottery, tickets, and comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using static Backend.Store;

namespace Backend
{
    public static class SpaceApi
    {
        static Store St => Program.Store;

        static Reply NoSpace(Req r)
        {
            return Reply.Fail(6005, "space not found: " + r["spaceId"]);
        }

        /// <summary>Runs f on the space named by spaceId; 6005 (which GetSpaceData treats as an error) when unknown.</summary>
        static Reply WithSpace(Req r, Func<JObject, Reply> f)
        {
            JObject s = St.Space(r["spaceId"]);
            return s == null ? NoSpace(r) : f(s);
        }

        public static Reply Get(Req r)
        {
            JObject s = St.Space(r["spaceId"]);
            return s == null ? NoSpace(r) : Reply.OkText(St.SpaceOut(s));
        }

        public static Reply List(Req r)
        {
            return Reply.Ok(new JArray(St.Spaces.Where(s => S(s, "userId") == r["userId"]).Select(St.SpaceOut)));
        }

        public static Reply AllDeployed(Req r)
        {
            const int size = 10;
            int page;
            page = int.TryParse(r["page"], out page) && page > 1 ? page : 1;
            List<JObject> all = St.Spaces.Where(s => B(s, "spaceDeploy")).ToList();
            var items = all.Skip((page - 1) * size).Take(size).Select(s => new JObject
            {
                ["spaceId"] = S(s, "spaceId"),
                ["name"] = S(s, "name"),
                ["description"] = S(s, "description") != "" ? S(s, "description") : S(St.DetailOf(s), "description"),
                ["thumbnail"] = S(s, "thumbnail")
            });
            return Reply.Ok(new JObject
            {
                ["currentPage"] = page.ToString(CultureInfo.InvariantCulture),
                ["total"] = all.Count.ToString(CultureInfo.InvariantCulture),
                ["pageSize"] = size.ToString(CultureInfo.InvariantCulture),
                ["spaceEditor"] = new JArray(items)
            });
        }

        /// <summary>Deployed spaces near x=lon, y=lat (posX is the longitude, posY the latitude), nearest first.</summary>
        public static Reply Search(Req r)
        {
            double lon, lat, range;
            if (!Coord(r["x"] + "," + r["y"], out lon, out lat))
            {
                return Reply.Fail(400, "x and y must be numbers");
            }
            range = double.TryParse(r["range"], NumberStyles.Float, CultureInfo.InvariantCulture, out range) ? range : St.SpaceSearchMeters;
            var ids = St.Spaces
                .Where(s => B(s, "spaceDeploy") && S(s, "posX") != "" && S(s, "posY") != "")
                .Select(s => new { id = S(s, "spaceId"), m = Meters(lon, lat, D(s, "posX"), D(s, "posY")) })
                .Where(t => t.m <= range)
                .OrderBy(t => t.m)
                .Select(t => t.id);
            return Reply.Ok(new JArray(ids));
        }

        public static Reply Edit(Req r)
        {
            return WithSpace(r, s => Reply.Ok(S(s, "spaceId")));
        }

        public static Reply Like(Req r)
        {
            JObject s = St.Space(r["spaceId"]);
            return s == null ? NoSpace(r) : Reply.Ok(St.ToggleLike("space:" + S(s, "spaceId"), r["userId"]));
        }

        public static Reply LikeCheck(Req r)
        {
            JObject s = St.Space(r["spaceId"]);
            return s == null ? NoSpace(r) : Reply.Ok(St.IsLiked("space:" + S(s, "spaceId"), r["userId"]));
        }

        public static Reply View(Req r)
        {
            return WithSpace(r, s =>
            {
                s["views"] = (long)D(s, "views") + 1;
                return Reply.Ok(true);
            });
        }

        public static Reply Into(Req r)
        {
            return WithSpace(r, s =>
            {
                St.Presence[r["userId"]] = S(s, "spaceId");
                return Reply.Ok(St.Presence.Values.Count(v => v == S(s, "spaceId")));
            });
        }

        public static Reply Left(Req r)
        {
            St.Presence.Remove(r["userId"]);
            return Reply.Ok(true);
        }

        // ---- playlists and music ----

        /// <summary>A track from a MusicModel-like object (MusicId, MusicName, MusicLength, MusicExtensions).</summary>
        static JObject Track(JToken m)
        {
            JObject o = m as JObject ?? new JObject { ["MusicId"] = m.ToString() };
            string id = S(o, "MusicId") != "" ? S(o, "MusicId") : S(o, "id");
            return new JObject
            {
                ["id"] = id,
                ["name"] = S(o, "MusicName") != "" ? S(o, "MusicName") : S(o, "name"),
                ["length"] = S(o, "MusicLength") != "" ? S(o, "MusicLength") : S(o, "length"),
                ["ext"] = S(o, "MusicExtensions") != "" ? S(o, "MusicExtensions") : S(o, "ext")
            };
        }

        public static Reply CreatePlaylist(Req r)
        {
            JToken list = r.Json is JObject jo ? jo.GetValue("musicModels", StringComparison.OrdinalIgnoreCase) : r.Json;
            IEnumerable<JToken> items = list as JArray
                ?? (IEnumerable<JToken>)r["musicIds"].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => new JValue(x.Trim()));
            var tracks = new JArray(items.Select(Track).Where(t => S(t, "id") != ""));
            if (tracks.Count == 0)
            {
                return Reply.Fail(400, "no music in the playlist");
            }
            string id = St.NewId();
            St.Playlists.Add(new JObject { ["id"] = id, ["userId"] = r["userId"], ["items"] = tracks, ["createTime"] = TimeText() });
            return Reply.Ok(id);
        }

        public static Reply BindPlaylist(Req r)
        {
            return WithSpace(r, s =>
            {
                if (!St.Playlists.Any(p => S(p, "id") == r["playlistId"]))
                {
                    return Reply.Fail(404, "playlist not found: " + r["playlistId"]);
                }
                s["playlistId"] = r["playlistId"];
                s["playStart"] = Now();
                return Reply.Ok(r["playlistId"]);
            });
        }

        /// <summary>The bound playlist's tracks, else the template's musicModels.</summary>
        static List<JObject> Tracks(JObject s)
        {
            JObject p = St.Playlists.FirstOrDefault(x => S(x, "id") == S(s, "playlistId") && S(s, "playlistId") != "");
            if (p != null)
            {
                return (p["items"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            }
            return (St.DetailOf(s)["musicModels"] as JArray ?? new JArray()).Select(Track).Where(t => S(t, "id") != "").ToList();
        }

        /// <summary>Seconds from "mm:ss" or a number; else the file's duration; else 180.</summary>
        static double Seconds(JObject track, JObject file)
        {
            string len = S(track, "length");
            double d;
            if (len.Contains(':'))
            {
                string[] p = len.Split(':');
                double m, sec;
                if (double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out m)
                    && double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out sec))
                {
                    return m * 60 + sec;
                }
            }
            if (double.TryParse(len, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d > 0)
            {
                return d;
            }
            d = D(file, "duration");
            return d > 0 ? d : 180;
        }

        /// <summary>The track playing now: the playlist loops from the moment it was bound (or the server start).</summary>
        public static Reply PlayMusic(Req r)
        {
            return WithSpace(r, s =>
            {
                List<JObject> tracks = Tracks(s);
                if (tracks.Count == 0)
                {
                    return Reply.Ok(new JObject());
                }
                List<double> lengths = tracks.Select(t => Seconds(t, St.File1(S(t, "id")))).ToList();
                long start = S(s, "playStart") != "" ? (long)D(s, "playStart") : St.StartedAt;
                double at = ((Now() - start) / 1000.0) % lengths.Sum();
                int i = 0;
                while (i < tracks.Count - 1 && at >= lengths[i])
                {
                    at -= lengths[i++];
                }
                JObject t = tracks[i];
                JObject f = St.File1(S(t, "id"));
                string ext = S(t, "ext") != "" ? S(t, "ext") : "mp3";
                return Reply.Ok(new JObject
                {
                    ["id"] = S(t, "id"),
                    ["userId"] = S(s, "userId"),
                    ["name"] = S(t, "name") != "" ? S(t, "name") : S(f, "name"),
                    ["fileName"] = S(f, "fileName").Contains('.') ? S(f, "fileName") : (S(t, "name") != "" ? S(t, "name") : S(t, "id")) + "." + ext,
                    ["path"] = r.BaseUrl + "/api/v1/game/editor/space/music/download?spaceId=" + Uri.EscapeDataString(S(s, "spaceId"))
                        + "&id=" + Uri.EscapeDataString(S(t, "id")),
                    ["size"] = S(f, "fileSize") != "" ? S(f, "fileSize") : "0",
                    ["duration"] = Fmt(lengths[i]),
                    ["playtime"] = Fmt(at),
                    ["createTime"] = S(f, "createTime")
                });
            });
        }

        public static Reply MusicDownload(Req r)
        {
            byte[] bytes = St.ReadFile(r["id"], false);
            return bytes == null ? Reply.Http(404, "music not found: " + r["id"]) : Reply.Raw(bytes, S(St.File1(r["id"]), "fileName"));
        }

        // ---- lottery, AI calls, tickets, detail ----

        /// <summary>Draws the next pending winner; else nobody.</summary>
        public static Reply Lottery(Req r)
        {
            JObject win = null;
            if (St.LotteryPending.Count > 0)
            {
                win = St.LotteryPending[0];
                St.LotteryPending.RemoveAt(0);
            }
            if (win == null)
            {
                return Reply.Ok(new JObject());
            }
            win["createTime"] = TimeText();
            win["status"] = "1";
            if (S(win, "username") == "")
            {
                win["username"] = St.UserName(S(win, "userId"));
            }
            return Reply.Ok(win);
        }

        public static Reply CallCheck(Req r)
        {
            int n;
            St.Calls.TryGetValue(r["userId"] + ":" + r["spaceId"], out n);
            return Reply.Ok(n < St.CallLimit);
        }

        public static Reply TicketPayInfo(Req r)
        {
            return WithSpace(r, s =>
            {
                HashSet<string> paid;
                bool ok = S(s, "userId") == r["userId"]
                    || (St.TicketsPaid.TryGetValue(S(s, "spaceId"), out paid) && paid.Contains(r["userId"]));
                return Reply.Ok(ok);
            });
        }

        public static Reply TicketData(Req r)
        {
            return WithSpace(r, s =>
            {
                JObject t = (s["ticket"] as JObject)?.DeepClone() as JObject ?? new JObject();
                foreach (string k in new[] { "description", "spaceHeight", "dayTicket", "monthTicket", "seasonTicket", "anualTicket", "lifetimeTicke", "payTicketType", "payTime" })
                {
                    if (t.GetValue(k, StringComparison.OrdinalIgnoreCase) == null)
                    {
                        t[k] = "";
                    }
                }
                t["spaceId"] = S(s, "spaceId");
                return Reply.Ok(t);
            });
        }

        public static Reply UpdateDetail(Req r)
        {
            return WithSpace(r, s =>
            {
                string text = r["detail"] != "" ? r["detail"] : r.Body;
                try
                {
                    s["detail"] = ParseDetail(text);
                }
                catch (Exception e) when (e is FormatException || e is Newtonsoft.Json.JsonException)
                {
                    return Reply.Fail(400, "detail is neither template JSON nor its base64");
                }
                return Reply.Ok(S(s, "spaceId"));
            });
        }
    }

    /// <summary>Comments with one level of replies, on spaces (spaceId) or on objects and photo-booth photos (materialInfoId).</summary>
    public static class CommentApi
    {
        static Store St => Program.Store;

        static bool OnSpace(Req r)
        {
            return r.Path.IndexOf("/editor/space/", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        static string TargetKey(Req r)
        {
            return OnSpace(r) ? "spaceId" : "materialInfoId";
        }

        static JObject Find(Req r)
        {
            return St.Comments.FirstOrDefault(c => S(c, "id") == r["id"] && S(c, TargetKey(r)) == r[TargetKey(r)]);
        }

        static bool IsTop(JObject c)
        {
            return S(c, "parentId") == "" || S(c, "parentId") == "0";
        }

        static int Count(JObject c, string status)
        {
            Dictionary<string, string> re;
            return St.CommentReactions.TryGetValue(S(c, "id"), out re) ? re.Values.Count(v => v == status) : 0;
        }

        static JObject Out(JObject c, string key, string viewer)
        {
            Dictionary<string, string> re;
            string mine;
            mine = St.CommentReactions.TryGetValue(S(c, "id"), out re) && re.TryGetValue(viewer, out mine) ? mine : "";
            return new JObject
            {
                ["id"] = S(c, "id"),
                ["userId"] = S(c, "userId"),
                [key] = S(c, key),
                ["content"] = S(c, "content"),
                ["commentId"] = IsTop(c) ? "0" : S(c, "parentId"),
                ["likeCount"] = Count(c, "2").ToString(CultureInfo.InvariantCulture),
                ["notLikeCount"] = Count(c, "3").ToString(CultureInfo.InvariantCulture),
                ["skinCode"] = S(c, "skinCode"),
                ["playerName"] = S(c, "playerName"),
                ["commentTime"] = S(c, "commentTime"),
                ["likeStatus"] = mine,
                ["mediaIndexId"] = S(c, "mediaIndexId"),
                ["fildedId"] = S(c, "fildedId")
            };
        }

        public static Reply Add(Req r)
        {
            string key = TargetKey(r);
            if (r[key] == "")
            {
                return Reply.Fail(400, key + " is missing");
            }
            if (OnSpace(r) && St.Space(r[key]) == null)
            {
                return Reply.Fail(6005, "space not found: " + r[key]);
            }
            string parent = r["parentId"] == "" ? "0" : r["parentId"];
            if (parent != "0")
            {
                JObject p = St.Comments.FirstOrDefault(c => S(c, "id") == parent && S(c, key) == r[key]);
                if (p == null)
                {
                    return Reply.Fail(404, "parent comment not found: " + parent);
                }
                // a reply to a reply joins the same thread
                parent = IsTop(p) ? S(p, "id") : S(p, "parentId");
            }
            string id = St.NewId();
            St.Comments.Add(new JObject
            {
                ["id"] = id,
                [key] = r[key],
                ["userId"] = r["userId"],
                ["content"] = r["content"],
                ["skinCode"] = r["skinCode"],
                ["playerName"] = r["playerName"] != "" ? r["playerName"] : St.UserName(r["userId"]),
                ["commentTime"] = r["commentTime"] != "" ? r["commentTime"] : TimeText(),
                ["parentId"] = parent,
                ["mediaIndexId"] = r["mediaIndexId"],
                ["fildedId"] = r["fildedId"]
            });
            return Reply.Ok(id);
        }

        /// <summary>Threads newest first, replies oldest first; photo-booth comments only where mediaIndexId/fildedId match.</summary>
        public static Reply Check(Req r)
        {
            string key = TargetKey(r);
            string listKey = OnSpace(r) ? "gameSpaceSubCommentList" : "gameMaterialInfoSubCommentList";
            List<JObject> mine = St.Comments.Where(c => S(c, key) == r[key]
                && S(c, "mediaIndexId") == r["mediaIndexId"] && S(c, "fildedId") == r["fildedId"]).ToList();
            var list = new JArray();
            foreach (JObject top in mine.Where(IsTop).Reverse())
            {
                var subs = mine.Where(c => S(c, "parentId") == S(top, "id")).Select(c => Out(c, key, r["userId"])).ToList();
                JObject o = Out(top, key, r["userId"]);
                o["subCommentCount"] = subs.Count.ToString(CultureInfo.InvariantCulture);
                o[listKey] = new JArray(subs);
                list.Add(o);
            }
            return Reply.Ok(list);
        }

        public static Reply Delete(Req r)
        {
            JObject c = Find(r);
            if (c == null)
            {
                return Reply.Fail(404, "comment not found: " + r["id"]);
            }
            string id = S(c, "id");
            foreach (JObject gone in St.Comments.Where(x => S(x, "id") == id || S(x, "parentId") == id).ToList())
            {
                St.Comments.Remove(gone);
                St.CommentReactions.Remove(S(gone, "id"));
            }
            return Reply.Ok(true);
        }

        /// <summary>likeStatus 2 likes, 1 takes the like back, 3 dislikes, 4 takes the dislike back.</summary>
        public static Reply Like(Req r)
        {
            JObject c = Find(r);
            if (c == null)
            {
                return Reply.Fail(404, "comment not found: " + r["id"]);
            }
            if (!new[] { "1", "2", "3", "4" }.Contains(r["likeStatus"]))
            {
                return Reply.Fail(400, "likeStatus must be 1, 2, 3 or 4");
            }
            Dictionary<string, string> re;
            if (!St.CommentReactions.TryGetValue(S(c, "id"), out re))
            {
                St.CommentReactions[S(c, "id")] = re = new Dictionary<string, string>();
            }
            re[r["userId"]] = r["likeStatus"];
            return Reply.OkText(new JObject { ["likeCount"] = Count(c, "2"), ["notLikeCount"] = Count(c, "3") });
        }
    }
}
