using System;
using System.Collections.Generic;
using System.Linq;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>W1-W11: nearby spaces and world objects, entering spaces, overlays, selection and the object panels.</summary>
    public class WorldTests
    {
        internal static int Mark() { lock (Debug.Lines) return Debug.Lines.Count; }

        internal static bool Logged(int from, string text)
        {
            lock (Debug.Lines) return Debug.Lines.Skip(from).Any(l => l.Contains(text));
        }

        /// <summary>Boots host mode (the sample account, user 1, signs in) with the session state of an earlier boot cleared.</summary>
        internal static MirrorPlayer Boot()
        {
            // The session's static state starts afresh, as in a new process.
            typeof(LocalData).TypeInitializer.Invoke(null, null);
            typeof(MathCalc).TypeInitializer.Invoke(null, null);
            BookConstants.eBookDictionary.Clear();
            int from = Mark();
            World.Start();
            // The player is placed and handed back control (the last step of IEReControlPlayer).
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "GameStart.CurrentSpaceId========"), 15));
            // The drone keeps 50 m above the ground.
            Assert.True(EngineLoop.RunUntil(() => PlayerRolesMaster.Ins.localPlayer.position.y > 50, 5));
            return PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
        }

        static string PathOf(GameObject go) => UIDriver.PathOf(go);

        /// <summary>A click on the space overlay's enter/leave button.</summary>
        internal static void EnterOrLeave(SpaceTemplate space) => Assert.True(UIDriver.Click(PathOf(space.spaceLikesAndViews.btnEnterOrExitSpace.gameObject)));

        /// <summary>The player turns to face the target: flying, as the J/L keys turn the drone; on foot, as the mouse turns the camera.</summary>
        internal static void Face(MirrorPlayer player, GameObject target, float turnedBy = 0)
        {
            Vector3 d = target.transform.position - player.transform.position;
            var drone = player.GetComponent<DroneMovement>();
            drone.currentYRotation = drone.wantedYRotation = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg + turnedBy;
            // On foot the third-person camera keeps the heading the mouse gave it.
            Camera.main.transform.rotation = Quaternion.Euler(0, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg + turnedBy, 0);
            EngineLoop.RunFrames(10);
        }

        [Fact]
        public void W1_NearbySpacesLoadWithTheirSavedContent()
        {
            int from = Mark();
            Boot();
            SpaceTemplate space = World.WaitSpace("HBR001");
            // The e-books are the last of the space's content.
            Assert.True(EngineLoop.RunUntil(() => space.picturesRootObj.transform.Find("EBookPrefab") != null, 5));

            Assert.Equal("Harbor Gallery", space.spaceName);
            Assert.Equal("1", space.userId);
            Assert.Contains(space.drawBoardsRootObj.GetComponentsInChildren<ObjectCtrl>(), o => o.objectType == ObjectType.Painting && o.fileID == "100101");
            Assert.Contains(space.drawBoardsRootObj.GetComponentsInChildren<MText.Modular3DText>(), t => t.Text == "Welcome to the Harbor Gallery");
            Assert.Contains(space.picturesRootObj.GetComponentsInChildren<ObjectCtrl>(), o => o.objectType == ObjectType.Picture);
            Assert.Contains(space.picturesRootObj.GetComponentsInChildren<ObjectCtrl>(), o => o.objectType == ObjectType.EBook && o.fileID == "EB-0001");
            Assert.Equal("Bench", space.spaceObjsRootObj.transform.GetChild(0).name);
            Assert.Equal(10f, space.spaceLightRootObj.GetComponentInChildren<Light>().range);
            Assert.NotNull(space.customImgRootObj.GetComponentInChildren<SpriteRenderer>().sprite);
            Assert.NotNull(space.AIManagerRootObj.GetComponentInChildren<AIPlayerCtrl>());
            Assert.Equal(2, BookConstants.eBookDictionary["EB-0001"].Count);
            Assert.Equal("1", space.spaceLikesAndViews.txtLikesNum.text);
            // Its music plays from a playlist bound to it.
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "game space bind playList success!"), 3));

            // The park pavilion nearby sells tickets and belongs to someone else: its volume is solid.
            SpaceTemplate park = World.WaitSpace("PRK002");
            Assert.False(park.GetComponent<BoxCollider>().isTrigger);
            Assert.True(space.GetComponent<BoxCollider>().isTrigger);
            // The studio in Paris is beyond the search range.
            Assert.False(LocalData.allAroundSpacesDict.ContainsKey("FAR003"));
        }

        [Fact]
        public void W2_WorldObjectsSpawnDownloadAndBindTheirMedia()
        {
            Boot();
            // A custom model is downloaded on one pass and loaded from the cache on a later one.
            GameObject lamp = World.WaitWorldObject("300006", 25);
            Assert.Equal(ObjectType.Stuff, lamp.GetComponent<ObjectCtrl>().objectType);
            Assert.True(System.IO.File.Exists(ConstDef.DownloadTempFilePath + "/UserCahceData/1/Model3D_Stuff/lamp.obj"));
            GameObject statue = World.WaitWorldObject("300007");
            Assert.Equal(ObjectType.AssetBundle, statue.GetComponent<ObjectCtrl>().objectType);

            GameObject library = World.WaitWorldObject("300001");
            Assert.True(EngineLoop.RunUntil(() => library.transform.Find("chair") != null, 5));
            GameObject wall = GameMgr.Ins.photoBoothObjsInWorldDict["300002"];
            ObjectCtrl slotArt = wall.GetComponent<ObjectCtrl>().artCtrlsList[0].targetObj.GetComponent<ObjectCtrl>();
            Assert.Equal("Dawn", slotArt.photoBoothDescribe);
            Assert.NotNull(slotArt.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture);

            // A built-in bench carries its painting, another one its e-book.
            GameObject paintingBench = World.WaitWorldObject("300004");
            Assert.Equal(ObjectType.Painting, paintingBench.transform.Find("ArtRoot/ArtPrefab").GetComponent<ObjectCtrl>().objectType);
            GameObject bookBench = World.WaitWorldObject("300005");
            Assert.True(EngineLoop.RunUntil(() => bookBench.transform.Find("ArtRoot/EBookPrefab") != null, 5));
            Assert.NotNull(bookBench.transform.Find("ArtRoot/EBookPrefab").GetChild(0).GetComponent<MeshRenderer>().material.mainTexture);
            // The chair in Paris is out of range.
            Assert.False(GameMgr.Ins.objsInWorldDict.ContainsKey("300003"));
        }

        [Fact]
        public void W3_EnterAndLeaveASpaceFromItsOverlay()
        {
            MirrorPlayer player = Boot();
            SpaceTemplate space = World.WaitSpace("HBR001");
            int views = int.Parse(space.spaceLikesAndViews.txtViewsNum.text);
            int from = Mark();

            EnterOrLeave(space);
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "Player into space success!"), 5));
            Assert.True(Logged(from, "AddSpaceViews"));
            Assert.True(player.isEnterSpace);
            Assert.Equal("HBR001", LocalData.currSpaceId);
            Assert.True(LocalData.isCurrSpaceAdministrators);
            Assert.False(UIMgr.Ins.GetUI<UIMain>().btnSpaces.gameObject.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => int.Parse(space.spaceLikesAndViews.txtViewsNum.text) == views + 1, 5));
            // The space holds voice meetings: the player is listed in them by name.
            Transform voiceRows = UIMgr.Ins.GetUI<UIVoiceConference>().voicePlayerParent;
            string name = player.playerNameAndSkinCode.Split('_')[0];
            Assert.True(EngineLoop.RunUntil(() => voiceRows.GetComponentInChildren<VoicePlayerItem>()?.txtVoicePlayerName.text == name, 3));
            Assert.Same(voiceRows.GetComponentInChildren<VoicePlayerItem>().gameObject, player.voicePlayerItemsDict[name]);
            // Its AI guide answers while the user's calls there are under the limit.
            GameObject aiTalk = UIMgr.Ins.GetUI<UIMain>().btnAITalk.gameObject;
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "CheckAITalkTimes "), 3));
            Assert.True(aiTalk.activeSelf);

            from = Mark();
            EnterOrLeave(space);
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "Player left space success!"), 5));
            Assert.False(player.isEnterSpace);
            Assert.True(UIMgr.Ins.GetUI<UIMain>().btnSpaces.gameObject.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => voiceRows.GetComponentInChildren<VoicePlayerItem>() == null, 2));
            Assert.False(player.voicePlayerItemsDict.ContainsKey(name));

            // With the calls at the limit (the test's own count; the program counts none), entering again hides the AI button.
            lock (Backend.Program.Store.Gate) Backend.Program.Store.Calls["1:HBR001"] = Backend.Program.Store.CallLimit;
            from = Mark();
            EngineLoop.RunSeconds(1);
            EnterOrLeave(space);
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "Player into space success!") && Logged(from, "CheckAITalkTimes "), 5));
            Assert.False(aiTalk.activeSelf);
            lock (Backend.Program.Store.Gate) Backend.Program.Store.Calls.Remove("1:HBR001");
        }

        [Fact]
        public void W3_ATicketedSpaceStaysClosedUntilItsTicketIsPaid()
        {
            MirrorPlayer player = Boot();
            SpaceTemplate park = World.WaitSpace("PRK002");
            // Two overlays share a name; this one is told apart for the click.
            park.spaceLikesAndViews.name = "ParkOverlay";
            int from = Mark();

            EnterOrLeave(park);
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "open UITicketPayInfo"), 5));
            EngineLoop.RunSeconds(1);
            Assert.False(Logged(from, "Player into space success!"));
            Assert.NotEqual("PRK002", LocalData.currSpaceId);
            Assert.False(park.GetComponent<BoxCollider>().isTrigger);
            UITicketPayInfo ticket = UIMgr.Ins.GetUI<UITicketPayInfo>();
            Assert.True(ticket != null && ticket.IsOpen);
            Assert.Equal("Entry to the pavilion", ticket.txtDescription.text);
            Assert.StartsWith("Day: 1.5  Month: 10", ticket.txtPrices.text);

            // Once the test marks the ticket paid (nothing in the program can), the next try gets in.
            lock (Backend.Program.Store.Gate) Backend.Program.Store.TicketsPaid["PRK002"] = new HashSet<string> { "1" };
            EnterOrLeave(park);
            EngineLoop.RunSeconds(1);
            EnterOrLeave(park);
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "Player into space success!"), 5));
            Assert.Equal("PRK002", LocalData.currSpaceId);
            lock (Backend.Program.Store.Gate) Backend.Program.Store.TicketsPaid.Remove("PRK002");
        }

        static T Tip<T>() where T : UIBase => UIMgr.Ins.GetUI<T>();

        [Fact]
        public void W4_SpaceOverlayLikesCopiesAndOpensItsBoard()
        {
            Boot();
            SpaceTemplate space = World.WaitSpace("HBR001");
            SpaceLikesAndViews overlay = space.spaceLikesAndViews;
            string likes = overlay.txtLikesNum.text;

            Assert.True(UIDriver.Click(PathOf(overlay.btnLikeOrNoLike.gameObject)));
            Assert.True(EngineLoop.RunUntil(() => overlay.btnLikeOrNoLike.enabled && overlay.txtLikesNum.text != likes, 5));
            Assert.Equal(Color.red, overlay.btnLikeOrNoLike.GetComponent<Image>().color);
            Assert.Equal(int.Parse(likes) + 1, int.Parse(overlay.txtLikesNum.text));
            // A second click takes the like back.
            Assert.True(UIDriver.Click(PathOf(overlay.btnLikeOrNoLike.gameObject)));
            Assert.True(EngineLoop.RunUntil(() => overlay.btnLikeOrNoLike.enabled && overlay.txtLikesNum.text == likes, 5));
            Assert.Equal(Color.white, overlay.btnLikeOrNoLike.GetComponent<Image>().color);

            Assert.True(UIDriver.Click(PathOf(overlay.btnCopy.gameObject)));
            Assert.Equal("Space ID copied!", Tip<UIAnimTip2D>().currTip);
            Assert.Contains("Harbor Gallery", overlay.txtSpaceInfo.text);
            Assert.False(overlay.btnSpaceResume.gameObject.activeSelf);

            Assert.True(UIDriver.Click(PathOf(overlay.btnSpaceMessageBoard.gameObject)));
            Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UISpaceMessageBoard>() != null && UIMgr.Ins.GetUI<UISpaceMessageBoard>().IsOpen, 3));
        }

        [Fact]
        public void W5_ObjectOverlayLikesCountsAViewOnApproachAndUnmutes()
        {
            MirrorPlayer player = Boot();
            GameObject statue = World.WaitWorldObject("300007");
            const string at = "-74.0449,40.7019,2";
            int likes = (int)BackendObject("300007", at)["likes"];
            Face(player, statue);
            Assert.True(EngineLoop.RunUntil(() => GameMgr.Ins.ABObjLikesAndViewsObjsDict.ContainsKey("300007"), 8));
            ABObjLikesAndViews overlay = GameMgr.Ins.ABObjLikesAndViewsObjsDict["300007"].GetComponent<ABObjLikesAndViews>();
            // The horse nearby has such an overlay too; this one is told apart for the clicks.
            overlay.name = "StatueOverlay";
            Assert.Contains("ID:</color>300007", overlay.txtABObjId.text);

            // The player turns away, then back to the statue nearby: one view is counted, and only one while it stays.
            Face(player, statue, 180);
            EngineLoop.RunSeconds(1);
            int views = (int)BackendObject("300007", at)["views"];
            Assert.Equal(views.ToString(), overlay.txtABViewsCount.text);
            Face(player, statue);
            Assert.True(EngineLoop.RunUntil(() => overlay.txtABViewsCount.text == (views + 1).ToString(), 5));
            EngineLoop.RunSeconds(1);
            Assert.Equal((views + 1).ToString(), overlay.txtABViewsCount.text);
            Assert.Equal(views + 1, (int)BackendObject("300007", at)["views"]);

            Assert.Equal(likes.ToString(), overlay.txtABLikesCount.text);
            Assert.True(UIDriver.Click(PathOf(overlay.btnABLikes.gameObject)));
            Assert.True(EngineLoop.RunUntil(() => overlay.txtABLikesCount.text == (likes + 1).ToString(), 5));
            Assert.Equal(Color.red, overlay.btnABLikes.GetComponent<Image>().color);

            // Its fountain starts muted; the mute button turns it on.
            AudioSource fountain = statue.GetComponentInChildren<AudioSource>();
            Assert.True(fountain.mute);
            Assert.True(UIDriver.Click(PathOf(overlay.btnSetMute.gameObject)));
            Assert.False(fountain.mute);

            Assert.True(UIDriver.Click(PathOf(overlay.btnABObjMessageBoard.gameObject)));
            Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UIABObjMessageBoard>() != null && UIMgr.Ins.GetUI<UIABObjMessageBoard>().IsOpen, 3));
        }

        /// <summary>The editing mode, as the mode switch sets it.</summary>
        static void EditMode()
        {
            LocalData.currPlayMode = PlayMapsMode.Edit;
        }

        /// <summary>
        /// A single click on something in the scene: a little apart in real time from the one before, as the player reads
        /// the screen between clicks (two clicks within 0.2 s of the wall clock are a double click, which travels).
        /// </summary>
        internal static void ClickApart(GameObject target)
        {
            System.Threading.Thread.Sleep(250);
            Assert.True(UIDriver.Click(PathOf(target)));
        }

        /// <summary>The player faces the object and clicks it, as the mouse would on the screen.</summary>
        static void ClickInWorld(MirrorPlayer player, GameObject target)
        {
            Face(player, target);
            Assert.True(EngineLoop.RunUntil(() => target.activeInHierarchy, 2), target.name + " not in view from " + player.transform.position + " cam " + Camera.main.transform.position + " " + Camera.main.transform.eulerAngles + " target " + target.transform.position);
            ClickApart(target);
            EngineLoop.RunSeconds(0.5f);
        }

        /// <summary>Clicks the object in the world; the object panel then shows it.</summary>
        static ObjectInfo SelectInWorld(MirrorPlayer player, GameObject target)
        {
            ClickInWorld(player, target);
            ObjectInfo info = UIMgr.Ins.GetUI<UISetSpaceInfo>().objectInfo;
            Assert.Same(target, info.currSelectedObj);
            return info;
        }

        [Fact]
        public void W6_SelectingAnObjectOrASpaceOpensItsPanel()
        {
            MirrorPlayer player = Boot();
            GameObject bench = World.WaitWorldObject("300004");
            EditMode();

            ClickInWorld(player, bench);
            UISetSpaceInfo info = UIMgr.Ins.GetUI<UISetSpaceInfo>();
            Assert.True(info != null && info.IsOpen);
            Assert.True(info.objectInfo.gameObject.activeSelf);
            Assert.Same(bench, info.objectInfo.currSelectedObj);

            SpaceTemplate space = World.WaitSpace("HBR001");
            // The spaces share their template's name; this one is told apart for the click.
            space.name = "HarborGallery";
            ClickInWorld(player, space.gameObject);
            UISetSpaceGoData goData = UIMgr.Ins.GetUI<UISetSpaceGoData>();
            Assert.True(goData != null && goData.IsOpen);
            Assert.Same(space.gameObject, goData.spaceGoData.currSelectedObj);
            Assert.False(info.IsOpen);

            // The caption of one's own photo wall opens its text panel.
            Assert.True(EngineLoop.RunUntil(() => GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey("300008"), 5));
            TextCtrl caption = GameMgr.Ins.photoBoothObjsInWorldDict["300008"].GetComponent<ObjectCtrl>().textCtrlsList[0];
            ClickInWorld(player, caption.gameObject);
            UISetObjTextContent text = UIMgr.Ins.GetUI<UISetObjTextContent>();
            Assert.True(text != null && text.IsOpen);
            Assert.Same(caption.gameObject, text.currSelectedObj);
        }

        /// <summary>The world object the stand-in backend holds under that id, as the nearby search answers it; null when gone.</summary>
        static Newtonsoft.Json.Linq.JObject BackendObject(string id, string coordinate)
        {
            using var http = new System.Net.Http.HttpClient();
            string text = http.GetStringAsync(World.BackendUrl + "/api/v1/game/editor/material/searchInfo?userId=1&sessionId=s&coordinate=" + coordinate).Result;
            return Newtonsoft.Json.Linq.JObject.Parse(text)["data"].Children<Newtonsoft.Json.Linq.JObject>().FirstOrDefault(o => (string)o["id"] == id);
        }

        [Fact]
        public void W7_ObjectSettingsRotateSaveAndDeleteAgainstTheWorld()
        {
            MirrorPlayer player = Boot();
            GameObject bench = World.WaitWorldObject("300009");
            EditMode();
            ObjectInfo info = SelectInWorld(player, bench);
            Assert.True(info.save_duplicate.interactable);

            Assert.True(UIDriver.Type(PathOf(info.inputFieldRotate.gameObject), "45"));
            Assert.Equal(45f, bench.transform.localEulerAngles.y, 2);
            ClickApart(info.save_duplicate.gameObject);
            Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.currTip == "Update GlobalObject Successfully !", 5));
            var saved = Newtonsoft.Json.Linq.JObject.Parse((string)BackendObject("300009", "-74.0451,40.7004,2")["json"]);
            Assert.Equal(45f, (float)saved["singleObjectsData"][0]["rotaData"]["rotaY"], 2);
            Assert.False(info.gameObject.activeInHierarchy);

            ClickInWorld(player, bench);
            Assert.Same(bench, info.currSelectedObj);
            ClickApart(info.btnDelete_duplicate.gameObject);
            Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.currTip == "Delete GlobalObject Successfully !", 5));
            EngineLoop.RunFrames(2);
            Assert.True(bench == null);
            Assert.Null(BackendObject("300009", "-74.0451,40.7004,2"));

            // A model placed from the catalog is not yet deployed; its save adds it to the world.
            UIMgr.Ins.Open2DUI(UIType.UIObjectModule);
            ObjectItem lamp = null;
            Assert.True(EngineLoop.RunUntil(() => (lamp = UIMgr.Ins.GetUI<UIObjectModule>().threeDLibraryContentObjs[0].GetComponentInChildren<ObjectItem>()) != null, 3));
            ClickApart(lamp.gameObject);
            UIMgr.Ins.Close(UIType.UIObjectModule);
            ObjectCtrl placed = lamp.obj.GetComponent<ObjectCtrl>();
            var types = LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects;
            Assert.True(EngineLoop.RunUntil(() => types.TryGetValue(placed, out ObjectInWorldType t) && t == ObjectInWorldType.NotDeployed, 3));
            ClickInWorld(player, placed.gameObject);
            Assert.Same(placed.gameObject, info.currSelectedObj);
            ClickApart(info.save_duplicate.gameObject);
            Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.currTip == "Save GlobalObject Successfully !", 5));
            Assert.Equal(ObjectInWorldType.Deployed, types[placed]);
            Assert.Equal("100103", placed.fileID);
            Assert.False(string.IsNullOrEmpty(placed.objInWorldId));
        }

        [Fact]
        public void W8_ReplaceAnAssetBundleModelFromMyLibrary()
        {
            MirrorPlayer player = Boot();
            GameObject fountain = World.WaitWorldObject("300010", 25);
            EditMode();
            ObjectInfo info = SelectInWorld(player, fountain);
            ClickApart(info.btnUpdate.gameObject);

            // My library lists my two models; picking the statue swaps the fountain for it.
            UIUpdateABObj list = UIMgr.Ins.GetUI<UIUpdateABObj>();
            Assert.True(list != null && list.IsOpen);
            UpdateABObjItem Item(string fileId) => list.contentTf.GetComponentsInChildren<UpdateABObjItem>().FirstOrDefault(i => i.fileId == fileId);
            Assert.True(EngineLoop.RunUntil(() => Item("100104") != null && Item("100105") != null, 5));
            Assert.Equal("Statue", Item("100104").txtFileName.text);
            ClickApart(Item("100104").toggle.gameObject);
            Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.currTip == "Update GlobalObject Successfully !", 5));
            var saved = Newtonsoft.Json.Linq.JObject.Parse((string)BackendObject("300010", "-74.0466,40.7016,2")["json"]);
            Assert.Equal("100104", (string)saved["singleObjectsData"][0]["fileID"]);
            Assert.True(EngineLoop.RunUntil(() => fountain == null, 2));

            // The next nearby pass brings the object back with its new model.
            GameObject statue = World.WaitWorldObject("300010", 15);
            Assert.Equal("100104", statue.GetComponent<ObjectCtrl>().fileID);
            Assert.NotNull(statue.transform.Find("Statue_Mesh"));

            // With more models than a page holds, the list shows one page of them.
            Backend.Store store = Backend.Program.Store;
            var crates = Enumerable.Range(1, 22).Select(n => new Newtonsoft.Json.Linq.JObject { ["id"] = store.NewId(), ["userId"] = 1,
                ["name"] = "Crate " + n, ["fileName"] = "windows_crate" + n + ".ab", ["fileType"] = "AssetBundle" }).ToList();
            lock (store.Gate) crates.ForEach(c => store.AddFile(c, new byte[] { 1 }, null));
            try
            {
                info = SelectInWorld(player, statue);
                ClickApart(info.btnUpdate.gameObject);
                Assert.True(EngineLoop.RunUntil(() => Item("100105") != null, 5));
                EngineLoop.RunSeconds(1);
                Assert.Equal(23, list.contentTf.GetComponentsInChildren<UpdateABObjItem>().Length);
            }
            finally
            {
                lock (store.Gate) crates.ForEach(c => store.DeleteFile((string)c["id"]));
            }
        }

        [Fact]
        public void W9_FloatingPanelOfAPhotoWallPictureOpensItsWindows()
        {
            MirrorPlayer player = Boot();
            // The photo wall is complete once it is registered with its pictures in their slots.
            GameObject wall = World.WaitWorldObject("300002");
            GameObject picture = wall.GetComponent<ObjectCtrl>().artCtrlsList[0].targetObj;
            Face(player, wall);
            ObjectCtrl pictureCtrl = picture.GetComponent<ObjectCtrl>();
            Assert.True(EngineLoop.RunUntil(() => pictureCtrl.uIInfoObj != null && pictureCtrl.uIInfoObj.activeInHierarchy, 8));
            ObjUIInfo panel = pictureCtrl.uIInfoObj.GetComponent<ObjUIInfo>();
            // The picture is for sale: its info button turns into a buy icon.
            Assert.True(EngineLoop.RunUntil(() => panel.productPrice == "9.99", 3));
            Assert.True(panel.buyTextObj.activeSelf);
            Assert.Equal("BuyIcon", panel.SprRendProductIcon.sprite.name);
            Assert.True(panel.showPhotoBoothDescribeObj.activeSelf && panel.showMessageBoardObj.activeSelf);

            // Every placed picture has such a panel; this one is told apart for the clicks.
            panel.name = "WallPictureInfo";
            ClickApart(panel.showInfoObj);
            EngineLoop.RunFrames(2);
            UIShowPictDescribeAndUrl info = UIMgr.Ins.GetUI<UIShowPictDescribeAndUrl>();
            Assert.True(info != null && info.IsOpen);
            Assert.Equal("The harbor at dawn", info.txtDescribe.text);
            Assert.Equal("Price: 9.99", info.txtPrice.text);

            ClickApart(panel.showPhotoBoothDescribeObj);
            EngineLoop.RunFrames(2);
            Assert.True(UIMgr.Ins.GetUI<UIPhotoBoothDescribe>()?.IsOpen == true);
            ClickApart(panel.showMessageBoardObj);
            EngineLoop.RunFrames(2);
            Assert.True(UIMgr.Ins.GetUI<UIPhotoBoothMessageBoard>()?.IsOpen == true);
            ClickApart(panel.screenPlayMediaObj);
            EngineLoop.RunFrames(2);
            Assert.True(UIMgr.Ins.GetUI<UIPlayMedia>()?.IsOpen == true);
        }

        [Fact]
        public void W10_ArtSlotOpensTheMediaLibraryWhichSortsAndAssigns()
        {
            MirrorPlayer player = Boot();
            GameObject wall = World.WaitWorldObject("300008");
            EditMode();
            ArtCtrl slot = wall.GetComponent<ObjectCtrl>().artCtrlsList[0];
            // The empty slot shows its "add art" hint when in view.
            Face(player, wall);
            Assert.True(EngineLoop.RunUntil(() => slot.addArtObj != null, 2));
            ClickInWorld(player, slot.gameObject);
            UISetSpaceInfo ui = UIMgr.Ins.GetUI<UISetSpaceInfo>();
            Assert.True(ui != null && ui.IsOpen && ui.objectPars[0].activeSelf);

            ArtItem Item(ArtContent list, string id) => list.GetComponentsInChildren<ArtItem>().FirstOrDefault(i => i.fileId == id);
            Assert.True(EngineLoop.RunUntil(() => Item(ui.uIArtPictContent, "100101") != null && Item(ui.uIArtPictContent, "100108") != null, 5));
            Assert.Equal("Harbor at dawn", Item(ui.uIArtPictContent, "100101").txtArtName.text);

            // Sorting by name, Z to A then A to Z, reorders the pictures.
            string[] Names() => ui.uIArtPictContent.GetComponentsInChildren<ArtItem>().OrderBy(i => i.transform.GetSiblingIndex()).Select(i => i.txtArtName.text).ToArray();
            Assert.True(UIDriver.Click(PathOf(ui.artListSortTypeToggles[1].gameObject)));
            Assert.Equal(ListSortType.Name_Z_A, LocalData.currArtListSortType);
            Assert.Equal(new[] { "Harbor at dawn", "Anchor" }, Names());
            Assert.True(UIDriver.Click(PathOf(ui.artListSortTypeToggles[0].gameObject)));
            Assert.Equal(new[] { "Anchor", "Harbor at dawn" }, Names());

            // The other tabs list my videos, YouTube videos and e-books.
            Assert.True(UIDriver.Click(PathOf(ui.artTypeToggles[1].gameObject)));
            Assert.True(EngineLoop.RunUntil(() => Item(ui.uIArtVideoContent, "100106") != null, 3));
            Assert.False(ui.uIArtPictContent.gameObject.activeSelf);
            Assert.True(UIDriver.Click(PathOf(ui.artTypeToggles[2].gameObject)));
            Assert.True(EngineLoop.RunUntil(() => Item(ui.uIYoutubeVideoContent, "100107") != null, 3));
            // The e-book tab lists my e-books' pages.
            Assert.True(UIDriver.Click(PathOf(ui.artTypeToggles[4].gameObject)));
            Assert.True(EngineLoop.RunUntil(() => Item(ui.eBookListContent, "page-1") != null, 3));
            Assert.Equal("page-1|page-2", Item(ui.eBookListContent, "page-1").fileData.url);
            // Opened again, it lists each page once.
            Assert.True(UIDriver.Click(PathOf(ui.artTypeToggles[0].gameObject)));
            Assert.True(UIDriver.Click(PathOf(ui.artTypeToggles[4].gameObject)));
            EngineLoop.RunSeconds(1);
            Assert.Single(ui.eBookListContent.GetComponentsInChildren<ArtItem>(), i => i.fileId == "page-1");
            Assert.True(UIDriver.Click(PathOf(ui.artTypeToggles[0].gameObject)));

            // Picking a picture gives it to the selected slot, which shows it; the wall's save holds it.
            ArtItem anchor = Item(ui.uIArtPictContent, "100108");
            anchor.name = "AnchorItem";
            Assert.True(UIDriver.Click(PathOf(anchor.btnArtItem.gameObject)));
            Assert.Equal("100108", slot.fileID);
            Assert.Equal(ArtType.Painting, slot.artType);
            Assert.True(EngineLoop.RunUntil(() => slot.targetObj != null && slot.targetObj.GetComponent<ObjectCtrl>().fileID == "100108", 5));
            ClickInWorld(player, wall);
            ClickApart(ui.objectInfo.save_duplicate.gameObject);
            Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.currTip == "Update GlobalObject Successfully !", 5));
            var saved = Newtonsoft.Json.Linq.JObject.Parse((string)BackendObject("300008", "-74.0461,40.7019,2")["json"]);
            Assert.Equal("100108", (string)saved["singleObjectsData"][0]["photoBoothObjsData"]["data"][0]["fileID"]);
        }

        /// <summary>The HTTP status the stand-in backend answers for an uploaded video of that uuid.</summary>
        static int VideoStatus(string uuid)
        {
            using var http = new System.Net.Http.HttpClient();
            return (int)http.GetAsync(World.BackendUrl + "/api/v1/game/abVideo/download?uuid=" + Uri.EscapeDataString(uuid)).Result.StatusCode;
        }

        [Fact]
        public void W11_EmbeddedVideoIsUploadedPlayedAndDeletedWithItsObject()
        {
            MirrorPlayer player = Boot();
            GameObject screen = World.WaitWorldObject("300011", 25);
            UnityEngine.Video.VideoPlayer video = screen.GetComponentInChildren<UnityEngine.Video.VideoPlayer>(true);
            // The clip built into the model is uploaded, then played from its address on the server.
            Assert.True(EngineLoop.RunUntil(() => video.url.Contains("abVideo/download?uuid="), 5));
            Assert.Equal(UnityEngine.Video.VideoSource.Url, video.source);
            Assert.Equal(200, VideoStatus("_harbor_loop"));

            EditMode();
            ObjectInfo info = SelectInWorld(player, screen);
            ClickApart(info.btnDelete_duplicate.gameObject);
            Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.currTip == "Delete GlobalObject Successfully !", 5));
            // Deleting the object deletes its uploaded video too.
            Assert.True(EngineLoop.RunUntil(() => VideoStatus("_harbor_loop") == 404, 3));
        }

        [Fact]
        public void W6_InsideASpaceAnNFTOpensItsLinkAndAnEBookItsReader()
        {
            MirrorPlayer player = Boot();
            SpaceTemplate space = World.WaitSpace("HBR001");
            Assert.True(EngineLoop.RunUntil(() => space.picturesRootObj.transform.Find("EBookPrefab") != null, 5));
            EnterOrLeave(space);
            Assert.True(EngineLoop.RunUntil(() => player.isEnterSpace, 3));

            GameObject nft = space.drawBoardsRootObj.GetComponentsInChildren<ObjectCtrl>().First(o => o.objectType == ObjectType.ArtNFTPict).gameObject;
            Application.OpenedUrls.Clear();
            // Several art pieces share the prefab's name; this one is told apart for the click.
            nft.name = "HarborToken";
            ClickInWorld(player, nft);
            Assert.Contains("https://opensea.io/assets/harbor-token", Application.OpenedUrls);

            GameObject book = space.picturesRootObj.transform.Find("EBookPrefab").gameObject;
            ClickInWorld(player, book);
            UIEBookControl reader = UIMgr.Ins.GetUI<UIEBookControl>();
            Assert.True(reader != null && reader.IsOpen);
            Assert.Equal("EB-0001", reader.fileID);
            Assert.Equal("1/2", reader.txtPageNum.text);
            Assert.False(reader.btnPreviousPage.interactable);
            Assert.True(UIDriver.Click(PathOf(reader.btnNextPage.gameObject)));
            Assert.Equal("2/2", reader.txtPageNum.text);
            Assert.Equal("EBook_1_page-2", reader.imgPage.texture.name);
            Assert.True(UIDriver.Click(PathOf(reader.btnClose.gameObject)));
            Assert.False(reader.IsOpen);
        }

        [Fact]
        public void W2_ObjectsTheSearchNoLongerReturnsAreUnloadedOnceFarAway()
        {
            MirrorPlayer player = Boot();
            GameObject statue = World.WaitWorldObject("300007");
            // The player flies 20 km east: the nearby search there finds nothing, and what was loaded here goes.
            player.transform.position += new Vector3(20000, 0, 0);
            Assert.True(EngineLoop.RunUntil(() => statue == null, 15));
            Assert.False(GameMgr.Ins.objsInWorldDict.ContainsKey("300007"));
            Assert.False(LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey("300007"));
        }

        [Fact]
        public void Rules_PanelsAndOverlaysShowTheirOwnTipsForWhatIsMissing()
        {
            MirrorPlayer player = Boot();
            SpaceTemplate space = World.WaitSpace("HBR001");
            // A space without an id can't be copied.
            space.spaceLikesAndViews.spaceId = "";
            Assert.True(UIDriver.Click(PathOf(space.spaceLikesAndViews.btnCopy.gameObject)));
            Assert.Equal("This space ID is empty or does not exist, unable to copy.", UIMgr.Ins.GetUI<UIAnimTip2D>().currTip);

            // A book with no pages gathered opens no reader.
            UIMgr.Ins.Open2DUI(UIType.UIEBookControl, "EB-9999");
            Assert.False(UIMgr.Ins.GetUI<UIEBookControl>().IsOpen);
            Assert.Equal("This e-book has no pages yet.", UIMgr.Ins.GetUI<UIAnimTip2D>().currTip);

            // An item's info without a link says so when the link is asked for.
            LocalData.currPictDescribeAndUrlData = new PictDescribeAndUrlData { describe = "A bench", url = "", productPrice = "" };
            var info = (UIShowPictDescribeAndUrl)UIMgr.Ins.Open2DUI(UIType.UIShowPictDescribeAndUrl, "");
            Assert.Equal("", info.txtPrice.text);
            Assert.True(UIDriver.Click(PathOf(info.btnOpenUrl.gameObject)));
            Assert.Equal("There is no link for this item.", UIMgr.Ins.GetUI<UIAnimTip2D>().currTip);
            UIMgr.Ins.Close(UIType.UIShowPictDescribeAndUrl);

            // The info of a picture placed in the world asks for the space it names ("0000"), which the server doesn't
            // know: no window opens.
            GameObject bench = World.WaitWorldObject("300004");
            ObjectCtrl painting = bench.transform.Find("ArtRoot/ArtPrefab").GetComponent<ObjectCtrl>();
            Face(player, bench);
            Assert.True(EngineLoop.RunUntil(() => painting.uIInfoObj != null && painting.uIInfoObj.activeInHierarchy, 8));
            painting.uIInfoObj.name = "BenchPaintingInfo";
            int from = Mark();
            ClickApart(painting.uIInfoObj.GetComponent<ObjUIInfo>().showInfoObj);
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "spaceId=0000"), 2));
            EngineLoop.RunSeconds(0.5f);
            Assert.False(info.IsOpen);
        }

        [Fact]
        public void Rules_EditingFollowsTheModeAndWhoOwnsWhat()
        {
            MirrorPlayer player = Boot();
            GameObject lamp = World.WaitWorldObject("300006", 25);
            GameObject statue = World.WaitWorldObject("300007");

            // In the running mode a click on one's own object opens nothing.
            ClickInWorld(player, lamp);
            Assert.Null(UIMgr.Ins.GetUI<UISetSpaceInfo>());

            EditMode();
            // Someone else's object, closed to uploads, opens no settings.
            ClickInWorld(player, statue);
            Assert.Null(UIMgr.Ins.GetUI<UISetSpaceInfo>());
            // Nor does the caption of someone else's photo wall.
            GameObject wall = World.WaitWorldObject("300002");
            ClickInWorld(player, wall.GetComponent<ObjectCtrl>().textCtrlsList[0].gameObject);
            Assert.Null(UIMgr.Ins.GetUI<UISetObjTextContent>());

            // One's own object does; its fields keep to their ranges.
            ObjectInfo info = SelectInWorld(player, lamp);
            Assert.True(UIDriver.Type(PathOf(info.inputFieldScale.gameObject), "25"));
            Assert.Equal(10f, lamp.transform.localScale.x, 3);
            Assert.True(UIDriver.Type(PathOf(info.inputFieldRotate.gameObject), "-400"));
            Assert.Equal(359.99f, lamp.transform.localEulerAngles.y, 1);
        }
    
        [Fact]
        public void W7_APhotoWallGrowsSlotsWithItsLengthAndSavesItAndItsUploadRight()
        {
            MirrorPlayer player = Boot();
            GameObject wall = World.WaitWorldObject("300008");
            EditMode();
            ObjectInfo info = SelectInWorld(player, wall);
            Assert.True(info.allowUploadMediaObj.activeSelf);

            // Six times as long: the wall adds the slots along its new length.
            Assert.True(UIDriver.Type(PathOf(info.inputFieldScaleX.gameObject), "6"));
            Assert.Equal(6f, wall.transform.GetChild(0).localScale.x, 3);
            SetObjLength length = wall.GetComponent<SetObjLength>();
            Assert.True(EngineLoop.RunUntil(() => length.createdArtCtrlsDict.Count == 16, 2));
            Assert.NotNull(length.createdArtCtrlsDict.Values.First().artRootObj);

            Assert.True(UIDriver.Click(PathOf(info.toggleAllowUploadMedia.gameObject)));
            Assert.True(wall.GetComponent<ObjectCtrl>().isAllowUploadMedia);
            ClickApart(info.save_duplicate.gameObject);
            Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.currTip == "Update GlobalObject Successfully !", 5));
            var saved = Newtonsoft.Json.Linq.JObject.Parse((string)BackendObject("300008", "-74.0461,40.7019,2")["json"])["singleObjectsData"][0];
            Assert.Equal(6f, (float)saved["wallScaleX"], 3);
            Assert.True((bool)saved["isAllowUploadMedia"]);
        }
    }
}
