/*
 * Exercises a set of small gameplay and UI scripts by booting the game world and stepping a
 * simulated engine loop, then asserting on transforms, UI text, colours and shared flags. Most
 * tests call World.Start, or a helper that also waits for the local player, before they build or
 * find objects, so that scenes and managers such as UIMgr and AssetMgr already exist. Time
 * advances only through EngineLoop, and its default frame of 0.02 s (50 frames a second) is the
 * basis of the expected numbers. The one test that changes that pacing restores it in a finally
 * block. Input comes from UIDriver clicks, fake Input axes and buttons, SendMessage and
 * ExecuteEvents rather than from real devices.
 */
using System.Linq;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using Xunit;

namespace Tests
{
    /// <summary>S1: the small scripts, each where the code (or the start's scene) places it.</summary>
    public class SmallScriptTests
    {
        /// <summary>Boots host mode and waits for the local player.</summary>
        static MirrorPlayer StartWithPlayer()
        {
            World.Start();
            // RunUntil reports a timeout as false, so the test fails here with a clear assertion
            // instead of throwing a NullReferenceException on the next line.
            Assert.True(EngineLoop.RunUntil(() => PlayerRolesMaster.Ins.localPlayer != null, 10));
            return PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
        }

        [Fact]
        public void RotateSelfTurnsAboutZBySpeedTimesDeltaTime()
        {
            World.Start();
            var spinner = new GameObject("Spinner", typeof(RotateSelf));
            // One frame runs before the baseline is taken, so the measured turn covers exactly the
            // ten frames that follow.
            EngineLoop.Frame();
            Quaternion before = spinner.transform.rotation;
            EngineLoop.RunFrames(10);

            // 50 degrees a second for 10 frames of 0.02 s, clockwise about Z.
            Quaternion expected = before * Quaternion.Euler(0, 0, -10f);
            // The product is 10 degrees, negative for clockwise. Quaternion.Angle with a 0.01°
            // tolerance absorbs float drift and avoids comparing Euler angles, which can wrap.
            Assert.True(Quaternion.Angle(expected, spinner.transform.rotation) < 0.01f);
        }

        [Fact]
        public void FpsLabelAndCounterMeasureTheFrameRate()
        {
            MirrorPlayer player = StartWithPlayer();
            // Loading must be over first, because the label skips frames while the player is
            // loading.
            Assert.True(EngineLoop.RunUntil(() => !player.isLoading, 10));

            // The map scene's label binds the local player, then averages frames over 0.2 s windows.
            SceneStats stats = GameObject.Find("SceneStats").GetComponent<SceneStats>();
            // Half a second is 25 frames, enough for two full 0.2 s windows of 10 frames, so the
            // label has been written at least once.
            EngineLoop.RunSeconds(0.5f);
            Assert.StartsWith("FPS:", stats.txtFPS.text);
            // Substring(4) strips "FPS:", and the invariant culture keeps the parse from depending
            // on a comma-decimal locale. At 0.02 s a frame the average is 50, checked to two
            // decimal places.
            Assert.Equal(50f, float.Parse(stats.txtFPS.text.Substring(4), System.Globalization.CultureInfo.InvariantCulture), 2);

            // Frames are not counted while the player is loading.
            player.isLoading = true;
            // The text is blanked so that any write during the next half second would show up.
            stats.txtFPS.text = "";
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal("", stats.txtFPS.text);
            player.isLoading = false;

            // FPSCom: frames over real time (here paced to 10 a second, which is red).
            Application.targetFrameRate = -1;
            FPSCom counter = new GameObject("FPSCom").AddComponent<FPSCom>();
            counter.updateInterval = 0.1f;
            // Real-time pacing with 0.1 s frames gives 10 real frames a second, which is what
            // FPSCom measures.
            EngineLoop.Realtime = true;
            EngineLoop.FrameTime = 0.1f;
            try
            {
                // The test polls until the counter publishes something other than its initial 0.0
                // reading, within the bound given as the second argument.
                Assert.True(EngineLoop.RunUntil(() => !counter.FPSString.StartsWith("FPS=0.0 "), 5));
            }
            finally
            {
                // Restoring the pacing in finally keeps a failure here from leaving later tests
                // running in real time.
                EngineLoop.Realtime = false;
                EngineLoop.FrameTime = 0.02f;
            }
            Assert.Equal(60, Application.targetFrameRate);
            // The expected format is the measured rate with one decimal, then a slash and the
            // target rate.
            Assert.Matches(@"^FPS=\d+\.\d / 60$", counter.FPSString);
            Assert.Equal(Color.red, counter.FPSColor);

            // A closed counter still applies its frame rate, then removes itself.
            Application.targetFrameRate = -1;
            var closedObj = new GameObject("ClosedFPS");
            // The component is added while the object is inactive, so isOpen is already false when
            // Unity first enables it at activation.
            closedObj.SetActive(false);
            closedObj.AddComponent<FPSCom>().isOpen = false;
            closedObj.SetActive(true);
            EngineLoop.Frame();
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Null(closedObj.GetComponent<FPSCom>());
        }

        [Fact]
        public void HelpPanelTogglesAndLoadingHelpLeavesOnceTheMapIsInitialised()
        {
            // The static flag is reset so an initialised state left by an earlier test cannot make
            // the help overlay leave at once.
            MathCalc.IsGameInitilized = false;
            World.Start();
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "PlayerMaps", 5));
            // The overlay's help panel closes by one image and opens by the other while the map loads.
            DoHelp help = GameObject.Find("HelpUI").GetComponent<DoHelp>();
            // Clicking disImage hides the panel and shows showImage as the way to reopen it; the
            // next click reverses both.
            Assert.True(UIDriver.Click("HelpUI/disImage"));
            Assert.False(help.helpInfo.activeSelf);
            Assert.True(help.showImage.enabled);
            Assert.True(UIDriver.Click("HelpUI/showImage"));
            Assert.True(help.helpInfo.activeSelf);
            Assert.False(help.showImage.enabled);

            Assert.True(EngineLoop.RunUntil(() => MathCalc.IsGameInitilized, 10));
            // One more frame passes after the flag flips, so the overlay's removal has taken
            // effect.
            EngineLoop.Frame();
            // GameObject.Find returns only active objects, so null means the overlay is gone or
            // inactive.
            Assert.Null(GameObject.Find("HelpUI"));
        }

        [Fact]
        public void ModeContentShowsOnlyTheChildNamedAfterTheScene()
        {
            World.Start();
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "PlayerMaps", 5));
            var root = new GameObject("ModeContent");
            // The root stays inactive while children and contents are assigned, so ModeContent's
            // check runs only when the root is activated with contents set.
            root.SetActive(false);
            // "PLAYERMAPS" matches the active scene "PlayerMaps" only when case is ignored, so the
            // test also pins a case-insensitive comparison.
            var map = new GameObject("PLAYERMAPS");
            var water = new GameObject("WATER");
            map.transform.SetParent(root.transform, false);
            water.transform.SetParent(root.transform, false);
            // The matching child starts hidden, so its becoming visible proves ModeContent turned
            // it on.
            map.SetActive(false);
            root.AddComponent<ModeContent>().contents = new[] { map, water };

            root.SetActive(true);
            Assert.True(map.activeSelf);
            Assert.False(water.activeSelf);

            // No match: all hidden.
            root.SetActive(false);
            // Toggling the root off and on reruns the check, and "GROUND" matches nothing.
            map.name = "GROUND";
            root.SetActive(true);
            Assert.False(map.activeSelf);
            Assert.False(water.activeSelf);
        }

        [Fact]
        public void WaterMeshLoadsItsMaterialAndAddsASecondSurface()
        {
            World.Start();
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "PlayerMaps", 5));
            GameObject water = GameObject.Find("Water/WaterSurface");
            EngineLoop.Frame();
            Assert.Equal(0, water.transform.childCount);
            Assert.Equal("Water", water.tag);
            // Unity's built-in layer 4 is Water.
            Assert.Equal(4, water.layer);

            // The copy appears only after some frames, so the test polls for it instead of
            // checking right away.
            Assert.True(EngineLoop.RunUntil(() => water.transform.childCount == 1, 2));
            EngineLoop.Frame();
            var material = AssetMgr.Ins.assetObjsDict["Water4Advanced"] as Material;
            Assert.NotNull(material);
            Assert.All(water.GetComponent<MeshRenderer>().materials, m => Assert.Same(material, m));
            // The renderer ends with two material slots, and both hold the very instance stored
            // under Water4Advanced in AssetMgr.
            Assert.Equal(2, water.GetComponent<MeshRenderer>().materials.Length);
            Assert.Equal(0.08f, water.transform.localPosition.y, 4);
            Assert.False(water.GetComponent<GerstnerDisplace>().enabled);

            GameObject layer = water.transform.GetChild(0).gameObject;
            Assert.Equal("Untagged", layer.tag);
            // The copy carries no WaterMesh and no MeshCollider and is untagged, so only the
            // parent is tagged Water.
            Assert.Null(layer.GetComponent<WaterMesh>());
            Assert.Null(layer.GetComponent<MeshCollider>());
            // This offset is relative to the parent surface, which itself sits at 0.08.
            Assert.Equal(0.03f, layer.transform.localPosition.y, 4);

            // Disabling removes the copy; enabling builds a fresh one.
            water.SetActive(false);
            EngineLoop.Frame();
            // Disabling the surface removes its copy within a frame.
            Assert.Equal(0, water.transform.childCount);
        }

        [Fact]
        public void SeatHintFacesTheCamera()
        {
            MirrorPlayer player = StartWithPlayer();
            Assert.True(EngineLoop.RunUntil(() => !player.isLoading, 10));
            // The test waits for the world object with this id, then takes its SitHint child.
            Transform hint = World.WaitWorldObject("300012", 15).transform.Find("SitHint");
            EngineLoop.Frame();
            Vector3 toCam = (Camera.main.transform.position - hint.position).normalized;
            // A dot product above 0.999 means the hint's forward lies within about 2.6 degrees of
            // the direction to the camera.
            Assert.True(Vector3.Dot(hint.forward, toCam) > 0.999f);
        }

        [Fact]
        public void PlacementRangeTurnsRedWhileItOverlapsASpace()
        {
            World.Start();
            var range = new GameObject("CreateRange", typeof(MeshRenderer), typeof(BoxCollider));
            // A trigger collider is what gives the range its enter, stay and exit messages.
            range.GetComponent<BoxCollider>().isTrigger = true;
            range.AddComponent<CreateRangeCtrl>();
            Material material = range.GetComponent<MeshRenderer>().material;
            // A tenth of a second lets the range start up with the shared flag still false.
            EngineLoop.RunSeconds(0.1f);
            Assert.False(LocalData.isTouchOtherSpace);

            var untagged = new GameObject("Rock", typeof(BoxCollider));
            // SendMessage calls the handler directly without physics; a collider that is not
            // tagged Space leaves the flag unset.
            range.SendMessage("OnTriggerEnter", untagged.GetComponent<Collider>());
            Assert.False(LocalData.isTouchOtherSpace);

            var space = new GameObject("Space", typeof(BoxCollider)) { tag = "Space" };
            range.SendMessage("OnTriggerEnter", space.GetComponent<Collider>());
            Assert.True(LocalData.isTouchOtherSpace);
            EngineLoop.RunSeconds(0.4f);
            // 0.39215687 is 100/255, the alpha kept in both colours; 0.4 s gives the colour time
            // to settle.
            Assert.Equal(new Color(1, 0, 0, 0.39215687f), material.color);

            range.SendMessage("OnTriggerExit", space.GetComponent<Collider>());
            Assert.False(LocalData.isTouchOtherSpace);
            EngineLoop.RunSeconds(0.4f);
            Assert.Equal(new Color(0, 1, 0, 0.39215687f), material.color);

            // Still overlapping another one: Stay sets the flag and the red again.
            range.SendMessage("OnTriggerStay", space.GetComponent<Collider>());
            Assert.True(LocalData.isTouchOtherSpace);
            EngineLoop.RunSeconds(0.4f);
            Assert.Equal(1f, material.color.r);
        }

        [Fact]
        public void NamePlateStandsInFrontOfItsTargetAndHidesFarAway()
        {
            WorldTests.Boot();
            SpaceTemplate space = World.WaitSpace("HBR001");
            WorldTests.EnterOrLeave(space);

            // Entering the space puts the player's name plate on its screen, under UIContainer3D's additionalUIPar.
            Transform plates = UIMgr.Ins.GetUI<UIContainer3D>().additionalUIPar;
            Assert.True(EngineLoop.RunUntil(() => plates.GetComponentInChildren<PlayerUIScreen>() != null, 5));
            PlayerUIScreen plate = plates.GetComponentInChildren<PlayerUIScreen>();
            Assert.Equal(GameStart.username, plate.textPlayerName.text);
            Camera cam = Camera.main;
            GameObject marker = plate.targetObj;
            // Twenty units ahead of the camera is well inside the 200-unit range.
            marker.transform.position = cam.transform.position + cam.transform.forward * 20f;
            EngineLoop.RunFrames(3);
            Transform panel = plate.rectContainerTf.transform;
            // The panel sits in front of the marker along its forward axis, half its x scale plus
            // 0.5 out. For a scale of 1 that is 1 unit.
            Vector3 expected = marker.transform.position + marker.transform.forward * (marker.transform.localScale.x / 2 + 0.5f);
            Assert.True(Vector3.Distance(expected, panel.position) < 0.001f);
            Assert.Equal(0.01f, panel.localScale.x, 5);

            // Beyond 200 units from the player it disappears at once and fades out.
            marker.transform.position = cam.transform.position + cam.transform.forward * 400f;
            // 400 units is past the 200-unit limit, and 0.6 s (30 frames) lets the fade finish.
            EngineLoop.RunSeconds(0.6f);
            // Scale drops to zero at once, while alpha eases down over several frames.
            Assert.Equal(0f, panel.localScale.x);
            Assert.True(plate.rectContainerTf.GetComponent<CanvasGroup>().alpha < 0.05f);

            // Near again, it fades back in.
            marker.transform.position = cam.transform.position + cam.transform.forward * 20f;
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(0.01f, panel.localScale.x, 5);
            Assert.True(plate.rectContainerTf.GetComponent<CanvasGroup>().alpha > 0.95f);

            // A hidden target hides the panel.
            marker.SetActive(false);
            EngineLoop.Frame();
            Assert.Equal(0f, panel.localScale.x);
        }

        [Fact]
        public void OrbitCameraZoomsWithTheWheelAndTurnsWithADrag()
        {
            World.Start();
            var target = new GameObject("Target");
            target.transform.position = new Vector3(100, 0, 100);
            var camObj = new GameObject("OrbitCam");
            FollowTarget follow = camObj.AddComponent<FollowTarget>();
            follow.target = target.transform;
            // One second (50 frames) lets distance and pitch settle.
            EngineLoop.RunSeconds(1f);

            // First frame: distance aims at wantedScale (20), pitch eases to currAngle (45), yaw 0.
            Vector3 offset = camObj.transform.position - target.transform.position;
            // For a distance of 20, the 45° pitch puts the camera at about (0, 14.14, -14.14) from
            // the target: behind and above.
            Assert.True(Vector3.Distance(Quaternion.Euler(45, 0, 0) * new Vector3(0, 0, -follow.distance), offset) < 0.01f);
            Assert.Equal(20f, follow.distance, 1);

            // The wheel zooms in, clamped at min (10).
            Input.SetAxis("Mouse ScrollWheel", 1f);
            // The wheel is held for just one frame. The two seconds that follow let the distance
            // ease in until it stops at the clamp of 10.
            EngineLoop.Frame();
            Input.SetAxis("Mouse ScrollWheel", 0f);
            EngineLoop.RunSeconds(2f);
            Assert.Equal(10f, follow.distance, 1);

            // Dragging with a mouse button held turns the yaw; the camera stays on its orbit.
            float yawBefore = camObj.transform.eulerAngles.y;
            // The middle mouse button is held so that Mouse X moves the yaw.
            Input.Press(KeyCode.Mouse2);
            Input.SetAxis("Mouse X", 1f);
            EngineLoop.RunFrames(10);
            Input.SetAxis("Mouse X", 0f);
            Input.Release(KeyCode.Mouse2);
            EngineLoop.Frame();
            // DeltaAngle handles wrap-around; a yaw going from 359 to 1 counts as +2, not -358.
            float turned = Mathf.DeltaAngle(yawBefore, camObj.transform.eulerAngles.y);
            Assert.True(turned > 1f, "turned " + turned);
            // The distance to the target still equals follow.distance after the turn, to two
            // decimals.
            Assert.Equal(follow.distance, Vector3.Distance(camObj.transform.position, target.transform.position), 2);
        }

        [Fact]
        public void TriggerRaisesClickDoubleClickAndDragAndPassesDragsToItsList()
        {
            World.Start();
            var list = new GameObject("List", typeof(RectTransform), typeof(ScrollRect));
            list.transform.SetParent(UIMgr.Ins.GetLayerRoot(UILayer.Main2D), false);
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(list.transform, false);
            ScrollRect scroll = list.GetComponent<ScrollRect>();
            scroll.content = (RectTransform)content.transform;
            var row = new GameObject("Row", typeof(RectTransform), typeof(Image));
            // The row sits inside the ScrollRect's content, which is where Trigger.Get finds its
            // scroll.
            row.transform.SetParent(content.transform, false);

            Trigger trigger = Trigger.Get(row);
            Assert.Same(scroll, trigger.scroll);
            // A second Get returns the same Trigger instead of adding another one.
            Assert.Same(trigger, Trigger.Get(row));
            int clicks = 0, doubles = 0, downs = 0, ups = 0, begins = 0, drags = 0, ends = 0, scrolled = 0;
            trigger.onClick += go => clicks++;
            trigger.onClickDouble += go => doubles++;
            trigger.onDown += go => downs++;
            trigger.onUp += go => ups++;
            trigger.onBeginDrag += e => begins++;
            trigger.onDrag += e => drags++;
            trigger.onEndDrag += e => ends++;
            scroll.onValueChanged.AddListener(v => scrolled++);

            Assert.True(UIDriver.Click("List/Content/Row"));
            // A single click counts one down, one up and one click, with no double.
            Assert.Equal((1, 0, 1, 1), (clicks, doubles, downs, ups));
            // A double click: the first click, then only the double.
            Assert.True(UIDriver.Click("List/Content/Row", 2));
            Assert.Equal((2, 1), (clicks, doubles));

            // The event data is built by hand and sent through ExecuteEvents, so the three drag
            // phases run without real input; the pointer moves 60 pixels up.
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = new Vector2(100, 100) };
            ExecuteEvents.Execute(row, data, ExecuteEvents.beginDragHandler);
            data.position = new Vector2(100, 160);
            ExecuteEvents.Execute(row, data, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(row, data, ExecuteEvents.endDragHandler);
            Assert.Equal((1, 1, 1), (begins, drags, ends));
            // A change in the scroll value proves the drag was passed on to the enclosing
            // ScrollRect as well as raised as events.
            Assert.True(scrolled > 0);
        }

        [Fact]
        public void GridFloorLaysCellsOverTheSideBetweenItsCorners()
        {
            StartWithPlayer();
            // The template's grid floor: its first two corners are one side (10) apart.
            GameObject space = World.WaitSpace("HBR001").gameObject;
            GridFloorRoot floorRoot = space.GetComponent<SpaceTemplate>().gridFloorRoot;
            GameObject floor = floorRoot.gameObject;
            // The first two corners are 10 apart, checked to three decimals.
            Assert.Equal(10f, floorRoot.GetAdjacCornerDistance(), 3);

            // The space is selected and its panel opened (PlayerMapsMgr), then the grid toggle is turned on.
            UIMgr.Ins.Open2DUI(UIType.UISetSpaceGoData, space);
            Assert.True(UIDriver.Click("UISetSpaceGoData/setGridFloor/toggEditGridFloor"));
            var container = floor.GetComponent<GridTempl_FloorContainer>();
            Assert.NotNull(container);
            Assert.Same(container, PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer);
            // The cells are built over frames, so the test polls until four exist.
            Assert.True(EngineLoop.RunUntil(() => container.gridTemplist.Count == 4, 2));
            Transform cells = floor.transform.Find("GridTemplates");
            Assert.Equal(4, cells.childCount);
            Assert.NotNull(cells.Find("7.5×7.5"));

            // Turning it off stops the grid being edited.
            Assert.True(UIDriver.Click("UISetSpaceGoData/setGridFloor/toggEditGridFloor"));
            // Clicking the toggle a second time clears the manager's current container.
            Assert.Null(PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer);
        }
    }
}
