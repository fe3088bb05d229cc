// The prefabs of the player's avatar and vehicles, and of the HUD parts and panels that switch them, with the
// contents the code reads beyond their own fields. Every other serialized field gets its blank placeholder as usual.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Start.Parts;

namespace Start
{
    public static class PlayerPrefabs
    {
        static readonly string[] carNames = { "BMWRigged", "LamboYRigged", "NissanBlueR", "TeslaRedR", "ViperRigged", "VisionAVTR" };

        public static void Register()
        {
            Resources.PrefabBuilders[GameStart.CurrrentPlayerModleName] = () => Avatar(GameStart.CurrrentPlayerModleName);
            foreach (string name in carNames)
                Resources.PrefabBuilders[name] = () => new GameObject(name, typeof(CarCtrl));
            Resources.PrefabBuilders["Helicopter-01"] = () => new GameObject("Helicopter-01", typeof(HelicopterCtrl));
            Resources.PrefabBuilders["Warjet"] = () => Warjet("Warjet");
            // The probe dropped where the ground is double-clicked.
            Resources.PrefabBuilders["DropDetect"] = () => new GameObject("DropDetect", typeof(Rigidbody), typeof(SphereCollider));
            Resources.PrefabBuilders["UI/UIMain"] = Main;
            Resources.PrefabBuilders["UI/UISelectVehicle"] = SelectVehicle;
            Resources.PrefabBuilders["UI/UISelectCar"] = SelectCar;
        }

        static Button NewButton(GameObject parent, string name) => UIChild(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();

        /// <summary>The avatar skin: an animated model with its skinned mesh and its superhero flight (cape and wind zone).</summary>
        static GameObject Avatar(string name)
        {
            var avatar = new GameObject(name, typeof(Animator), typeof(PlayerFly));
            Child(avatar, "Body", typeof(SkinnedMeshRenderer));
            // The player it flies and the animator are handed over when the avatar is put on.
            Placeholders.LeaveEmpty(avatar.GetComponent<PlayerFly>(), "player", "target", "animator");
            return avatar;
        }

        /// <summary>A warjet: its shoot point (child 0) and hot-flame bomb point (child 1).</summary>
        static GameObject Warjet(string name)
        {
            var jet = new GameObject(name);
            foreach (string child in new[] { "ShootPoint", "HotFlameBombPoint" }) Child(jet, child);
            return jet;
        }

        /// <summary>
        /// The HUD: the drone-overlook button's child 1 is the image shown while the overlook is off; the settings bar
        /// (volume, info-panel switch with its "Hide" mark, free camera); the vehicle and car pickers' buttons.
        /// </summary>
        static GameObject Main()
        {
            var panel = new GameObject("UIMain", typeof(RectTransform), typeof(UIMain));
            var ui = panel.GetComponent<UIMain>();
            ui.btnDroneOverlook = NewButton(panel, "btnDroneOverlook");
            foreach (string child in new[] { "Icon", "Off" }) UIChild(ui.btnDroneOverlook.gameObject, child, typeof(Image));
            // The show-player button's second child is its "player shown" mark (PlayerMapsMgr scales it when an object is picked).
            ui.btnShowOrHidePlayer = NewButton(panel, "btnShowOrHidePlayer");
            foreach (string child in new[] { "Icon", "Shown" }) UIChild(ui.btnShowOrHidePlayer.gameObject, child, typeof(Image));
            var settings = UIChild(panel, "SettingsWin", typeof(SettingsWin)).GetComponent<SettingsWin>();
            settings.btnDescribeSwitch = NewButton(settings.gameObject, "btnDescribeSwitch");
            UIChild(settings.btnDescribeSwitch.gameObject, "Hide", typeof(Image));
            // The local player is found in Update.
            Placeholders.LeaveEmpty(settings, "player");
            return panel;
        }

        /// <summary>Vehicle tabs, each with its page of VehicleItem buttons.</summary>
        static GameObject SelectVehicle()
        {
            var panel = new GameObject("UISelectVehicle", typeof(RectTransform), typeof(UISelectVehicle));
            var ui = panel.GetComponent<UISelectVehicle>();
            ui.scrollRect = UIChild(panel, "scrollRect", typeof(ScrollRect)).GetComponent<ScrollRect>();
            var group = UIChild(panel, "TabGroup", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            var types = (VehicleType[])Enum.GetValues(typeof(VehicleType));
            ui.vehicleTypeToggles = new Toggle[types.Length];
            ui.vehicleContentObjs = new GameObject[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                var toggle = UIChild(group.gameObject, "Toggle_" + types[i], typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
                toggle.isOn = i == 0;
                toggle.group = group;
                ui.vehicleTypeToggles[i] = toggle;
                var page = UIChild(ui.scrollRect.gameObject, types[i] + "Content");
                ui.vehicleContentObjs[i] = page;
                string[] names = types[i] == VehicleType.Car ? carNames
                    : new[] { types[i] == VehicleType.Helicopter ? "Helicopter-01" : types[i].ToString() };
                foreach (string name in names)
                {
                    var item = UIChild(page, types[i] + "_" + name, typeof(VehicleItem)).GetComponent<VehicleItem>();
                    item.vehicleType = types[i];
                    item.vehicleName = name;
                    item.btnSelectVehicle = NewButton(item.gameObject, "btnSelectVehicle");
                }
            }
            ui.scrollRect.content = (RectTransform)ui.vehicleContentObjs[0].transform;
            return panel;
        }

        /// <summary>One toggle per car, named "Car_{model}" as the panel parses it, in one group.</summary>
        static GameObject SelectCar()
        {
            var panel = new GameObject("UISelectCar", typeof(RectTransform), typeof(UISelectCar));
            var ui = panel.GetComponent<UISelectCar>();
            ui.toggleGroup = UIChild(panel, "toggleGroup", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            ui.carsToggles = Array.ConvertAll(carNames, name =>
            {
                var toggle = UIChild(ui.toggleGroup.gameObject, "Car_" + name, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
                toggle.group = ui.toggleGroup;
                return toggle;
            });
            return panel;
        }
    }
}
