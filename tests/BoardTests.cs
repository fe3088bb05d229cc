/*
 * Drives the message boards of the sample space, the photo wall and the statue object through UI
 * clicks, and checks what they show against the comments and reactions held in
 * Backend.Program.Store. Each test boots the world and loops over the Board descriptors: Opener
 * reaches the board's button, and the other fields name the panel, its input, the stored key and
 * the seeded comment. Helpers find rows by exact text and click a row's buttons after giving that
 * row its own name. Then they read the store directly to see what was posted, reacted to or
 * deleted. Store edits happen under Store.Gate, and tips are found by scanning Debug.Lines from a
 * count taken before the action.
 */
using System.Collections.Generic;
using System.Linq;
using MS;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The message boards of jobs M1-M4 (space, photo booth, AssetBundle object), opened from the sample world's
    /// overlays and photo-wall panel, against the comments the stand-in backend holds.
    /// </summary>
    public class BoardTests
    {
        /// <summary>One board: its panel, input field name, how it is opened, and the key its comments carry.</summary>
        class Board
        {
            /// <summary>
            /// Name is the panel root that every UIDriver path starts from. Stored() matches a
            /// comment only when its Key field equals Target, for example materialInfoId "300007"
            /// for the statue. SeededId, Seeded and SeededReply are the id, the text and the reply
            /// text of the comment the store already holds for that target.
            /// </summary>
            public string Name, Input, Key, Target, SeededId, Seeded, SeededReply;
            public System.Action Opener;

            /// <summary>Opens the board as its button does, and waits until it is shown.</summary>
            public void Open()
            {
                // Opener returns right after the click and the panel appears on a later frame, so
                // the visibility wait below is needed before any row is looked up.
                Opener();
                Assert.True(EngineLoop.RunUntil(() => UIDriver.Find(Name) != null, 3), Name);
            }
        }

        /// <summary>
        /// A property, so it is read again on each access and always refers to the current
        /// session's local player after a new boot.
        /// </summary>
        static MirrorPlayer Player => PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();

        // The sample space's board, from its overlay (btnSpaceMessageBoard).
        static readonly Board Space = new Board
        {
            Name = "UISpaceMessageBoard", Input = "inputFieldSpaceMessage",
            Key = "spaceId", Target = "HBR001", SeededId = "200001", Seeded = "Lovely view of the harbor!", SeededReply = "Thanks for visiting.",
            Opener = () =>
            {
                // The overlays share a name; this one is told apart for the click.
                SpaceLikesAndViews overlay = World.WaitSpace("HBR001").spaceLikesAndViews;
                // The new name becomes part of the path that PathOf returns, so the click resolves
                // to this space's button and not to another overlay of the same name.
                overlay.name = "HarborOverlay";
                Assert.True(UIDriver.Click(UIDriver.PathOf(overlay.btnSpaceMessageBoard.gameObject)));
            },
        };

        // The photo wall's board, from the floating panel of its first photo in view (ShowMessageBoard).
        static readonly Board Photo = new Board
        {
            Name = "UIPhotoBoothMessageBoard", Input = "inputFieldPhotoBoothMessage",
            Key = "materialInfoId", Target = "100101", SeededId = "200004", Seeded = "What a [dawn]!", SeededReply = "Taken at six.",
            Opener = () =>
            {
                // The wall's ObjectCtrl lists its photos in artCtrlsList. The floating panel,
                // uIInfoObj, belongs to the first photo's targetObj, so the player is turned
                // toward the wall and the test waits up to 8 for that panel to be created and
                // active.
                GameObject wall = World.WaitWorldObject("300002");
                ObjectCtrl photo = wall.GetComponent<ObjectCtrl>().artCtrlsList[0].targetObj.GetComponent<ObjectCtrl>();
                WorldTests.Face(Player, wall);
                Assert.True(EngineLoop.RunUntil(() => photo.uIInfoObj != null && photo.uIInfoObj.activeInHierarchy, 8));
                photo.uIInfoObj.name = "WallPictureInfo";
                // ClickApart receives the button object directly. The rename above gives it a
                // distinct path, for the same reason as the overlays.
                WorldTests.ClickApart(photo.uIInfoObj.GetComponent<ObjUIInfo>().showMessageBoardObj);
            },
        };

        // The statue's board, from its overlay in view (btnABObjMessageBoard).
        static readonly Board AB = new Board
        {
            Name = "UIABObjMessageBoard", Input = "inputFieldABObjMessage",
            Key = "materialInfoId", Target = "300007", SeededId = "200006", Seeded = "The statue shines at night.", SeededReply = "It does!",
            Opener = () =>
            {
                WorldTests.Face(Player, World.WaitWorldObject("300007"));
                // The overlay enters ABObjLikesAndViewsObjsDict under the material id only once
                // the object is in view, so the key is awaited before the dictionary is indexed,
                // which would otherwise throw.
                Assert.True(EngineLoop.RunUntil(() => GameMgr.Ins.ABObjLikesAndViewsObjsDict.ContainsKey("300007"), 8));
                var overlay = GameMgr.Ins.ABObjLikesAndViewsObjsDict["300007"].GetComponent<ABObjLikesAndViews>();
                overlay.name = "StatueOverlay";
                Assert.True(UIDriver.Click(UIDriver.PathOf(overlay.btnABObjMessageBoard.gameObject)));
            },
        };

        /// <summary>
        /// Every board test visits the boards in this order within one booted session, so comments
        /// posted on an earlier board are still in the store when a later board is tested.
        /// </summary>
        static readonly Board[] All = { Space, Photo, AB };

        static void Boot() => WorldTests.Boot();

        /// <summary>
        /// The assertion fails when the driver cannot resolve or click the path. The extra frame
        /// lets the click handlers run before the next check.
        /// </summary>
        static void Click(string path) { Assert.True(UIDriver.Click(path), path); EngineLoop.Frame(); }

        static void Type(Board b, string text) { Assert.True(UIDriver.Type(b.Name + "/" + b.Input, text)); EngineLoop.Frame(); }

        /// <summary>
        /// Only lines after fromLine count, so a tip logged by an earlier action or board cannot
        /// satisfy the check. The match is a substring of "Tip: " followed by the text.
        /// </summary>
        static bool Tipped(string tip, int fromLine) => Debug.Lines.Skip(fromLine).Any(l => l.Contains("Tip: " + tip));

        /// <summary>The rows shown: the comment list, or the reply thread's list when in.</summary>
        static List<MessageBoardItem> Rows(Board b, bool thread = false)
        {
            // Top-level comments and the reply thread live under different children of the panel,
            // and thread=true selects the thread's content under secondLevelMessBoardObj.
            Transform root = UIDriver.Find(b.Name).transform.Find(thread ? "secondLevelMessBoardObj/secondLevelMessBoardContentTf" : "firstLevelMessBoardContentTf");
            // GetComponentsInChildren without includeInactive skips rows on inactive objects. The
            // Where drops items that compare equal to null, as Unity objects do once destroyed.
            return root.GetComponentsInChildren<MessageBoardItem>().Where(i => i != null).ToList();
        }

        /// <summary>
        /// Matching is exact and the first match wins, so every test text carries b.Name to stay
        /// unique across the three boards.
        /// </summary>
        static MessageBoardItem Row(Board b, string text, bool thread = false) => Rows(b, thread).FirstOrDefault(i => i.txtMessage.text == text);

        static MessageBoardItem WaitRow(Board b, string text, bool thread = false)
        {
            // The row is fetched again after the wait because RunUntil only reports success and
            // does not return the item.
            Assert.True(EngineLoop.RunUntil(() => Row(b, text, thread) != null, 5), b.Name + ": no row '" + text + "'");
            return Row(b, text, thread);
        }

        /// <summary>Clicks a row's button as the pointer would (rows share one name, so this one gets its own).</summary>
        static void ClickRow(MessageBoardItem row, string button)
        {
            // Rows come from one template and share a name. The instance id makes this row's path
            // unique, so the button path below resolves to it alone.
            row.name = "Row" + row.GetInstanceID();
            Click(UIDriver.PathOf(row.gameObject) + "/bottomTf/" + button);
        }

        /// <summary>
        /// This counts stored comments of any board whose parentId is the given id. The reply label
        /// is compared against this number, for example "&lt;color=cyan&gt;1&lt;/color&gt; replies
        /// &gt;" for one stored reply.
        /// </summary>
        static int Replies(string id) => Backend.Program.Store.Comments.Count(c => (string)c["parentId"] == id);

        /// <summary>
        /// This counts users whose reaction to the comment is "2", the like code the tests set and
        /// check. For example, {me:"2", guest:"2"} gives "2", and a comment with no reaction entry
        /// gives "0".
        /// </summary>
        static string Likes(string id) =>
            (Backend.Program.Store.CommentReactions.TryGetValue(id, out var re) ? re.Values.Count(v => v == "2") : 0).ToString();

        /// <summary>
        /// LastOrDefault takes the newest matching comment, so comments of the same text left by
        /// earlier sessions do not mask a new one. It returns null when nothing matches, which the
        /// delete checks rely on.
        /// </summary>
        static JObject Stored(Board b, string content) =>
            Backend.Program.Store.Comments.LastOrDefault(c => (string)c[b.Key] == b.Target && (string)c["content"] == content);

        static void Post(Board b, string text)
        {
            Type(b, text);
            Click(b.Name + "/btnSendMessage");
        }

        [Fact]
        public void M1_BoardsListStoredCommentsAndRefresh()
        {
            Boot();
            foreach (Board b in All)
            {
                b.Open();
                MessageBoardItem row = WaitRow(b, b.Seeded);
                // The label reads its count from the store's replies, and the seeded comment's
                // author name comes from the stored playerName.
                Assert.Equal("<color=cyan>" + Replies(row.id) + "</color> replies >", row.btnReply.GetComponent<Text>().text);
                Assert.Equal("Player Two", row.txtPlayerName.text);

                // Someone else comments meanwhile; refresh lists it.
                string other = "Seen from the ferry " + b.Name;
                // The comment is added under Gate because the backend may be reading the list at
                // the same time. parentId "0" marks a top-level comment, and the two media fields
                // are filled only for the photo board.
                lock (Backend.Program.Store.Gate)
                    Backend.Program.Store.Comments.Add(new JObject
                    {
                        ["id"] = Backend.Program.Store.NewId(), [b.Key] = b.Target, ["userId"] = "2", ["playerName"] = "Player Two",
                        ["content"] = other, ["commentTime"] = "2024.6.1  12:0", ["parentId"] = "0",
                        ["mediaIndexId"] = b == Photo ? "0" : "", ["fildedId"] = b == Photo ? "100101" : "",
                    });
                // The new comment was added directly to the store, so it can only appear after the
                // refresh fetches the list again.
                Click(b.Name + "/btnRefresh");
                WaitRow(b, other);
                // The refresh must keep the earlier comments and not just append or replace.
                Assert.NotNull(Row(b, b.Seeded));
            }
        }

        [Fact]
        public void M2_PostCommentAndReplyEmptyRefused()
        {
            Boot();
            foreach (Board b in All)
            {
                b.Open();
                WaitRow(b, b.Seeded);
                // The count is taken before the empty send, so Tipped looks only at what this send
                // logs.
                int from = Debug.Lines.Count;
                Click(b.Name + "/btnSendMessage");
                Assert.True(Tipped("The message input field is empty, please re-enter", from), b.Name);

                // The input grows while it has the focus and shrinks on a click beside it.
                var grow = UIDriver.Find(b.Name + "/" + b.Input).GetComponent<InputMessageBoard>();
                Click(b.Name + "/" + b.Input);
                EngineLoop.RunSeconds(0.2f);
                // Focus expands the input to 315x86 with multi-line entry, and the click on the
                // panel's mask collapses it to 315x36. The 0.2-second waits let the resize settle
                // before the size is read.
                Assert.Equal(new Vector2(315, 86), grow.rectInputField.sizeDelta);
                Assert.Equal(InputField.LineType.MultiLineNewline, grow.inputMessage.lineType);
                Click(b.Name + "/mask");
                EngineLoop.RunSeconds(0.2f);
                Assert.Equal(new Vector2(315, 36), grow.rectInputField.sizeDelta);

                string comment = "Came by on Sunday " + b.Name;
                Post(b, comment);
                MessageBoardItem mine = WaitRow(b, comment);
                // A post made with no reply thread open is stored top-level, with parentId "0".
                Assert.Equal("0", (string)Stored(b, comment)["parentId"]);
                Assert.Equal(GameStart.CurrentUserId, mine.userId);
                // A comment with "&" or "+" in it is stored whole.
                string fish = "Fish & chips + tea " + b.Name;
                Post(b, fish);
                WaitRow(b, fish);
                // Stored compares the whole content string, so a found entry means "&" and "+" and
                // everything after them reached the store unchanged.
                Assert.NotNull(Stored(b, fish));

                // A reply to the seeded comment goes into its thread and counts there.
                MessageBoardItem seeded = Row(b, b.Seeded);
                // Opening the seeded comment's thread makes the next send a reply: its stored
                // parentId is the seeded comment's id, and the row shows up in the thread list.
                ClickRow(seeded, "btnReply");
                string reply = "Agreed " + b.Name;
                Post(b, reply);
                WaitRow(b, reply, thread: true);
                Assert.Equal(seeded.id, (string)Stored(b, reply)["parentId"]);
                Assert.Equal("<color=cyan>" + Replies(seeded.id) + "</color> replies >", seeded.btnReply.GetComponent<Text>().text);
                // The thread is closed so the next board starts from its top-level list.
                Click(b.Name + "/secondLevelMessBoardObj/btnCloseSecondLevelWin");
            }
        }

        [Fact]
        public void M3_ThreadLikeDislikeUndoAndDeleteOwn()
        {
            Boot();
            var reactions = Backend.Program.Store.CommentReactions;
            string me = GameStart.CurrentUserId;
            foreach (Board b in All)
            {
                // Neither liked nor disliked yet.
                lock (Backend.Program.Store.Gate) reactions.Remove(b.SeededId);
                b.Open();
                MessageBoardItem seeded = WaitRow(b, b.Seeded);
                ClickRow(seeded, "btnReply");
                var thread = UIDriver.Find(b.Name + "/secondLevelMessBoardObj");
                Assert.True(thread.activeSelf);
                Assert.Equal(b.Seeded, thread.transform.Find("txtTargetMessage").GetComponent<Text>().text);
                WaitRow(b, b.SeededReply, thread: true);
                Click(b.Name + "/secondLevelMessBoardObj/btnCloseSecondLevelWin");

                ClickRow(seeded, "btnLike");
                // The wait needs both the stored code and the button being enabled again, so the
                // following checks read the row only after the request has finished. The codes
                // traced here are: like gives "2", like again gives "1", dislike gives "3",
                // dislike again gives "4".
                Assert.True(EngineLoop.RunUntil(() => reactions.ContainsKey(seeded.id) && reactions[seeded.id][me] == "2" && seeded.btnLike.enabled, 5), b.Name);
                Assert.Equal(Likes(seeded.id), seeded.txtLikeCount.text);
                // The button's first child is its on-state icon, with scale one when set and zero
                // when cleared.
                Assert.Equal(Vector3.one, seeded.btnLike.transform.GetChild(0).localScale);
                ClickRow(seeded, "btnLike");
                Assert.True(EngineLoop.RunUntil(() => reactions[seeded.id][me] == "1" && seeded.btnLike.enabled, 5));
                Assert.Equal(Likes(seeded.id), seeded.txtLikeCount.text);
                Assert.Equal(Vector3.zero, seeded.btnLike.transform.GetChild(0).localScale);
                ClickRow(seeded, "btnNoLike");
                Assert.True(EngineLoop.RunUntil(() => reactions[seeded.id][me] == "3" && seeded.btnNoLike.enabled, 5));
                Assert.Equal(Vector3.one, seeded.btnNoLike.transform.GetChild(0).localScale);
                ClickRow(seeded, "btnNoLike");
                Assert.True(EngineLoop.RunUntil(() => reactions[seeded.id][me] == "4" && seeded.btnNoLike.enabled, 5));
                Assert.Equal(Vector3.zero, seeded.btnNoLike.transform.GetChild(0).localScale);

                string comment = "Typo, sorry " + b.Name;
                Post(b, comment);
                MessageBoardItem mine = WaitRow(b, comment);
                ClickRow(mine, "btnDelete");
                // Deleting one's own comment removes both the row and the stored entry.
                Assert.True(EngineLoop.RunUntil(() => Row(b, comment) == null, 5), b.Name);
                Assert.Null(Stored(b, comment));
            }
        }

        [Fact]
        public void M4_EmojiGoesIntoTheInput()
        {
            Boot();
            foreach (Board b in All)
            {
                b.Open();
                WaitRow(b, b.Seeded);
                Click(b.Name + "/btnEmoji");
                var picker = UIDriver.Find(b.Name).transform.Find("emojiWinObj/emojiContent");
                Assert.True(picker.gameObject.activeInHierarchy);
                // The picker offers these four emoji in this order.
                Assert.Equal(new[] { "smile", "laugh", "heart", "thumbsup" }, picker.GetComponentsInChildren<EmojiItem>().Select(e => e.emojiName));

                Type(b, "Hi ");
                // The emoji is appended to the text already typed, and the combined text is then
                // sent and stored as one comment.
                Click(b.Name + "/emojiWinObj/emojiContent/EmojiItem/btnEmoji");
                var input = UIDriver.Find(b.Name + "/" + b.Input).GetComponent<InputField>();
                Assert.Equal("Hi 😀", input.text);
                Click(b.Name + "/btnSendMessage");
                WaitRow(b, "Hi 😀");
                Assert.NotNull(Stored(b, "Hi 😀"));
            }
        }

        [Fact]
        public void StoredTextSpellsBracketsAsWordsAndShowsThemBack()
        {
            Boot();
            Photo.Open();
            // The seeded photo comment is stored with the bracket words.
            WaitRow(Photo, "What a [dawn]!");
            Post(Photo, "[sunrise] at 6");
            WaitRow(Photo, "[sunrise] at 6");
            // The posted text shows with brackets but is stored with each bracket spelled as a
            // word.
            Assert.NotNull(Stored(Photo, "LeftSquareBracketsunriseRightSquareBracket at 6"));
        }

        [Fact]
        public void TextPastTenThousandCharactersIsCut()
        {
            Boot();
            foreach (Board b in All)
            {
                b.Open();
                WaitRow(b, b.Seeded);
                // The text is 9990 + 12 + 50 = 10052 characters long. Substring(2, 12) of each
                // panel name gives "SpaceMessage", "PhotoBoothMe" or "ABObjMessage". The first
                // 10000 characters end with ten of these, which still differ per board, so Stored
                // finds this board's cut text and not the 'z's past the limit.
                string text = new string('a', 9990) + b.Name.Substring(2, 12) + new string('z', 50);
                Post(b, text);
                Assert.True(EngineLoop.RunUntil(() => Stored(b, text.Substring(0, 10000)) != null, 5), b.Name);
            }
        }

        [Fact]
        public void LikeStatusCodesShowAsLoadedAndSwitch()
        {
            Boot();
            // The player had disliked the space comment and liked its reply.
            string me = GameStart.CurrentUserId;
            var reactions = Backend.Program.Store.CommentReactions;
            lock (Backend.Program.Store.Gate)
            {
                // The space comment starts as disliked ("3") by the player, and its reply as liked
                // ("2") by the player and by "guest", so the reply's count should load as "2".
                reactions["200001"] = new Dictionary<string, string> { [me] = "3" };
                reactions["200002"] = new Dictionary<string, string> { [me] = "2", ["guest"] = "2" };
            }
            Space.Open();
            MessageBoardItem comment = WaitRow(Space, Space.Seeded);
            Assert.Equal("3", comment.likeStatus);
            Assert.Equal(Vector3.one, comment.btnNoLike.transform.GetChild(0).localScale);
            Assert.Equal(Vector3.zero, comment.btnLike.transform.GetChild(0).localScale);
            ClickRow(comment, "btnReply");
            MessageBoardItem reply = WaitRow(Space, Space.SeededReply, thread: true);
            Assert.Equal("2", reply.txtLikeCount.text);
            Assert.Equal(Vector3.one, reply.btnLike.transform.GetChild(0).localScale);
            Click(Space.Name + "/secondLevelMessBoardObj/btnCloseSecondLevelWin");

            // A like on a disliked comment sends 2 and clears the dislike.
            ClickRow(comment, "btnLike");
            // Liking a disliked comment stores "2" over "3", and the dislike icon is cleared along
            // with the change.
            Assert.True(EngineLoop.RunUntil(() => reactions["200001"][me] == "2" && comment.btnLike.enabled, 5));
            Assert.Equal(Vector3.one, comment.btnLike.transform.GetChild(0).localScale);
            Assert.Equal(Vector3.zero, comment.btnNoLike.transform.GetChild(0).localScale);
        }

        [Fact]
        public void DeleteShowsOnlyOnOnesOwnComments()
        {
            Boot();
            AB.Open();
            WaitRow(AB, AB.Seeded);
            Post(AB, "My own note");
            Assert.True(WaitRow(AB, "My own note").btnDelete.gameObject.activeSelf);
            // The stored ones: by Player Two, and whatever earlier sessions left.
            foreach (MessageBoardItem row in Rows(AB))
                Assert.Equal(row.userId == GameStart.CurrentUserId, row.btnDelete.gameObject.activeSelf);
            Assert.Equal("2", Row(AB, AB.Seeded).userId);
        }

        [Fact]
        public void CommentGoneFromTheServerGivesTheRowsTips()
        {
            Boot();
            Space.Open();
            WaitRow(Space, Space.Seeded);
            Post(Space, "Gone soon");
            MessageBoardItem mine = WaitRow(Space, "Gone soon");
            // The comment is removed behind the board's back, so the row stays on screen while the
            // server no longer knows the comment.
            lock (Backend.Program.Store.Gate) Backend.Program.Store.Comments.Remove(Stored(Space, "Gone soon"));

            int from = Debug.Lines.Count;
            ClickRow(mine, "btnLike");
            Assert.True(EngineLoop.RunUntil(() => Tipped("Network data transmission error, please try again.", from), 5));
            // After the failed like, both reaction buttons are enabled again, so the player can
            // retry.
            Assert.True(mine.btnLike.enabled && mine.btnNoLike.enabled);

            ClickRow(mine, "btnDelete");
            Assert.True(EngineLoop.RunUntil(() => Tipped("Failed to delete message, please try again.", from), 5));
            Assert.True(mine.btnDelete.enabled);
            // After the failed delete, the row stays and its delete button is enabled again.
            Assert.NotNull(Row(Space, "Gone soon"));
        }
    }
}
