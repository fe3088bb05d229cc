// The scenes that the code loads, built from the components that the code expects in them, and the prefabs
// whose contents the code reads.
using System;
using CesiumForUnity;
using Mirror;
using MS;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Scenes
    {
        public static string First(Options o) => "Login";

        public static void Register(Options o)
        {
            SceneManager.ClearRegistrations();
            Resources.PrefabBuilders["MirrorPlayer"] = MirrorPlayerPrefab;
            WorldPrefabs.Register();
            Resources.PrefabBuilders["PlayerUIScreen"] = PlayerUIScreenPrefab;
            Panels.Register();
            Boards.Register();
            PlayerPrefabs.Register();
            PokerScene.Register();
            TexasHoldemPoker.TexasPokerHttpController.ServerUrl = o.Poker;
            LocalData.isHost = o.Mode == "host";
            LocalData.isServer = o.Mode == "server";
            LocalData.isClient = o.Mode == "client";
            // The page's deep link: a space id or a place, which PlayerMapsMgr jumps to once the player is placed.
            if (o.Link != null) GameStart.CurrentSpaceId = o.Link;

            SceneManager.Register("Login", () =>
            {
                // GameMgr lives on the GameStart object, which GameStart keeps across scenes.
                var gameStart = new GameObject("GameStart", typeof(GameStart), typeof(NetworkIdentity), typeof(GameMgr));
                // The emoji pictures that GameMgr's inspector list holds.
                gameStart.GetComponent<GameMgr>().emojiSpritesList.AddRange(Boards.EmojiSprites());
                // GameMgr finds the local player at run time.
                Placeholders.LeaveEmpty(gameStart.GetComponent<GameMgr>(), "player", "mirrorPlayer");
                // What the login panel does once a host signs in: load the map scene.
                if (o.Mode == "host") new GameObject("HostLogin", typeof(HostLogin));
                // The loading help overlay: kept across the scene load until the map has initialised; its help panel opens
                // and closes by its two images.
                new GameObject("HelpUI", typeof(RectTransform), typeof(Canvas), typeof(HelpUI), typeof(DoHelp));
            });
            Action map = () =>
            {
                var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(CesiumGlobeAnchor),
                    typeof(DroneCamera), typeof(ThirdPersonCamera.CameraController), typeof(ThirdPersonCamera.FreeForm), typeof(CamFollowPlayer),
                    typeof(FreedomCam));
                camera.tag = "MainCamera";
                camera.GetComponent<CamFollowPlayer>().enabled = false;
                // The free camera waits until the settings bar turns it on.
                camera.GetComponent<FreedomCam>().enabled = false;

                var georeference = new GameObject("CesiumGeoreference", typeof(CesiumGeoreference));
                string[] latLng = GameStart.InitCoordinate.Split(',');
                georeference.GetComponent<CesiumGeoreference>().SetOriginLongitudeLatitudeHeight(
                    double.Parse(latLng[1], System.Globalization.CultureInfo.InvariantCulture),
                    double.Parse(latLng[0], System.Globalization.CultureInfo.InvariantCulture), 0);
                // The globe's terrain around the start: the ground layer (3) that the height probe and double-click travel hit.
                var terrain = new GameObject("Terrain", typeof(BoxCollider)) { layer = 3, tag = "Groud" };
                terrain.GetComponent<BoxCollider>().size = new Vector3(20000f, 1f, 20000f);
                terrain.GetComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
                new GameObject("SpaceParent");
                new GameObject("RuntimeSceneComponent", typeof(Battlehub.RTHandles.RuntimeSceneComponent));
                new GameObject("GlobalObjectInWorldManager", typeof(GlobalObjectInWorldManager));
                // The brand name's own canvas, which the screenshot camera renders for the drone.
                new GameObject("Screenshot", typeof(RectTransform), typeof(Canvas), typeof(Screenshot));
                // Holds the grid cell prefab that SetGridFloor lays over a space's grid floor.
                new GameObject("PutFloorOnGridMgr", typeof(PutFloorOnGridMgr));
                // A water surface, tagged Water on the water layer, that puts itself just above the basin it lies in.
                var water = new GameObject("Water");
                water.transform.position = new Vector3(300f, 0f, 0f);
                Parts.Child(water, "WaterSurface", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(WaterMesh));

                var network = new GameObject("NetworkManager");
                network.SetActive(false);
                var manager = network.AddComponent<MyNetworkManager>();
                manager.authenticator = network.AddComponent<ChatAuthenticator>();
                manager.playerPrefab = Resources.Load<GameObject>("MirrorPlayer");
                // A dedicated server's scene also starts the server from StreamingAssets/config.txt.
                if (o.Mode == "server") network.AddComponent<MirrorServerConfig>();
                network.SetActive(true);
                new GameObject("MyNetworkServer", typeof(NetworkIdentity), typeof(MyNetworkServer));
                new GameObject("BattleMgr", typeof(NetworkIdentity), typeof(BattleMgr));

                var mapsMgr = new GameObject("PlayerMapsMgr");
                mapsMgr.SetActive(false);
                mapsMgr.AddComponent<PlayerMapsMgr>().georeferenceObj = georeference;
                mapsMgr.SetActive(true);
                // The main HUD stands in the map scene from the start.
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);
            };
            SceneManager.Register("PlayerMaps", map);
            SceneManager.Register("PlayerMapsMapBox", map);
        }

        /// <summary>The player prefab: MirrorPlayer with the children and components that its code looks up.</summary>
        static GameObject MirrorPlayerPrefab()
        {
            var player = new GameObject("MirrorPlayer", typeof(NetworkIdentity), typeof(Rigidbody), typeof(CapsuleCollider),
                typeof(CharacterController), typeof(Animator), typeof(NetworkAnimator), typeof(NetPlayerControl), typeof(DroneMovement),
                typeof(DronePropelers), typeof(WarjetController), typeof(HoverThrusters), typeof(PlayerVehicleController),
                typeof(DriveDragonManager_Elvinix), typeof(PlayerGameController));
            // The player's layer, which the ground probes under a treasure chest look through.
            player.layer = 8;
            // One child per movement mode; the drone comes first (OnStartLocalPlayer takes child 0 as the current mode),
            // the others start hidden until their mode is switched on.
            GameObject Mode(string name, Type script)
            {
                var child = script == null ? new GameObject(name) : new GameObject(name, script);
                child.transform.SetParent(player.transform, false);
                child.SetActive(name == ConstDef.FlyModeGameObjetName);
                return child;
            }
            var fly = Mode(ConstDef.FlyModeGameObjetName, null);
            var drone = new GameObject("Drone", typeof(MeshFilter), typeof(MeshRenderer));
            drone.transform.SetParent(fly.transform, false);
            var dragon = Mode("DriveDragon", typeof(DriveDragon));
            var car = Mode("DriveCar", typeof(DriveCar));
            var warjet = Mode("DriveWarjet", typeof(DriveWarjet));
            var helicopter = Mode("DriveHelicopter", typeof(DriveHelicopter));
            foreach (string child in new[] { "Body", "Child Point" }) new GameObject(child).transform.SetParent(player.transform, false);
            var nameTag = new GameObject("playerNameTf");
            nameTag.transform.SetParent(player.transform, false);
            new GameObject("Name", typeof(TextMesh)).transform.SetParent(nameTag.transform, false);

            var mirrorPlayer = player.AddComponent<MirrorPlayer>();
            mirrorPlayer.playerNameTf = nameTag.transform;
            mirrorPlayer.droneObj = drone;
            mirrorPlayer.currentFlyPlayer = fly;
            mirrorPlayer.currentDriveDragon = dragon;
            mirrorPlayer.currentDriveCar = car;
            mirrorPlayer.currentDriveWarjet = warjet;
            mirrorPlayer.currentDriveHelicopter = helicopter;
            mirrorPlayer.currPlayerStateObj = fly;
            mirrorPlayer.rigidbody = player.GetComponent<Rigidbody>();
            mirrorPlayer.capsuleCollider = player.GetComponent<CapsuleCollider>();
            mirrorPlayer.netPlayerControl = player.GetComponent<NetPlayerControl>();
            mirrorPlayer.playerVehicleController = player.GetComponent<PlayerVehicleController>();
            mirrorPlayer.warjetController = player.GetComponent<WarjetController>();
            mirrorPlayer.hoverThrusters = player.GetComponent<HoverThrusters>();
            // Made at run time: the avatar and its clones, the car controller, the lon/lat point, the entered space.
            Placeholders.LeaveEmpty(mirrorPlayer, "currentRunPlayer", "clonePlayerObj", "rCCP_CarController", "playerLonLatPointObj", "spaceObj");

            var driveCar = car.GetComponent<DriveCar>();
            driveCar.hoverThrusters = player.GetComponent<HoverThrusters>();
            driveCar.rigbody = player.GetComponent<Rigidbody>();
            driveCar.capsuleCollider = player.GetComponent<CapsuleCollider>();
            // The car's body, its parts and the driver clone come with the car; the local player is found in Update.
            Placeholders.LeaveEmpty(driveCar, "rCCP_CarController", "bodyObj", "clonePlayerObj", "player", "carCtrl");
            Placeholders.LeaveEmpty(helicopter.GetComponent<DriveHelicopter>(), "clonePlayerObj", "player");
            Placeholders.LeaveEmpty(warjet.GetComponent<DriveWarjet>(), "bodyObj");
            // The dragon flies the player itself; its manager stays off until the dragon mode turns it on.
            var dragonManager = player.GetComponent<DriveDragonManager_Elvinix>();
            dragonManager.player = player.transform;
            dragonManager.playerMovement = player.GetComponent<CharacterController>();
            dragonManager.enabled = false;
            // The single-player avatar control stays off (NetPlayerControl walks this player); its trigger zones
            // (NPC, treasure, coin, elevator, water) still hear the player's contacts, as Unity tells disabled scripts.
            player.AddComponent<LocalPlayerControl>().enabled = false;
            player.AddComponent<FrameRateLabel>();
            return player;
        }

        /// <summary>The name plate: its container fades through a CanvasGroup.</summary>
        static GameObject PlayerUIScreenPrefab()
        {
            var plate = new GameObject("PlayerUIScreen", typeof(PlayerUIScreen));
            var container = new GameObject("rectContainerTf", typeof(RectTransform), typeof(CanvasGroup));
            container.transform.SetParent(plate.transform, false);
            plate.GetComponent<PlayerUIScreen>().rectContainerTf = (RectTransform)container.transform;
            return plate;
        }
    }

    /// <summary>
    /// Places the frame-rate label (SceneStats) in the map scene once the local player exists, as SceneStats binds
    /// that player on its first frame; a dedicated server has no local player and so no label.
    /// </summary>
    public class FrameRateLabel : NetworkBehaviour
    {
        public override void OnStartLocalPlayer()
        {
            // Its labels are filled as a scene's are.
            using (EngineLoop.DeferAwake(true)) new GameObject("SceneStats", typeof(RectTransform), typeof(Canvas), typeof(SceneStats));
        }
    }

    /// <summary>Stands in for the login panel's sign-in in host mode: loads the map scene as the panel would.</summary>
    public class HostLogin : MonoBehaviour
    {
        /// <summary>
        /// The sign-in's answer: the account's id, the sample data's player 1 whose spaces and objects these are, and
        /// the page's parameters naming the signed-in user's avatar model (GameStart.Awake reads them as "userId;model").
        /// </summary>
        public static void SignIn()
        {
            GameStart.CurrentUserId = "1";
            GameStart.AvatarSkin = GameStart.CurrentUserId + ";" + GameStart.CurrrentPlayerModleName;
        }

        void Start()
        {
            SignIn();
            SceneManager.LoadScene(GameStart.isMapbox ? "PlayerMapsMapBox" : "PlayerMaps");
        }
    }
}
