/*
 * Drives the game's panels through the same entry points the game uses. Each test boots host mode
 * with Boot, then opens a panel either through UIMgr.Ins.Open2DUI via Open or by clicking a HUD
 * button. It types and clicks through UIDriver on paths under the Main2D root, running a frame
 * after each action so handlers take effect. Results are read back from panel fields, static
 * LocalData and NetData state, player components and the Debug log. Tipped scans only the log
 * lines written after a saved count, and backend answers are awaited with EngineLoop.RunUntil
 * under a bound.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Tests
{
    /// <summary>The panels of jobs W12-W19: opened as the code opens them (UIMain's buttons or UIMgr by UIType), driven by clicks.</summary>
    public class PanelTests
    {
        /// <summary>
        /// Every UIDriver path in this class is relative to this root, so "UIPlayMedia/btnClose"
        /// names a child of the Main2D layer of the UI canvas.
        /// </summary>
        const string Main2D = "UIMgr/Canvas/Main2D/";

        /// <summary>Boots host mode into the map with the main HUD and the local player.</summary>
        static MirrorPlayer Boot()
        {
            // Both the local player and the main HUD must exist before any test clicks HUD
            // buttons; if they do not appear within the bound, the assertion fails the test
            // instead of letting it hang.
            World.Start();
            Assert.True(EngineLoop.RunUntil(() => PlayerRolesMaster.Ins.localPlayer != null && UIMgr.Ins.GetUI<UIMain>() != null, 10));
            EngineLoop.RunFrames(2);
            return PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
        }

        /// <summary>
        /// Goes through the same UIMgr call the game uses and casts the returned UIBase to the
        /// panel class; a UIType that opens a different class makes the cast throw
        /// InvalidCastException.
        /// </summary>
        static T Open<T>(UIType type, params object[] args) where T : UIBase => (T)UIMgr.Ins.Open2DUI(type, args);

        /// <summary>
        /// The assertion message is the path, so a missing or unclickable object is named in the
        /// failure; the frame afterwards lets the click's handler run before the next check.
        /// </summary>
        static void Click(string path) { Assert.True(UIDriver.Click(Main2D + path), path); EngineLoop.Frame(); }

        /// <summary>
        /// As the search tests show, typing alone can trigger a panel's submit handling, so the
        /// frame after it matters as much as after a click.
        /// </summary>
        static void Type(string path, string text) { Assert.True(UIDriver.Type(Main2D + path, text), path); EngineLoop.Frame(); }

        static bool Tipped(string tip, int fromLine) => Debug.Lines.Skip(fromLine).Any(l => l.Contains("Tip: " + tip));

        [Fact]
        public void W12_FullScreenPaintingAndChatPicture()
        {
            Boot();
            // A painting, as a click on its media object opens it.
            var painting = new Texture2D(200, 100);
            // The panel is expected to show the texture of this selected material, so the material
            // is set in LocalData before opening; its texture is the same painting passed as the
            // first argument.
            LocalData.currSelectedVideoMat = new Material(Shader.Find("UI/Default")) { mainTexture = painting };
            // The argument order mirrors the media object's click: the texture, null, the kind
            // name and an empty string.
            var media = Open<UIPlayMedia>(UIType.UIPlayMedia, painting, null, "Painting", "");
            Assert.Same(painting, media.rawImgVideo.material.mainTexture);
            // A 200 by 100 painting is expected at 1660 by 830, which keeps its 2:1 ratio.
            Assert.Equal(new Vector2(1660, 830), media.rawImgVideo.rectTransform.sizeDelta);
            // Opening the media view takes control from the player, and the close click must hand
            // it back.
            Assert.False(LocalData.isCanCtrlUser);
            Click("UIPlayMedia/btnClose");
            Assert.True(LocalData.isCanCtrlUser);

            // A chat picture: the message's play button opens the chat media view on its picture.
            var message = Object.Instantiate(Resources.Load<GameObject>("MediaMessage"), UIMgr.Ins.GetLayerRoot(UILayer.Main2D), false);
            // Renamed so the UIDriver path "MediaMessage/..." resolves, because Instantiate names
            // the copy "MediaMessage(Clone)"; it is parented straight under the Main2D root for
            // the same reason.
            message.name = "MediaMessage";
            var photo = new Texture2D(64, 48);
            // With FileType.Picture the play button must open the chat view on this very texture,
            // which the last assertion checks by reference.
            message.GetComponent<MediaMessage>().SetMediaMessageInfo(FileType.Picture, "chat/photo.png", photo);
            Click("MediaMessage/btnPlayMediaMessage");
            var chat = UIMgr.Ins.GetUI<UIPlayChatMediaMessage>();
            Assert.True(chat.IsOpen);
            Assert.Same(photo, chat.rawImgVideoPlayer.texture);
        }

        [Fact]
        public void W12_ChatVideoPlaysLoopingFromItsPath()
        {
            Boot();
            // Opened directly with a video kind, a file URL and a 320 by 180 texture.
            var chat = Open<UIPlayChatMediaMessage>(UIType.UIPlayChatMediaMessage, FileType.Video, "file:///chat/clip.mp4", new Texture2D(320, 180));
            VideoPlayer player = chat.rawImgVideoPlayer.GetComponent<VideoPlayer>();
            Assert.Equal("file:///chat/clip.mp4", player.url);
            // The view must feed the URL into its VideoPlayer and set it to loop.
            Assert.True(player.isLooping);
            // The player renders into a target texture that is the same object the raw image
            // shows, and its width of 320 matches the texture given at open.
            Assert.Same(player.targetTexture, chat.rawImgVideoPlayer.texture);
            Assert.Equal(320, player.targetTexture.width);
        }

        [Fact]
        public void W13_SearchSpaceByIdTeleportsThere()
        {
            MirrorPlayer player = Boot();
            // The HUD button is the entry point here rather than Open, so the button's own wiring
            // is covered too.
            Click("UIMain/btnSearchSpace");
            Type("UISearchSpace/inputSpaceId", "FAR003");
            // The log mark is taken after typing, so the check below covers only the button click.
            int lines = Debug.Lines.Count;
            // Enter has started the search; the button stays off until the answer comes.
            Click("UISearchSpace/btnSearch");
            // No "GetSpaceData:" line may follow the click, which shows the button does not send a
            // second request while the first is pending.
            Assert.DoesNotContain(Debug.Lines.Skip(lines), l => l.Contains("GetSpaceData:"));
            var panel = UIMgr.Ins.GetUI<UISearchSpace>();
            Assert.True(EngineLoop.RunUntil(() => panel.txtResult.text == "Search success!", 5));
            // After the pause the camera is over the space in Paris and the player is dropped below it.
            var anchor = Camera.main.GetComponent<CesiumForUnity.CesiumGlobeAnchor>();
            // x is longitude and y latitude on the Cesium globe anchor, so x above 2 with y from
            // 48.85 to 48.87 is the expected spot; waiting for both the close and the move keeps
            // the check from reading the anchor before the flight.
            Assert.True(EngineLoop.RunUntil(() => !panel.IsOpen && anchor.longitudeLatitudeHeight.x > 2, 5));
            Assert.InRange(anchor.longitudeLatitudeHeight.y, 48.85, 48.87);
            // The player counts as dropped below the camera once it is within 10 units of it.
            Assert.True(EngineLoop.RunUntil(() => Vector3.Distance(player.transform.position, Camera.main.transform.position) < 10, 5));
        }

        [Fact]
        public void W13_SearchRefusesAnEmptyIdAndReportsUndeployedAndUnknownOnes()
        {
            Boot();
            var panel = Open<UISearchSpace>(UIType.UISearchSpace);
            int lines = Debug.Lines.Count;
            // With the field empty the click must answer at once: the message is read with no
            // wait, and no backend request may be logged.
            Click("UISearchSpace/btnSearch");
            Assert.Equal("Space ID is empty, please try again.", panel.txtResult.text);
            Assert.DoesNotContain(Debug.Lines.Skip(lines), l => l.Contains("GetSpaceData:"));

            // Enter in the field searches too. A space that is not placed on the globe has no status.
            Type("UISearchSpace/inputSpaceId", "DRF004");
            Assert.True(EngineLoop.RunUntil(() => panel.txtResult.text == "This Space is not deployed on Earth, please try again", 5));
            // The search button is enabled again after the answer, so a failed search does not
            // lock the panel.
            Assert.True(panel.btnSearch.enabled);

            // The backend answers an unknown id with an error status: the panel says so and allows a new search.
            Type("UISearchSpace/inputSpaceId", "NOSUCH");
            // NOSUCH is searched from the same open panel right after the DRF004 answer, with no
            // reopening.
            Assert.True(EngineLoop.RunUntil(() => panel.txtResult.text == "Space ID is incorrect or not exist. Please re-enter it.", 5));
            Assert.True(panel.btnSearch.enabled);
            // A failure keeps the panel open, while the success path closes it.
            Assert.True(panel.IsOpen);
        }

        /// <summary>
        /// Reads a space's stored data through the same ToolMgr request the game uses; the callback
        /// sets found, so the wait ends on the first non-null answer, and a null answer fails the
        /// test just like no answer.
        /// </summary>
        static NewSpaceData FetchSpace(string spaceId)
        {
            NewSpaceData found = null;
            ToolMgr.Ins.GetSpaceData(spaceId, data => found = data);
            Assert.True(EngineLoop.RunUntil(() => found != null, 5));
            return found;
        }

        [Fact]
        public void W14_SaveCustomImagesOfTheCurrentSpaceOnlyInsideIt()
        {
            MirrorPlayer player = Boot();
            var panel = Open<UISaveCustomImg>(UIType.UISaveCustomImg);
            int lines = Debug.Lines.Count;
            // Outside any space the confirm click must neither close the panel nor send an
            // "updatedetail" request.
            Click("UISaveCustomImg/btnConform");
            Assert.True(panel.IsOpen);
            Assert.DoesNotContain(Debug.Lines.Skip(lines), l => l.Contains("updatedetail"));
            // Cancel closes the panel before the real run, which reopens it from the HUD.
            Click("UISaveCustomImg/btnCancel");

            // The owner enters the sample space; its custom image, moved up a metre, is saved where it is now, and a second save keeps one entry.
            SpaceTemplate space = World.WaitSpace("HBR001");
            WorldTests.EnterOrLeave(space);
            // The HUD's save button is only checked once the player is inside the space, so the
            // player's state and the button are awaited together before the button is clicked.
            Assert.True(EngineLoop.RunUntil(() => player.isEnterSpace && UIMgr.Ins.GetUI<UIMain>().btnSaveCustomImg.gameObject.activeSelf, 5));
            // The custom image is loaded into the space over several frames, so its ObjectCtrl is
            // awaited before it is moved.
            Assert.True(EngineLoop.RunUntil(() => space.customImgRootObj.GetComponentInChildren<ObjectCtrl>() != null, 5));
            // Raising the image by one unit makes the expected posY of 2.5 its position after this
            // move, so the final check shows the current position was written.
            space.customImgRootObj.GetComponentInChildren<ObjectCtrl>().transform.localPosition += Vector3.up;
            // Saving twice checks that a repeated save leaves one entry for the image instead of
            // adding a second one.
            for (int i = 0; i < 2; i++)
            {
                // A fresh log mark for each round keeps the second round from passing on the first
                // round's tip.
                lines = Debug.Lines.Count;
                Click("UIMain/btnSaveCustomImg");
                Click("UISaveCustomImg/btnConform");
                Assert.True(EngineLoop.RunUntil(() => Tipped("Successfully saved the images!", lines), 5));
                Assert.False(panel.IsOpen);
            }
            // Assert.Single fails on zero entries as well as on two or more.
            CustomImgData saved = Assert.Single(FetchSpace("HBR001").detail.customImg);
            Assert.Equal("100101", saved.customImgID);
            Assert.Equal(2.5f, saved.posData.posY);
        }

        [Fact]
        public void W15_AddYoutubeVideoToTheLibrary()
        {
            Boot();
            Open<UISearchYoutubeVideoByUrl>(UIType.UISearchYoutubeVideoByUrl);
            const string url = "https://www.youtube.com/watch?v=abcdefghijk";
            int lines = Debug.Lines.Count;
            Type("UISearchYoutubeVideoByUrl/inputYoutubeUrl", url);
            Click("UISearchYoutubeVideoByUrl/btnSearch");
            // The search answer comes back asynchronously, so its tip is awaited before saving.
            Assert.True(EngineLoop.RunUntil(() => Tipped("Successfully searched for YouTube video!", lines), 5));
            EngineLoop.RunSeconds(1.2f);
            Click("UISearchYoutubeVideoByUrl/btnSave");
            Assert.True(EngineLoop.RunUntil(() => Tipped("Upload youtube video completed!", lines), 5));
            // A completed upload closes the panel.
            Assert.False(UIMgr.Ins.GetUI<UISearchYoutubeVideoByUrl>().IsOpen);

            SpaceFiles files = null;
            // The library is read back through ToolMgr, so the check covers what the backend
            // stored for YouTube files, not just the panel's state.
            ToolMgr.Ins.GetSpaceFilesData(FileType.YoutubeVideo, f => files = f);
            Assert.True(EngineLoop.RunUntil(() => files != null, 5));
            Assert.Contains(files.data, f => f.url == url);
        }

        [Fact]
        public void W15_SearchNeedsALinkAndSaveNeedsAFoundVideo()
        {
            Boot();
            var panel = Open<UISearchYoutubeVideoByUrl>(UIType.UISearchYoutubeVideoByUrl);
            int lines = Debug.Lines.Count;
            // Both refusals on a fresh panel are logged at once, so Tipped is called without a
            // wait.
            Click("UISearchYoutubeVideoByUrl/btnSearch");
            Assert.True(Tipped("The YouTube URL is empty. Please enter it and try again.", lines));
            Click("UISearchYoutubeVideoByUrl/btnSave");
            Assert.True(Tipped("You haven't found the YouTube video yet, so you can't upload it.", lines));
            // Neither refusal closes the panel.
            Assert.True(panel.IsOpen);
        }

        [Fact]
        public void W16_EditTextAndPhotoCaption()
        {
            Boot();
            // The caption slot of one's own photo wall, as the click selection hands it over: confirming puts a new text in it.
            TextCtrl slot = CaptionSlot();
            // The open arguments mirror the click selection: a title, an empty current text and
            // the slot's GameObject, which receives the text.
            Open<UISetObjTextContent>(UIType.UISetObjTextContent, "Brand Name", "", slot.gameObject);
            Type("UISetObjTextContent/inputTextContent", "Welcome aboard");
            Click("UISetObjTextContent/btnConfirm");
            // The slot's text object appears some frames after confirm, so it is awaited before
            // its parent, text, owner and the hidden placeholder art are checked.
            Assert.True(EngineLoop.RunUntil(() => slot.targetObj != null, 2));
            Assert.Same(slot.artRootObj.transform, slot.targetObj.transform.parent);
            Assert.Equal("Welcome aboard", slot.targetObj.GetComponentInChildren<MText.Modular3DText>().Text);
            Assert.Equal(GameStart.CurrentUserId, slot.targetObj.GetComponent<ObjectCtrl>().userID);
            Assert.Equal("Welcome aboard", slot.describe);
            Assert.False(slot.artObj.activeSelf);

            // A photo-booth caption: the first photo of the sample photo wall, as its floating panel hands it over.
            var booth = World.WaitWorldObject("300002").GetComponent<ObjectCtrl>().artCtrlsList[0].targetObj.GetComponent<ObjectCtrl>();
            // PlayMapsMode.Look is the mode the floating panel passes; the panel must fill its
            // field from the booth's stored caption, here "Dawn".
            var caption = Open<UIPhotoBoothDescribe>(UIType.UIPhotoBoothDescribe, booth, PlayMapsMode.Look);
            Assert.Equal("Dawn", caption.inputDescribe.text);
            Type("UIPhotoBoothDescribe/inputDescribe", "Daybreak");
            Type("UIPhotoBoothDescribe/inputIntroduct", "First light");
            // Confirm writes both typed fields back onto the booth and closes the panel.
            Click("UIPhotoBoothDescribe/btnConform");
            Assert.Equal("Daybreak", booth.photoBoothDescribe);
            Assert.Equal("First light", booth.photoBoothIntroduct);
            Assert.False(caption.IsOpen);
        }

        /// <summary>The empty caption slot of the sample photo wall of one's own.</summary>
        static TextCtrl CaptionSlot() => World.WaitWorldObject("300008").GetComponent<ObjectCtrl>().textCtrlsList[0];

        [Fact]
        public void W16_EmptyTextEmptiesTheSlotAndRefreshRestoresTheText()
        {
            Boot();
            TextCtrl slot = CaptionSlot();
            var panel = Open<UISetObjTextContent>(UIType.UISetObjTextContent, "Brand Name", "", slot.gameObject);
            Type("UISetObjTextContent/inputTextContent", "Old");
            Click("UISetObjTextContent/btnConfirm");
            Assert.True(EngineLoop.RunUntil(() => slot.targetObj != null, 2));
            // Kept so its state can be checked after the slot lets go of it.
            GameObject text = slot.targetObj;

            Type("UISetObjTextContent/inputTextContent", "Draft");
            // Refresh drops the unsaved "Draft" and reloads the last confirmed text, "Old".
            Click("UISetObjTextContent/btnRefresh");
            Assert.Equal("Old", panel.inputTextContent.text);

            // An empty confirm clears the slot: the reference is released, the old text object is
            // hidden, the placeholder art returns and describe becomes empty.
            Type("UISetObjTextContent/inputTextContent", "");
            Click("UISetObjTextContent/btnConfirm");
            Assert.Null(slot.targetObj);
            Assert.False(text.activeSelf);
            Assert.True(slot.artObj.activeSelf);
            Assert.Equal("", slot.describe);
        }

        [Fact]
        public void W16_NameTagCapsTheSize()
        {
            Boot();
            Click("UIMain/btnSetBrandName");
            var panel = UIMgr.Ins.GetUI<UISetBrandName>();
            // The size field clamps its input: -250 becomes 100, and the field is rewritten to
            // show the clamped value.
            Type("UISetBrandName/inputSetSize", "-250");
            Assert.Equal(100, panel.currSize);
            Assert.Equal("100", panel.inputSetSize.text);
            // 2.5 is stored as 2, so the size is kept as a whole number.
            Type("UISetBrandName/inputSetSize", "2.5");
            Assert.Equal(2, panel.currSize);
            // Opened again before any hue is picked, the hue stays the one the square was built from.
            Click("UISetBrandName/btnCancel");
            Click("UIMain/btnSetBrandName");
            Assert.Equal(Color.red, (Color)panel.currentHue);
        }

        [Fact]
        public void W17_EditorToolbarCatalogPictureTypeTabsSpacesAndDance()
        {
            MirrorPlayer player = Boot();
            // Toolbar: add object opens the catalog and closes it again; the screen button switches to a 960x540
            // window and back to full screen.
            var toolbar = Open<UIEditorSpace>(UIType.UIEditorSpace);
            // The same toolbar button toggles the catalog: this click opens it and the later one
            // closes it.
            Click("UIEditorSpace/btnAddObject");
            var catalog = UIMgr.Ins.GetUI<UIObjectModule>();
            Assert.True(catalog.IsOpen);
            // The third type tab is not clickable.
            Assert.False(catalog.objectTypeToggles[2].interactable);
            Click("UIObjectModule/TabGroup/Toggle_ThreeDLibrary");
            // Choosing the 3D library tab makes its page, the fourth content object, the scroll
            // view's content.
            Assert.Same(catalog.objectContentObjs[3].transform, catalog.scrollRect.content);
            // Paging works on one of the 3D library's pages.
            Assert.Contains(catalog.currThreeDLibraryContent.gameObject, catalog.threeDLibraryContentObjs);
            Click("UIEditorSpace/btnAddObject");
            Assert.False(catalog.IsOpen);
            // The flag starts false; the first screen click sets it while the width drops to 960,
            // and the second brings back 1920 and Unity's full-screen mode.
            Assert.False(LocalData.isFullScreen);
            Click("UIEditorSpace/btnSetScreen");
            Assert.Equal(960, Screen.width);
            Assert.True(LocalData.isFullScreen);
            Click("UIEditorSpace/btnSetScreen");
            Assert.Equal(1920, Screen.width);
            Assert.True(Screen.fullScreen);

            // Picture type.
            Open<UIPictureType>(UIType.UIPictureType);
            Click("UIPictureType/TabGroup/Toggle_NFTPicture");
            Click("UIPictureType/btnConfirm");
            // The tab Toggle_NFTPicture yields the type "NFTPicture".
            Assert.Equal("NFTPicture", LocalData.currSelectedArtPictType);

            // Custom-image tabs: the title follows the tab; inside a space the AI tab lists the space's files.
            LocalData.currSpaceId = "HBR001";
            var images = Open<UIAddCustomImg>(UIType.UIAddCustomImg);
            Click("UIAddCustomImg/TabGroup/Toggle_AITraingFiles");
            Assert.Equal("AI training files", images.txtTitle.text);
            Assert.Same(images.objectContentObjs[1].transform, images.scrollRect.content);
            // The listing arrives asynchronously; the null-conditional keeps the poll false until
            // an item exists.
            Assert.True(EngineLoop.RunUntil(() => images.objectContentObjs[1].GetComponentInChildren<ObjectItem>()?.txtObjectName.text == "harbor-guide.txt", 3));

            // My spaces, from the main HUD: the nearby-objects tab.
            Click("UIMain/btnSpaces");
            var spaces = UIMgr.Ins.GetUI<UIMySpaces>();
            Click("UIMySpaces/TabGroup/Toggle_NearbyObjects");
            // The nearby-objects tab shows the sixth content transform.
            Assert.Same(spaces.contentRectTfs[5], spaces.scrollRect.content);

            // Dance: closing the panel ends the dance.
            var dance = Open<UIPlayDanceAnim>(UIType.UIPlayDanceAnim);
            // The dance state is set by hand, so the close click has a running dance to end.
            dance.lastDanceAnimName = "Dance01";
            LocalData.isPlayDanceAnim = true;
            Click("UIPlayDanceAnim/btnClose");
            Assert.False(LocalData.isPlayDanceAnim);
            Assert.Equal("", dance.lastDanceAnimName);
            // Closing the dance panel also leaves the HUD's isOpenPlayDanceAnimWin flag true.
            Assert.True(UIMgr.Ins.GetUI<UIMain>().isOpenPlayDanceAnimWin);
        }

        [Fact]
        public void W17_MySpacesListsTheUsersSpacesByDeployment()
        {
            Boot();
            // Switching to user "2" after boot makes the panel list that user's spaces when it
            // opens.
            GameStart.CurrentUserId = "2";
            Click("UIMain/btnSpaces");
            var spaces = UIMgr.Ins.GetUI<UIMySpaces>();
            // The deployed and undeployed lists fill separately, so each is awaited; the deployed
            // names are sorted because the test does not fix their order.
            Assert.True(EngineLoop.RunUntil(() => spaces.myDeployedContent.GetComponentsInChildren<ObjectItem>().Length == 2, 5));
            Assert.Equal(new[] { "Park Pavilion", "River Studio" },
                spaces.myDeployedContent.GetComponentsInChildren<ObjectItem>().Select(i => i.txtObjectName.text).OrderBy(n => n).ToArray());
            Assert.True(EngineLoop.RunUntil(() => spaces.myUndeployedContent.GetComponentsInChildren<ObjectItem>().Length > 0, 5));
            // Assert.Single also fails if the undeployed list has more than the one draft.
            Assert.Equal("Draft Loft", Assert.Single(spaces.myUndeployedContent.GetComponentsInChildren<ObjectItem>()).txtObjectName.text);
        }

        [Fact]
        public void W18_TreasureHuntHardModeChestsAndAKey()
        {
            MirrorPlayer player = Boot();
            // Two empty treasures in the static tip data are expected to yield two chests.
            NetData.tipTreasureBoxData.data = new List<Treasure> { new Treasure(), new Treasure() };
            Open<UISelectDifficulty>(UIType.UISelectDifficulty);
            // The player starts in fly mode, so hard mode has flying to take away.
            Assert.Equal("Fly", player.currPlayerState);
            Click("UISelectDifficulty/btnHard");
            // Hard sets difficulty value 2; the end of the test sets it back to 1.
            Assert.Equal(2, NetData.gameDifficValue);
            Assert.False(LocalData.isAllowUseFlyMode);
            // Hard mode allows no flying: the flying player is put on foot.
            Assert.False(MathCalc.IsFlyMode);
            // The state change lands within the next frames, so it is awaited rather than read at
            // once.
            Assert.True(EngineLoop.RunUntil(() => player.currPlayerState != "Fly", 2));
            // The chests appear over several frames; two boxes match the two treasures set above.
            Assert.True(EngineLoop.RunUntil(() => TreasureMgr.Ins.treasureBoxesList.Count == 2, 8));

            // One key opens the nearest chest; it is gone after the opening.
            UIMgr.Ins.GetUI<UIMain>().txtKeysNum.text = "1";
            Open<UISelectTool>(UIType.UISelectTool);
            Click("UISelectTool/btnKey");
            Assert.Equal("0", UIMgr.Ins.GetUI<UIMain>().txtKeysNum.text);
            // Control stays with the game while the chest opens, and comes back together with the
            // list shrinking to one.
            Assert.False(LocalData.isCanCtrlUser);
            Assert.True(EngineLoop.RunUntil(() => TreasureMgr.Ins.treasureBoxesList.Count == 1 && LocalData.isCanCtrlUser, 5));

            // The hunt's state is static: later tests start without it.
            LocalData.isStartGroundTreasHunt = false;
            NetData.gameDifficValue = 1;
            NetData.tipTreasureBoxData.data = new List<Treasure>();
        }

        [Fact]
        public void W18_NoChestsAndNoKeyAreTold()
        {
            Boot();
            // An empty treasure list must lead to the no-chest tip once Normal is chosen.
            NetData.tipTreasureBoxData.data = new List<Treasure>();
            int lines = Debug.Lines.Count;
            Open<UISelectDifficulty>(UIType.UISelectDifficulty);
            Click("UISelectDifficulty/btnNormal");
            // Normal mode allows flying again.
            Assert.True(LocalData.isAllowUseFlyMode);
            Assert.True(EngineLoop.RunUntil(() => Tipped("There is no treasure chest nearby.", lines), 8));

            UIMgr.Ins.GetUI<UIMain>().txtKeysNum.text = "0";
            var tool = Open<UISelectTool>(UIType.UISelectTool);
            // With "0" keys the key click is refused with a tip, closes the tool panel and leaves
            // control with the player.
            Click("UISelectTool/btnKey");
            Assert.True(Tipped("You currently do not have a key. Please obtain the key before opening it.", lines));
            Assert.False(tool.IsOpen);
            Assert.True(LocalData.isCanCtrlUser);
        }

        [Fact]
        public void W19_JoinATeamThenQuitTheBattle()
        {
            MirrorPlayer player = Boot();
            var controller = player.GetComponent<PlayerGameController>();
            Open<UISelectCamp>(UIType.UISelectCamp);
            Click("UISelectCamp/TabGroup/Toggle_Camp2");
            // The Camp2 tab is chosen first; confirm reads the selected tab.
            Click("UISelectCamp/btnConfirm");
            Assert.Equal("Camp2", controller.campName);
            // Joining counts the local player once both in the camp-two tally and in the synced
            // battle count, and swaps the HUD for the game panel.
            Assert.Equal(1, BattleMgr.Ins.campTwoPlayersCount);
            Assert.Equal(1, BattleMgr.Ins.syncBattlePlayersCount);
            Assert.True(UIMgr.Ins.GetUI<UIPlayGame>().IsOpen);
            Assert.False(UIMgr.Ins.GetUI<UIMain>().IsOpen);
            // The own-side roster is captured now so its icon list can be checked again after
            // quitting.
            var ourSide = UIMgr.Ins.GetUI<UIPlayGame>().GetComponentInChildren<OurSidePlayers>();
            Assert.Equal(1, ourSide.iconsContentTf.childCount);
            EngineLoop.Frame();
            Assert.Equal(GameBattleType.Online, BattleMgr.Ins.gameBattleType);

            var quit = Open<UIQuitGame>(UIType.UIQuitGame, "Warjet battle");
            // The game name given at open appears in cyan rich text inside the confirmation.
            Assert.Equal("Are you sure you want to stop <color=cyan>Warjet battle</color> game?", quit.txtContent.text);
            Click("UIQuitGame/btnQuitGame");
            // Quitting clears the camp name, drops both counts back to 0, restores the HUD and the
            // follow camera.
            Assert.Equal("", controller.campName);
            Assert.Equal(0, BattleMgr.Ins.campTwoPlayersCount);
            Assert.Equal(0, BattleMgr.Ins.syncBattlePlayersCount);
            Assert.True(UIMgr.Ins.GetUI<UIMain>().IsOpen);
            Assert.False(UIMgr.Ins.GetUI<UIPlayGame>().IsOpen);
            Assert.True(Camera.main.GetComponent<CamFollowPlayer>().enabled);
            EngineLoop.Frame();
            // The roster's icons are checked only after one more frame.
            Assert.Equal(0, ourSide.iconsContentTf.childCount);
        }
    }
}
