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
            LocalData.isHost = o.Mode == "host";
            LocalData.isServer = o.Mode == "server";
            LocalData.isClient = false;

            SceneManager.Register("Login", () =>
            {
                // GameMgr lives on the GameStart object, which GameStart keeps across scenes.
                new GameObject("GameStart", typeof(GameStart), typeof(NetworkIdentity), typeof(GameMgr));
                // What the login panel does once a host signs in: load the map scene.
                if (o.Mode == "host") new GameObject("HostLogin", typeof(HostLogin));
            });
            Action map = () =>
            {
                var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(CesiumGlobeAnchor),
                    typeof(DroneCamera), typeof(ThirdPersonCamera.CameraController), typeof(ThirdPersonCamera.FreeForm), typeof(CamFollowPlayer));
                camera.tag = "MainCamera";
                camera.GetComponent<CamFollowPlayer>().enabled = false;

                var georeference = new GameObject("CesiumGeoreference", typeof(CesiumGeoreference));
                string[] latLng = GameStart.InitCoordinate.Split(',');
                georeference.GetComponent<CesiumGeoreference>().SetOriginLongitudeLatitudeHeight(
                    double.Parse(latLng[1], System.Globalization.CultureInfo.InvariantCulture),
                    double.Parse(latLng[0], System.Globalization.CultureInfo.InvariantCulture), 0);
                new GameObject("SpaceParent");
                new GameObject("RuntimeSceneComponent", typeof(Battlehub.RTHandles.RuntimeSceneComponent));
                new GameObject("GlobalObjectInWorldManager", typeof(GlobalObjectInWorldManager));
                new GameObject("Screenshot", typeof(Screenshot));

                var network = new GameObject("NetworkManager");
                network.SetActive(false);
                var manager = network.AddComponent<MyNetworkManager>();
                manager.authenticator = network.AddComponent<ChatAuthenticator>();
                manager.playerPrefab = Resources.Load<GameObject>("MirrorPlayer");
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
                typeof(DriveDragonManager_Elvinix));
            foreach (string child in new[] { "Body", "Child Point" }) new GameObject(child).transform.SetParent(player.transform, false);
            var nameTag = new GameObject("playerNameTf");
            nameTag.transform.SetParent(player.transform, false);
            new GameObject("Name", typeof(TextMesh)).transform.SetParent(nameTag.transform, false);
            // One child per movement mode, each carrying its script.
            GameObject Mode(string name, Type script)
            {
                var child = new GameObject(name, script);
                child.transform.SetParent(player.transform, false);
                return child;
            }
            var fly = Mode("PlayerFly", typeof(PlayerFly));
            var drone = new GameObject("Drone", typeof(MeshFilter), typeof(MeshRenderer));
            drone.transform.SetParent(fly.transform, false);
            var mirrorPlayer = player.AddComponent<MirrorPlayer>();
            mirrorPlayer.playerNameTf = nameTag.transform;
            mirrorPlayer.droneObj = drone;
            mirrorPlayer.currentFlyPlayer = fly;
            mirrorPlayer.currentDriveDragon = Mode("DriveDragon", typeof(DriveDragon));
            mirrorPlayer.currentDriveCar = Mode("DriveCar", typeof(DriveCar));
            mirrorPlayer.currentDriveWarjet = Mode("DriveWarjet", typeof(DriveWarjet));
            mirrorPlayer.currentDriveHelicopter = Mode("DriveHelicopter", typeof(DriveHelicopter));
            return player;
        }
    }

    /// <summary>Stands in for the login panel's sign-in in host mode: loads the map scene as the panel would.</summary>
    public class HostLogin : MonoBehaviour
    {
        void Start()
        {
            SceneManager.LoadScene(GameStart.isMapbox ? "PlayerMapsMapBox" : "PlayerMaps");
        }
    }
}
