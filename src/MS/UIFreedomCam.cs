/*
 * Moves the local player into a free-roaming camera and back again. Open reads the player's
 * Transform and MirrorPlayer from its arguments and turns off the camera and movement components
 * that belong to the player's current state string. It then enables FreedomCam and sets the
 * freedom-cam, state-switch, other-interaction and control flags, both locally and through the
 * MirrorPlayer's commands. OnDisable reads the state string again and turns the same components
 * back on. It reopens the state's controller UI where one exists and puts each flag back.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyRoads3Dv3;
using MS.Truck8x8;
using DapperDino.UMA.Examples;
using ShipAndYacht;
using ShipDefender;
using Starter.ShooterGame;
using USRR.DemoVehicle;
using Wilberforce;
using ZergRush.Alive;
using Dream;
using MS.Net;

namespace MS
{
    public class UIFreedomCam : UIBase
    {
        public Button btnReturn;
        public Transform player;
        public MirrorPlayer mirrorPlayer;

        protected override void Awake()
        {
            base.Awake();

            // Returning closes this panel and reopens the main, chat and 3D container UIs.
            btnReturn.onClick.AddListener(()=>
            {
                AudioMgr.Ins.PlayClickAudio("Close");
                SingletonMono<UIMgr>.Ins.Close(UIType.UIFreedomCam);
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIChat);
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIContainer3D);
            });
        }

        public override void Open(params object[] args)
        {
            base.Open(args);
            // Arguments are positional: SettingsWin passes the Transform first and the
            // MirrorPlayer second. A wrong type gives null through as, and a null MirrorPlayer
            // throws on the log line below.
            player = args[0] as Transform;
            mirrorPlayer = args[1] as MirrorPlayer;
            Debugger.Log("mirrorPlayer.currPlayerState ========" + mirrorPlayer.currPlayerState);

            // Each state string has its own branch. A state that matches none of them gets only
            // the FreedomCam and flag changes further down.
            if(mirrorPlayer.currPlayerState == "Fly")
            {
                Camera.main.GetComponent<DroneCamera>().enabled = false;
                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                player.GetComponent<DroneMovement>().enabled = false;
                player.GetComponent<DronePropelers>().enabled = false;
                // A kinematic body is no longer moved by physics while the camera roams. OnDisable
                // turns this back off for the same state.
                mirrorPlayer.rigidbody.isKinematic = true;
            }

            if (mirrorPlayer.currPlayerState == "Run")
            {
                Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
                mirrorPlayer.rigidbody.isKinematic = true;

            }

            if (mirrorPlayer.currPlayerState == "Car")
            {
                // isRunState picks which drive is paused: either the RCCP car controller together
                // with a frozen body, or only the hover thrusters with the body left as it is.
                if(player.GetComponent<PlayerVehicleController>().isRunState)
                {
                    mirrorPlayer.rigidbody.isKinematic = true;
                    player.GetComponent<RCCP_CarController>().enabled = false;
                }
                else
                {
                    player.GetComponent<HoverThrusters>().enabled = false;
                }
                Camera.main.GetComponent<CamFollowPlayer>().enabled = false;

            }

            // Helicopter and warjet only lose the follow camera; their bodies are not made
            // kinematic.
            if (mirrorPlayer.currPlayerState == "Helicopter" || mirrorPlayer.currPlayerState == "Warjet")
            {
                Camera.main.GetComponent<CamFollowPlayer>().enabled = false;

            }

            Camera.main.GetComponent<FreedomCam>().enabled = true;

            // Each flag is set on the local object and also sent to the server through a Cmd call.
            // The freedom-cam flag is paired with the superhero fly mode command.
            mirrorPlayer.NetworkisFreedomCamMode = true;

            mirrorPlayer.CmdSetSuperheroFlyModeBool(true);

            // OnDisable undoes the branch that matches currPlayerState at that moment, so the
            // restore lines up only if the state is the same one Open saw. This flag is cleared
            // here and set again there.
            mirrorPlayer.NetworkisCanSwitchPlayerState = false;
            mirrorPlayer.CmdSetCanSwitchPlayerStateBool(false);

            mirrorPlayer.NetworkisOtherInterac = true;
            mirrorPlayer.CmdSetOtherInteracBool(true);

            mirrorPlayer.NetworkisCanCtrlUser = false;
            mirrorPlayer.CmdSetCanCtrlUserBool(false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Mirrors Open branch by branch, so player and mirrorPlayer must still hold the
            // objects Open received.
            if (mirrorPlayer.currPlayerState == "Fly")
            {
                Camera.main.GetComponent<DroneCamera>().enabled = true;
                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                // The drone camera is pointed back at this player's object as its drone.
                Camera.main.GetComponent<DroneCamera>().ourDrone = player.gameObject;
                player.GetComponent<DroneMovement>().enabled = true;
                player.GetComponent<DronePropelers>().enabled = true;
                mirrorPlayer.rigidbody.isKinematic = false;

            }

            if (mirrorPlayer.currPlayerState == "Run")
            {
                Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                mirrorPlayer.rigidbody.isKinematic = false;

            }

            if (mirrorPlayer.currPlayerState == "Car")
            {
                if (player.GetComponent<PlayerVehicleController>().isRunState)
                {
                    mirrorPlayer.rigidbody.isKinematic = false;
                    player.GetComponent<RCCP_CarController>().enabled = true;
                }
                else
                {
                    player.GetComponent<HoverThrusters>().enabled = true;
                }

                Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
                // Vehicle states also reopen their controller UI; Fly and Run reopen none here.
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UICarController);
            }

            if (mirrorPlayer.currPlayerState == "Helicopter")
            {
                Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIHelicopterController);
            }

            if (mirrorPlayer.currPlayerState == "Warjet")
            {
                Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIWarjetController);
            }

            Camera.main.GetComponent<FreedomCam>().enabled = false;

            // Each flag is set back to the opposite of the value Open gave it, locally and through
            // the commands.
            mirrorPlayer.NetworkisFreedomCamMode = false;

            mirrorPlayer.CmdSetSuperheroFlyModeBool(false);

            mirrorPlayer.NetworkisCanSwitchPlayerState = true;
            mirrorPlayer.CmdSetCanSwitchPlayerStateBool(true);

            mirrorPlayer.NetworkisOtherInterac = false;
            mirrorPlayer.CmdSetOtherInteracBool(false);

            mirrorPlayer.NetworkisCanCtrlUser = true;
            mirrorPlayer.CmdSetCanCtrlUserBool(true);

        }
    }
}
