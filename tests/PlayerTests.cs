/*
 * Checks the local player's movement modes, vehicles and interactions in host mode by pressing
 * keys through the simulated Input, clicking UI and scene objects through UIDriver, and running
 * frames or seconds between steps. Every test begins with Ready, which boots the world, runs an
 * optional setup action such as seeding PlayerPrefs, then waits until the saved mode is restored
 * and switching is allowed. Mode changes are judged by which avatar object is active, which
 * controller is enabled, currPlayerState and the mode name saved under
 * LocalData.currPlayerStatePre. The last tests check the guards that refuse a switch, a car
 * delivery or the free camera.
 */
using System;
using System.Linq;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>P1-P16: the player, its movement modes and vehicles, as the start joins them in host mode.</summary>
    public class PlayerTests
    {
        /// <summary>
        /// Path prefix of the main HUD; other panels are clicked by full paths from the canvas
        /// root.
        /// </summary>
        const string Main = "UIMgr/Canvas/Main2D/UIMain/";

        /// <summary>Boots host mode and waits until loading is over and the saved mode is back; before runs first.</summary>
        static MirrorPlayer Ready(Action before = null)
        {
            World.Start();
            // The setup action runs right after World.Start and before the waits, so PlayerPrefs
            // it writes are in place when the saved mode and brand name are read.
            before?.Invoke();
            Assert.True(EngineLoop.RunUntil(() => PlayerRolesMaster.Ins.localPlayer != null, 10));
            MirrorPlayer player = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
            // PlayerMapsMgr restores the saved mode once placing is done; control comes back a second later.
            Assert.True(EngineLoop.RunUntil(() => !LocalData.isAutoSwitchPlayerState, 15));
            EngineLoop.RunSeconds(1.2f);
            // Fails early if switching is still blocked or loading is still on, since the key
            // tests below need both clear.
            Assert.True(player.isCanSwitchPlayerState && !player.isLoading);
            return player;
        }

        /// <summary>
        /// A tap: one frame with the key down and one with it up, so a handler that checks the key
        /// each frame sees the press in one frame and the release in the next.
        /// </summary>
        static void Key(KeyCode key)
        {
            Input.Press(key);
            EngineLoop.Frame();
            Input.Release(key);
            EngineLoop.Frame();
        }

        /// <summary>
        /// Keeps the key down for a span of simulated time so movement builds up; the tests compare
        /// positions taken before and after.
        /// </summary>
        static void Hold(KeyCode key, float seconds)
        {
            Input.Press(key);
            EngineLoop.RunSeconds(seconds);
            Input.Release(key);
            EngineLoop.Frame();
        }

        static void Click(string path)
        {
            // The path is the assertion message, and one frame lets the click's handler run.
            Assert.True(UIDriver.Click(path), path);
            EngineLoop.Frame();
        }

        /// <summary>Two left clicks in quick succession where the mouse points.</summary>
        static void DoubleClick()
        {
            // Each tap takes two frames, so the second click comes two frames after the first.
            Key(KeyCode.Mouse0);
            Key(KeyCode.Mouse0);
        }

        /// <summary>
        /// The null check covers a panel that was never created; an existing but hidden panel
        /// counts as closed.
        /// </summary>
        static bool IsOpen<T>() where T : UIBase => UIMgr.Ins.GetUI<T>() != null && UIMgr.Ins.GetUI<T>().gameObject.activeSelf;

        /// <summary>
        /// The saved mode name, or "" when none is stored.
        /// </summary>
        static string SavedMode => PlayerPrefs.GetString(LocalData.currPlayerStatePre, "");

        // ---- one test per job ----

        [Fact]
        public void AvatarIsBuiltFromTheSkinWithItsClonesAndTheSyncedNameTag()
        {
            MirrorPlayer player = Ready();

            // The walking avatar is a child of the player named PlayerRun, with its PlayerFly
            // script off.
            GameObject avatar = player.currentRunPlayer;
            Assert.Equal("PlayerRun", avatar.name);
            Assert.Same(player.transform, avatar.transform.parent);
            Assert.NotNull(avatar.GetComponent<PlayerInfo>());
            Assert.False(avatar.GetComponent<PlayerFly>().enabled);
            // Each rider form has its own clone: the player's, the car's and the helicopter's, and
            // the player's clone starts hidden.
            Assert.Equal("ClonePlayer", player.clonePlayerObj.name);
            Assert.False(player.clonePlayerObj.activeSelf);
            Assert.Equal("CarClonePlayer", player.currentDriveCar.GetComponent<DriveCar>().clonePlayerObj.name);
            Assert.Equal("HelicopterClonePlayer", player.currentDriveHelicopter.GetComponent<DriveHelicopter>().clonePlayerObj.name);
            // ChangeSkin sets the SyncVar; its hook hands the skin to UpdatePlayerList.
            Assert.Equal(GameStart.AvatarSkin + ";" + player.netId, player.avatarSkin);
            // The skin value joins the skin name and the network id with ';', e.g. skin "A" on
            // netId 7 gives "A;7"; the hook logs the empty old value beside this new one.
            Assert.Contains(Debug.Lines, l => l == "SyncVar oldValue:,newValue:" + player.avatarSkin);
            // The true argument lets GetComponentInChildren find the name tag's TextMesh even on
            // an inactive child.
            Assert.Equal(GameStart.username, player.playerNameTf.GetComponentInChildren<TextMesh>(true).text);
        }

        [Fact]
        public void KeyFFliesTheDrone()
        {
            MirrorPlayer player = Ready();
            // Ready leaves the drone flying, so the player walks first to get a ground height to
            // compare with.
            Key(KeyCode.G);
            float walkY = player.transform.position.y;

            Key(KeyCode.F);
            Assert.True(player.currentFlyPlayer.activeSelf);
            Assert.False(player.currentRunPlayer.activeSelf);
            Assert.True(player.GetComponent<DroneMovement>().enabled);
            Assert.Equal("Fly", player.currPlayerState);
            Assert.Equal("PlayerFly", SavedMode);
            // A rise of more than 5 units over the walking height shows the switch lifts the
            // player, not just swaps models.
            Assert.True(player.transform.position.y > walkY + 5);

            Vector3 before = player.transform.position;
            // Half a second of W must cover more than 5 units, whereas walking only needs 1 unit
            // in a full second.
            Hold(KeyCode.W, 0.5f);
            Assert.True(Vector3.Distance(before, player.transform.position) > 5);
        }

        [Fact]
        public void KeyGWalksAndTheMoveKeysWalkTheAvatar()
        {
            MirrorPlayer player = Ready();
            Key(KeyCode.G);
            Assert.True(player.currentRunPlayer.activeSelf);
            Assert.False(player.currentFlyPlayer.activeSelf);
            // Walking is driven by NetPlayerControl, whose animator is checked below.
            Assert.True(player.GetComponent<NetPlayerControl>().enabled);
            Assert.Equal("Run", player.currPlayerState);
            Assert.Equal("PlayerRun", SavedMode);

            Vector3 before = player.transform.position;
            Hold(KeyCode.W, 1f);
            Assert.True(Vector3.Distance(before, player.transform.position) > 1);
            // MoveSpeed above zero shows the walk animation follows the movement.
            Assert.True(player.GetComponent<NetPlayerControl>().m_animator.GetFloat("MoveSpeed") > 0);

            // From any height the walker falls onto the ground below (away from the spaces around the start).
            player.transform.position = new Vector3(-500, 300, -500);
            // The exact y of 0 is where the walker must come to rest after a fall from 300; the
            // bound allows for the whole fall.
            Assert.True(EngineLoop.RunUntil(() => player.transform.position.y == 0, 15));
        }

        [Fact]
        public void SavedSuperheroFlightIsRestoredAndSendsTheFlyAnimation()
        {
            // Saving SuperheroFly before the player exists makes the restore in Ready pick it;
            // this flight runs on the walking avatar with PlayerFly on.
            MirrorPlayer player = Ready(() => PlayerPrefs.SetString(LocalData.currPlayerStatePre, "SuperheroFly"));
            Assert.True(player.isSuperheroFlyMode);
            Assert.True(player.currentRunPlayer.activeSelf);
            Assert.True(player.currentRunPlayer.GetComponent<PlayerFly>().enabled);

            Hold(KeyCode.W, 1f);
            // Holding W must drive the SuperheroFlyVert parameter above zero.
            Assert.True(player.currentRunPlayer.GetComponent<Animator>().GetFloat("SuperheroFlyVert") > 0);
        }

        [Fact]
        public void DragonIsRiddenFromTheVehiclePicker()
        {
            MirrorPlayer player = Ready();
            // The dragon's controller stays off until the dragon is picked.
            Assert.False(player.GetComponent<DriveDragonManager_Elvinix>().enabled);
            Click(Main + "btnSelectVehicle");
            Assert.True(IsOpen<UISelectVehicle>());
            Click("UIMgr/Canvas/Main2D/UISelectVehicle/TabGroup/Toggle_Dragon");
            Click("UIMgr/Canvas/Main2D/UISelectVehicle/scrollRect/DragonContent/Dragon_Dragon/btnSelectVehicle");

            Assert.True(player.currentDriveDragon.activeSelf);
            Assert.True(player.GetComponent<DriveDragonManager_Elvinix>().enabled);
            DriveDragon dragon = player.currentDriveDragon.GetComponent<DriveDragon>();
            // The clone rides seated: parented to the dragon's clone root with Sit set.
            Assert.Same(dragon.clonePlayerRoot, dragon.clonePlayerObj.transform.parent);
            Assert.True(dragon.clonePlayerObj.GetComponent<Animator>().GetBool("Sit"));
            Assert.Equal("DriveDragon", SavedMode);
            // C switches to the camera behind the dragon.
            Key(KeyCode.C);
            Assert.True(dragon.camBehind.gameObject.activeSelf);
            Vector3 before = player.transform.position;
            Hold(KeyCode.W, 1f);
            // A second of W must carry the dragon more than 5 units.
            Assert.True(Vector3.Distance(before, player.transform.position) > 5);
        }

        [Fact]
        public void KeyYDrivesTheCarAfterTheIntroOrbitAndCCyclesItsCameras()
        {
            MirrorPlayer player = Ready();
            Key(KeyCode.Y);
            DriveCar car = player.currentDriveCar.GetComponent<DriveCar>();
            Assert.True(player.currentDriveCar.activeSelf);
            Assert.True(IsOpen<UICarController>());
            // The car body is created after the switch, so it is awaited before its name is read.
            Assert.True(EngineLoop.RunUntil(() => car.bodyObj != null, 2));
            Assert.Equal("BMWRigged", car.bodyObj.name);
            // Driving adds an RCCP_CarController to the player object itself.
            Assert.NotNull(player.GetComponent<RCCP_CarController>());

            // The camera circles the car, then the follow camera takes over.
            Assert.True(player.isRotateAroundCar);
            // The intro orbit ends by itself within the bound.
            Assert.True(EngineLoop.RunUntil(() => !player.isRotateAroundCar, 8));
            EngineLoop.RunFrames(2);
            Assert.True(Camera.main.GetComponent<CamFollowPlayer>().enabled);

            // C cycles three views: the first press shows carCam, and after the third press the
            // follow camera is back.
            Key(KeyCode.C);
            Assert.True(car.carCam.gameObject.activeSelf);
            Key(KeyCode.C);
            Key(KeyCode.C);
            Assert.False(car.carCam.gameObject.activeSelf);
            Assert.True(Camera.main.GetComponent<CamFollowPlayer>().enabled);

            // The car hovers on its thrusters and W drives it.
            Assert.True(player.hoverThrusters.enabled);
            Vector3 before = player.transform.position;
            Hold(KeyCode.W, 1f);
            Assert.True(Vector3.Distance(before, player.transform.position) > 1);
        }

        [Fact]
        public void KeyHFliesTheHelicopterAfterItsIntro()
        {
            MirrorPlayer player = Ready();
            Key(KeyCode.H);
            DriveHelicopter helicopter = player.currentDriveHelicopter.GetComponent<DriveHelicopter>();
            Assert.True(player.currentDriveHelicopter.activeSelf);
            Assert.True(IsOpen<UIHelicopterController>());
            Assert.Equal("DriveHelicopter", SavedMode);
            // The helicopter's model appears as a child after the switch, so it is awaited.
            Assert.True(EngineLoop.RunUntil(() => player.currentDriveHelicopter.GetComponentInChildren<HelicopterCtrl>() != null, 2));

            // The intro keeps the camera on the helicopter until isLookAtHelicopter clears.
            Assert.True(EngineLoop.RunUntil(() => !player.isLookAtHelicopter, 12));
            Assert.True(Camera.main.GetComponent<CamFollowPlayer>().enabled);
            Vector3 before = player.transform.position;
            // Holding E raises airplaneSpeed above zero and moves the player.
            Hold(KeyCode.E, 1f);
            Assert.True(helicopter.airplaneSpeed > 0);
            Assert.True(Vector3.Distance(before, player.transform.position) > 1);
        }

        [Fact]
        public void KeyUFliesTheWarjet()
        {
            MirrorPlayer player = Ready();
            Key(KeyCode.U);
            DriveWarjet warjet = player.currentDriveWarjet.GetComponent<DriveWarjet>();
            Assert.True(player.currentDriveWarjet.activeSelf);
            Assert.True(IsOpen<UIWarjetController>());
            Assert.Equal("DriveWarjet", SavedMode);
            Assert.True(EngineLoop.RunUntil(() => warjet.bodyObj != null, 2));
            // The warjet's body appears after the switch and must be named Warjet.
            Assert.Equal("Warjet", warjet.bodyObj.name);

            Vector3 before = player.transform.position;
            // As for the helicopter, E raises airplaneSpeed and moves the player.
            Hold(KeyCode.E, 1f);
            Assert.True(warjet.airplaneSpeed > 0);
            Assert.True(Vector3.Distance(before, player.transform.position) > 1);
        }

        [Fact]
        public void VehiclePickerTabsShowTheirPageAndItemsSwitchTheMode()
        {
            MirrorPlayer player = Ready();
            Click(Main + "btnSelectVehicle");
            var picker = UIMgr.Ins.GetUI<UISelectVehicle>();
            Click("UIMgr/Canvas/Main2D/UISelectVehicle/TabGroup/Toggle_Car");
            // The scroll view's content must switch to the page named after the tab.
            Assert.Equal("CarContent", picker.scrollRect.content.name);

            // Picking a car item both drives it and saves its name under currCarNamePre; the model
            // appears as a child with that name.
            Click("UIMgr/Canvas/Main2D/UISelectVehicle/scrollRect/CarContent/Car_TeslaRedR/btnSelectVehicle");
            Assert.True(player.currentDriveCar.activeSelf);
            Assert.Equal("TeslaRedR", PlayerPrefs.GetString(LocalData.currCarNamePre));
            Assert.True(EngineLoop.RunUntil(() => player.currentDriveCar.transform.Find("TeslaRedR") != null, 2));

            Click("UIMgr/Canvas/Main2D/UISelectVehicle/TabGroup/Toggle_Helicopter");
            Click("UIMgr/Canvas/Main2D/UISelectVehicle/scrollRect/HelicopterContent/Helicopter_Helicopter-01/btnSelectVehicle");
            // Choosing a helicopter while driving the car replaces the car, which is hidden.
            Assert.True(player.currentDriveHelicopter.activeSelf);
            Assert.False(player.currentDriveCar.activeSelf);
        }

        [Fact]
        public void DoubleClickingTheGroundFliesTheDroneThere()
        {
            MirrorPlayer player = Ready();
            Assert.True(player.currentFlyPlayer.activeSelf);
            // The ray from the mouse position is cast against layer 3 only; its hit point is where
            // the drone must end up.
            Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit ground, Mathf.Infinity, 1 << 3));

            DoubleClick();
            // The flag is off while the flight runs and on again at arrival; the drone ends within
            // 0.5 of 2 units above the hit, e.g. a hit at y 0 gives y 2.
            Assert.False(player.isCanDoubleClick);
            Assert.True(EngineLoop.RunUntil(() => player.isCanDoubleClick, 5));
            Assert.True(Vector3.Distance(ground.point + Vector3.up * 2, player.transform.position) < 0.5f);
            Assert.True(player.isCanCtrlUser);
        }

        [Fact]
        public void DoubleClickingASeatSitsAndAMoveKeyStandsUp()
        {
            MirrorPlayer player = Ready();
            Key(KeyCode.G);
            // The bench ahead of the start, as the start's script double-clicks it.
            GameObject seat = World.WaitWorldObject("300012", 15).transform.Find("SitPoint").gameObject;
            // Two clicks on the seat's path form the double click on it.
            Click(UIDriver.PathOf(seat));
            Click(UIDriver.PathOf(seat));
            Assert.True(EngineLoop.RunUntil(() => player.isSitDown, 3));
            Assert.Equal("Sit", player.playerAnimState);
            // Seated, the player stands exactly on the seat point.
            Assert.Equal(seat.transform.position, player.transform.position);

            // A move key ends sitting; once control returns the player stands at the target
            // SitPointCtrl gives.
            Key(KeyCode.W);
            Assert.True(EngineLoop.RunUntil(() => player.isCanCtrlUser, 2));
            Assert.False(player.isSitDown);
            Assert.Equal("Stand", player.playerAnimState);
            Assert.Equal(seat.GetComponent<SitPointCtrl>().GetPlayerStandTargetPos(), player.transform.position);
        }

        [Fact]
        public void RideButtonSeatsTheCloneOnTheHorseAndPlaysTheRide()
        {
            MirrorPlayer player = Ready();
            Key(KeyCode.G);
            // The horse ahead of the start: its overlay offers the ride.
            GameObject horse = World.WaitWorldObject("300013", 15);
            // The horse's overlay is keyed by the object id and appears later, so it is awaited.
            Assert.True(EngineLoop.RunUntil(() => GameMgr.Ins.ABObjLikesAndViewsObjsDict.ContainsKey("300013"), 8));
            ABObjLikesAndViews overlay = GameMgr.Ins.ABObjLikesAndViewsObjsDict["300013"].GetComponent<ABObjLikesAndViews>();
            Assert.Equal("Ride", overlay.animName);
            // One more frame after the click's own frame lets the ride be set up before it is
            // read.
            Click(UIDriver.PathOf(overlay.btnPlaySpecifyAnim.gameObject));
            EngineLoop.Frame();

            GameObject clone = player.clonePlayerObj;
            Assert.True(clone.activeSelf);
            Assert.False(player.currentRunPlayer.activeSelf);
            // The clone hangs on a FollowTarget object under the horse's saddle.
            Assert.Equal("FollowTarget", clone.transform.parent.name);
            Assert.Same(horse.transform.Find("Horse/Body/Saddle"), clone.transform.parent.parent);
            // The call hands position, angles and scale in that order.
            Assert.Equal(new Vector3(1.76f, 1.66f, 1.82f), clone.transform.localPosition);
            // The Ride parameter is set and the player's state name becomes ClonePlayer.
            Assert.True(clone.GetComponent<Animator>().GetBool("Ride"));
            Assert.Equal("ClonePlayer", player.playerCurrState);
            // The player rides along with the horse.
            Assert.Equal(clone.transform.parent.position, player.transform.position);
        }

        [Fact]
        public void HeightIsKeptAboveFiftyMetresShownAndTheGeoPositionSent()
        {
            MirrorPlayer player = Ready();
            Assert.True(player.currentFlyPlayer.activeSelf);
            Text height = UIMgr.Ins.GetUI<UIMain>().txtPlayerHeight;
            // The probe starts 5 s after loading. The drone starts low and is lifted to 51 m above the ground,
            // which the next probe shows.
            Assert.True(EngineLoop.RunUntil(() => height.text != "", 8));
            // The bound of 1 allows only for the next probe after the first shown value.
            Assert.True(EngineLoop.RunUntil(() => height.text == "51.00", 1));
            // A precision of 1 compares the height rounded to one decimal place.
            Assert.Equal(51f, player.transform.position.y, 1);
            // Both geo components are non-zero once the probe has run.
            Assert.NotEqual(0, player.lonLatPos.x);
            Assert.NotEqual(0, player.lonLatPos.y);
        }

        [Fact]
        public void SavedBrandNameIsCapturedOntoTheDrone()
        {
            MirrorPlayer player = Ready(() =>
            {
                PlayerPrefs.SetString(LocalData.currBrandNamePre, "Harbor");
                PlayerPrefs.SetString(LocalData.currBrandNameSizePre, "20");
                PlayerPrefs.SetString(LocalData.currBrandNameColorHtmlPre, "00FF00");
            });
            // The saved name and size reach the player's server fields during Ready, and the name
            // becomes the default brand name.
            Assert.Equal("Harbor", player.serverBrandName);
            Assert.Equal(20, player.serverBrandNameSize);
            Assert.Equal("Harbor", LocalData.defaultBrandName);
            Screenshot shot = Screenshot.Ins;
            Assert.Equal("Harbor", shot.txtBrandName.text);
            // The saved size 20 shows as font size 70 and the saved 00FF00 as green on the
            // screenshot text.
            Assert.Equal(70, shot.txtBrandName.fontSize);
            Assert.Equal(Color.green, shot.txtBrandName.color);
            // The drone's texture is captured now to show a new one is made after the rename.
            Texture drone = player.droneObj.GetComponent<MeshRenderer>().material.mainTexture;
            Assert.Equal(1920, drone.width);

            // The name tag panel opens on the saved tag; a new name and a picked colour are sent on confirm.
            const string panel = "UIMgr/Canvas/Main2D/UISetBrandName/";
            Click(Main + "btnSetBrandName");
            UISetBrandName brand = UIMgr.Ins.GetUI<UISetBrandName>();
            Assert.Equal("Harbor", brand.inputSetBrandName.text);
            // Typed without a frame; the two frames below let the input settle before confirm.
            Assert.True(UIDriver.Type(panel + "inputSetBrandName", "Pier"));
            // Confirmed before a colour is picked, the saved one is sent and shown.
            EngineLoop.RunFrames(2);
            Click(panel + "btnConfirm");
            // Confirming before any colour is picked sends the saved 00FF00 and shows green in the
            // preview.
            Assert.Equal("00FF00", player.serverBrandNameColorHtml);
            Assert.Equal(Color.green, brand.txtVisualEffect.color);
            // Clicking the hue strip and then the saturation square picks a colour and fills
            // currColorHtml.
            Click(panel + "Hue");
            Click(panel + "Saturation");
            Assert.False(string.IsNullOrEmpty(brand.currColorHtml));
            Click(panel + "btnConfirm");
            Assert.Equal("Pier", player.serverBrandName);
            Assert.Equal(brand.currColorHtml, player.serverBrandNameColorHtml);
            // currColorHtml is RGBA hex, the same form ColorUtility.ToHtmlStringRGBA gives for the
            // preview colour.
            Assert.Equal(brand.currColorHtml, ColorUtility.ToHtmlStringRGBA(brand.txtVisualEffect.color));
            Assert.Equal("Pier", shot.txtBrandName.text);
            Assert.Equal("Pier", PlayerPrefs.GetString(LocalData.currBrandNamePre));
            // Confirm rebuilds the drone's texture, so it is a different object from the one
            // captured earlier.
            Assert.NotSame(drone, player.droneObj.GetComponent<MeshRenderer>().material.mainTexture);
        }

        [Fact]
        public void SettingsBarOpensTheFreeCameraAndReturnTakesControlBack()
        {
            MirrorPlayer player = Ready();
            // The free camera hides the HUD and stops the drone controller while FreedomCam moves
            // the camera.
            Click(Main + "SettingsWin/btnFreedomCam");
            Assert.True(IsOpen<UIFreedomCam>());
            Assert.False(IsOpen<UIMain>());
            Assert.True(player.isFreedomCamMode);
            Assert.False(player.GetComponent<DroneMovement>().enabled);
            Assert.True(Camera.main.GetComponent<FreedomCam>().enabled);
            Vector3 cam = Camera.main.transform.position;
            // Half a second of E must raise the camera more than 5 units.
            Hold(KeyCode.E, 0.5f);
            Assert.True(Camera.main.transform.position.y > cam.y + 5);

            // Return restores the HUD, the drone controller and switching.
            Click("UIMgr/Canvas/Main2D/UIFreedomCam/btnReturn");
            Assert.False(IsOpen<UIFreedomCam>());
            Assert.True(IsOpen<UIMain>());
            Assert.False(player.isFreedomCamMode);
            Assert.False(Camera.main.GetComponent<FreedomCam>().enabled);
            Assert.True(player.GetComponent<DroneMovement>().enabled);
            Assert.True(player.isCanSwitchPlayerState);

            bool shown = LocalData.isShowOrHideInfoPanel;
            Click(Main + "SettingsWin/btnDescribeSwitch");
            Assert.Equal(!shown, LocalData.isShowOrHideInfoPanel);
            // Each click flips the info panel flag; when the panel was shown before the click, the
            // Hide child is scaled to one, otherwise to zero.
            Assert.Equal(shown ? Vector3.one : Vector3.zero, UIDriver.Find(Main + "SettingsWin/btnDescribeSwitch/Hide").transform.localScale);
        }

        [Fact]
        public void TriggerZonesActWhileThePlayerIsInside()
        {
            MirrorPlayer player = Ready();
            Key(KeyCode.G);
            // Away from the spaces around the start.
            player.transform.position = new Vector3(-500, 0, -500);
            EngineLoop.Frame();
            // Builds a trigger object at the player's position, named and tagged by the given tag,
            // with every collider set as a trigger; Unity throws if the tag is not defined in the
            // project.
            GameObject Zone(string tag, params Type[] parts)
            {
                var zone = new GameObject(tag, parts) { tag = tag };
                foreach (Collider c in zone.GetComponents<Collider>()) c.isTrigger = true;
                zone.transform.position = player.transform.position;
                return zone;
            }

            // A treasure chest on the ground offers the tools; the ground probe looks through its layer.
            GameObject chest = Zone("Treasure", typeof(SphereCollider), typeof(SphereCollider), typeof(SetBornPos));
            // Two sphere colliders and SetBornPos on layer 9, the layer the ground probe looks
            // through.
            chest.layer = 9;
            EngineLoop.RunFrames(2);
            Assert.True(IsOpen<UISelectTool>());
            Assert.Contains(Debug.Lines, l => l.Contains("The treasure chest is on the ground"));
            // Moving the chest 100 units away ends the overlap, and the tool panel must close.
            chest.transform.position += Vector3.right * 100;
            EngineLoop.RunFrames(2);
            Assert.False(IsOpen<UISelectTool>());

            // A coin is counted once and flies to the player.
            GameObject coin = Zone("Coin", typeof(SphereCollider), typeof(CoinItem));
            EngineLoop.RunFrames(2);
            // Collection untags the coin and disables its collider so it is not counted again, and
            // points the coin at the player.
            Assert.Equal("Untagged", coin.tag);
            Assert.False(coin.GetComponent<Collider>().enabled);
            Assert.Same(player.transform, coin.GetComponent<CoinItem>().player);

            // In the space by the start: a few steps back from the enter point stand the lift, then the exit,
            // which puts the player out at the door; the door swings in and shuts once the player walks on.
            GameObject space = World.WaitSpace("HBR001").gameObject;
            // The space is entered through its own enter button, as a player would.
            Click(UIDriver.PathOf(space.GetComponent<SpaceTemplate>().spaceLikesAndViews.btnEnterOrExitSpace.gameObject));
            Assert.True(EngineLoop.RunUntil(() => player.isEnterSpace, 3));
            // S stays held so the player backs first into the lift and then into the exit.
            Input.Press(KeyCode.S);
            Assert.True(EngineLoop.RunUntil(() => LocalData.currEnterElevetorObj == space.transform.Find("Elevetor").gameObject, 3));
            Assert.True(EngineLoop.RunUntil(() => !player.isEnterSpace, 3));
            Input.Release(KeyCode.S);
            Transform leaf = space.transform.Find("Door/DoorLeaf");
            // Leaving the space clears the lift the player was in.
            Assert.Null(LocalData.currEnterElevetorObj);
            // The lift's panel, a blank placeholder opened by both of the player's scripts, is kept once and closed.
            Transform lift = Assert.Single(UIMgr.Ins.GetLayerRoot(UILayer.Main2D).Cast<Transform>(), t => t.name == "UIElevatorControl");
            // Assert.Single above fails if both scripts created their own panel; the one kept is
            // hidden.
            Assert.False(lift.gameObject.activeSelf);
            EngineLoop.RunSeconds(1);
            // A second after leaving, the leaf stands at 90 degrees; two seconds of walking on
            // plus one more return it to 0.
            Assert.Equal(90f, leaf.localEulerAngles.y, 1);
            Hold(KeyCode.S, 2);
            EngineLoop.RunSeconds(1);
            Assert.Equal(0f, leaf.localEulerAngles.y, 1);
        }

        // ---- the rules the jobs rest on ----

        [Fact]
        public void ModeKeysAreIgnoredWhileSwitchingIsBlocked()
        {
            MirrorPlayer player = Ready();
            // Each action blocks switching in one way; G and Y must then leave the drone active,
            // and all four flags are reset before the next round so one block cannot hide another.
            foreach (Action block in new Action[]
            {
                () => player.isCanSwitchPlayerState = false,
                () => player.isOtherInterac = true,
                () => player.isCanCtrlUser = false,
                () => BattleMgr.Ins.isStartBattle = true,
            })
            {
                block();
                Key(KeyCode.G);
                Key(KeyCode.Y);
                Assert.True(player.currentFlyPlayer.activeSelf);
                player.isCanSwitchPlayerState = true;
                player.isOtherInterac = false;
                player.isCanCtrlUser = true;
                BattleMgr.Ins.isStartBattle = false;
            }
            // With every flag reset, G works again, so the keys were ignored only because of the
            // blocks.
            Key(KeyCode.G);
            Assert.True(player.currentRunPlayer.activeSelf);
        }

        [Fact]
        public void CarPickerDeliversOnFootAndRefusesInFlightOrInACar()
        {
            MirrorPlayer player = Ready();
            Click(Main + "btnSelectCar");
            Click("UIMgr/Canvas/Main2D/UISelectCar/toggleGroup/Car_LamboYRigged");
            Click("UIMgr/Canvas/Main2D/UISelectCar/btnConfirm");
            // In fly mode the picker refuses with a tip naming fly mode and delivers no car.
            Assert.Contains("fly mode", UIMgr.Ins.GetUI<UIAnimTip2D>().GetComponentInChildren<Text>(true).text);
            Assert.Null(CarMgr.Ins.currCarObj);

            Key(KeyCode.G);
            Click(Main + "btnSelectCar");
            Click("UIMgr/Canvas/Main2D/UISelectCar/toggleGroup/Car_LamboYRigged");
            Click("UIMgr/Canvas/Main2D/UISelectCar/btnConfirm");
            // On foot the chosen car is delivered and named after its item.
            Assert.True(EngineLoop.RunUntil(() => CarMgr.Ins.currCarObj != null, 2));
            Assert.Equal("LamboYRigged", CarMgr.Ins.currCarObj.name);

            // Y puts the player into its own car; the picker then refuses because the player is
            // inside a car.
            Key(KeyCode.Y);
            Assert.True(EngineLoop.RunUntil(() => player.rCCP_CarController != null, 2));
            Click(Main + "btnSelectCar");
            Click("UIMgr/Canvas/Main2D/UISelectCar/btnConfirm");
            Assert.Contains("inside a car", UIMgr.Ins.GetUI<UIAnimTip2D>().GetComponentInChildren<Text>(true).text);
        }

        [Fact]
        public void FreeCameraIsRefusedWhileTheCarIntroCircles()
        {
            MirrorPlayer player = Ready();
            Key(KeyCode.Y);
            // The orbit is already running right after Y, so the free camera click lands during
            // it.
            Assert.True(player.isRotateAroundCar);
            Click(Main + "SettingsWin/btnFreedomCam");
            Assert.False(IsOpen<UIFreedomCam>());
            Assert.False(player.isFreedomCamMode);
        }
    }
}
