using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mirror;
using MS;
using Newtonsoft.Json.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        static bool Logged(int from, string text) => WorldTests.Logged(from, text);

        static int Errors(int from) { lock (Debug.Lines) return Debug.Lines.Skip(from).Count(l => l.Contains("conncet error")); }

        /// <summary>Runs until the local player is placed and handed back control (IEReControlPlayer's last step).</summary>
        static MirrorPlayer BootHost(int from)
        {
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "GameStart.CurrentSpaceId========"), 15));
            return PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
        }

        /// <summary>The desktop prefix of a deep link, as PlayerMapsMgr.AutoTransferAddress checks it (its first "Word:" literal).</summary>
        static string LinkPrefix()
        {
            MethodInfo m = typeof(PlayerMapsMgr).GetMethod("AutoTransferAddress", BindingFlags.Instance | BindingFlags.NonPublic);
            byte[] il = m.GetMethodBody().GetILAsByteArray();
            for (int i = 0; i + 4 < il.Length; i++)
            {
                if (il[i] != 0x72) continue; // ldstr
                string s;
                try { s = m.Module.ResolveString(BitConverter.ToInt32(il, i + 1)); } catch (ArgumentException) { continue; }
                if (s.Length > 1 && s.EndsWith(":") && s.TrimEnd(':').All(char.IsLetter)) return s;
            }
            throw new InvalidOperationException("no link prefix");
        }

        [Fact]
        public void GameStartAwakeSetsSessionDefaults()
        {
            GameStart.GroundModelNames.Clear();
            GameStart.INSTANCE = null;
            World.Start();

            Assert.Equal(GameStart.InitCoordinate, LocalINIReader.CustomLatLng);
            Assert.Equal(new[] { "00018-Countryside Slope", "00019-City Slope" }, GameStart.GroundModelNames.ToArray());
            Assert.NotNull(GameStart.INSTANCE);
        }

        // B1: host mode: the player spawns, its Commands and timers run, it is placed, and the saved mode comes back.
        [Fact]
        public void HostStartSpawnsPlacesAndRestoresSavedMode()
        {
            World.Start();
            PlayerPrefs.SetString(LocalData.currPlayerStatePre, "PlayerRun");
            int from = Debug.Lines.Count;
            // The host's player spawns on a later update than the start of the host, and shows its loading state.
            Assert.True(EngineLoop.RunUntil(() => Mirror.NetworkServer.active, 5));
            Assert.True(PlayerRolesMaster.Ins.localPlayer == null);
            EngineLoop.Frame();
            Assert.True(PlayerRolesMaster.Ins.localPlayer != null);
            Assert.True(PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().isLoading);
            MirrorPlayer player = BootHost(from);

            Assert.True(player.isLocalPlayer);
            Assert.Equal(player.transform, PlayerRolesMaster.Ins.localPlayer);
            // The Commands of OnStartLocalPlayer and of the hand-back reached the server object.
            Assert.Equal(GameStart.CurrentUserId, player.serverUserId);
            Assert.Equal("PlayerRun", player.playerCurrState);
            Assert.True(player.isCanCtrlUser);
            Assert.False(player.isOtherInterac);
            Assert.False(player.isLoading);
            Assert.True(player.isStartDetectPlayerPos);
            // Once loading is over, the 5 s timer asks for the nearby spaces and the stand-in backend answers.
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "IECreatePlayerAroundSpaceObjs==========respText{\"status\":200"), 6));
            Assert.True(Logged(from, "GetPlayerAroundSpacesData:"));
            // Placed, shown again and handed back, then switched to the saved mode once.
            Assert.Equal(Vector3.one, player.transform.localScale);
            Assert.True(LocalData.isCanCtrlUser);
            Assert.False(LocalData.isLoading);
            Assert.False(LocalData.isAutoSwitchPlayerState);
            Assert.True(Logged(from, "PlayerPrefs  currPlayerState========PlayerRun"));
            Assert.Same(player.currentRunPlayer, player.currPlayerStateObj);
            Assert.True(player.currentRunPlayer.activeSelf);
            Assert.False(player.currentFlyPlayer.activeSelf);
        }

        [Fact]
        public void WithoutSavedModeThePlayerStaysInFlight()
        {
            World.Start();
            int from = Debug.Lines.Count;
            MirrorPlayer player = BootHost(from);

            Assert.True(Logged(from, "PlayerPrefs  currPlayerState========Fly"));
            Assert.Same(player.currentFlyPlayer, player.currPlayerStateObj);
            Assert.True(player.currentFlyPlayer.activeSelf);
        }

        // B2: server mode: the Login scene loads the map, the server starts from config.txt with no local player.
        [Fact]
        public void ServerModeStartsTheServerFromTheConfig()
        {
            World.Start(mode: "server");
            Assert.True(EngineLoop.RunUntil(() => MyNetworkServer.Ins != null && NetworkServer.active, 3));
            EngineLoop.RunSeconds(0.5f);

            Assert.Equal("PlayerMaps", SceneMgr.Ins.GetCurrSceneName());
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MirrorServerConfig>());
            Assert.Equal("127.0.0.1", MyNetworkManager.Ins.networkAddress);
            Assert.Equal(NetworkManagerMode.ServerOnly, MyNetworkManager.Ins.mode);
            Assert.Null(NetworkServer.localConnection);
            Assert.Null(PlayerRolesMaster.Ins.localPlayer);
            Assert.Null(UIMgr.Ins.GetUI<UILogin>());
            // The lottery poll comes round on the server and restarts its timer; the winner's ClientRpc runs on
            // clients only, so the server opens no lottery panel.
            lock (Backend.Program.Store.Gate)
                Backend.Program.Store.LotteryPending.Add(new JObject { ["userId"] = "2", ["spaceId"] = "HBR001" });
            MyNetworkServer.Ins.currDetectLotteryTime = 29.99f;
            EngineLoop.RunFrames(2);
            Assert.InRange(MyNetworkServer.Ins.currDetectLotteryTime, 0f, 0.1f);
            EngineLoop.RunSeconds(1);
            lock (Backend.Program.Store.Gate) Assert.Empty(Backend.Program.Store.LotteryPending);
            Assert.Null(UIMgr.Ins.GetUI<UILottery>());
        }

        // B3: a client with no server keeps failing and retries every 3 s; once a server is up it connects;
        // a disconnect closes the vehicle panels.
        [Fact]
        public void ClientRetriesUntilConnectedAndCleansUpOnDisconnect()
        {
            World.Start(mode: "client");
            int from = Debug.Lines.Count;
            UIDriver.Click("UIMgr/Canvas/Main2D/UILogin/btnLogin");
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "Error: conncet error = Refused"), 3));
            int errors = Errors(from);
            EngineLoop.RunSeconds(3.1f);
            Assert.Equal(errors + 1, Errors(from));
            Assert.True(Logged(from, "OnClientDisconnect"));
            Assert.False(MyNetworkManager.Ins.isClientConnected);

            // A server comes up at the configured address: the next retry joins it and the player spawns.
            MyNetworkManager.Ins.StartServer();
            Assert.True(EngineLoop.RunUntil(() => MyNetworkManager.Ins.isClientConnected, 3.5f));
            Assert.True(EngineLoop.RunUntil(() => PlayerRolesMaster.Ins.localPlayer != null, 1));

            UIMgr.Ins.Open2DUI(UIType.UICarController);
            NetworkClient.Disconnect();
            Assert.False(MyNetworkManager.Ins.isClientConnected);
            Assert.False(UIMgr.Ins.GetUI<UICarController>().IsOpen);
        }

        // B4: a second player leaves: the server forgets its name, reports the leave to the backend and drops its player.
        [Fact]
        public void ServerReportsAPlayersLeave()
        {
            World.Start();
            BootHost(Debug.Lines.Count);
            string name = "Guest_Skin02_" + DateTime.Now;
            // What the authenticator keeps for that client.
            ChatAuthenticator.playerNamesAndSkinCodes.Add(name);
            NetworkConnectionToClient conn = NetworkServer.SimulateRemoteClient(name);
            Assert.True(EngineLoop.RunUntil(() => conn.identity != null, 1));
            MirrorPlayer remote = conn.identity.GetComponent<MirrorPlayer>();
            remote.CmdSetUserId("2");
            remote.CmdSetSessionId("1");
            // It has joined a battle team.
            PlayerGameController team = remote.GetComponent<PlayerGameController>();
            team.CmdSetCampName("Camp1");
            team.CmdSetOnlineBattlePlayerName_Camp("Guest_Camp1");
            int campOne = BattleMgr.Ins.campOnePlayersCount;
            lock (Backend.Program.Store.Gate) Backend.Program.Store.Presence["2"] = "HBR001";
            int from = Debug.Lines.Count;

            conn.Disconnect();

            Assert.DoesNotContain(name, ChatAuthenticator.playerNamesAndSkinCodes);
            Assert.True(Logged(from, "(Server) PlayerLeftSpace:2"));
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "(Server) Player left space success!"), 3));
            lock (Backend.Program.Store.Gate) Assert.False(Backend.Program.Store.Presence.ContainsKey("2"));
            Assert.False(BattleMgr.Ins.onlineBattlePlayerDatasDict.ContainsKey("2"));
            Assert.DoesNotContain("Guest_Camp1", BattleMgr.Ins.campPlayerNamesDict["Camp1"]);
            Assert.Equal(campOne - 1, BattleMgr.Ins.campOnePlayersCount);
            Assert.True(remote == null);
            Assert.False(NetworkServer.connections.ContainsKey(conn.connectionId));
        }

        [Fact]
        public void AConnectionWithoutAPlayerLeavesWithoutAReport()
        {
            World.Start();
            BootHost(Debug.Lines.Count);
            string name = "Watcher_Skin01_" + DateTime.Now;
            ChatAuthenticator.playerNamesAndSkinCodes.Add(name);
            NetworkConnectionToClient conn = NetworkServer.SimulateRemoteClient(name, addPlayer: false);
            int from = Debug.Lines.Count;

            conn.Disconnect();
            EngineLoop.RunSeconds(1);

            Assert.DoesNotContain(name, ChatAuthenticator.playerNamesAndSkinCodes);
            Assert.False(Logged(from, "(Server) PlayerLeftSpace"));
        }

        // B5: the server's lottery poll finds a winner; every client stores the name and shows the lottery panel.
        [Fact]
        public void LotteryWinnerIsBroadcastAndShown()
        {
            World.Start();
            BootHost(Debug.Lines.Count);
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "A tip");
            lock (Backend.Program.Store.Gate)
                Backend.Program.Store.LotteryPending.Add(new JObject { ["userId"] = "2", ["spaceId"] = "HBR001" });

            MyNetworkServer.Ins.currDetectLotteryTime = 29.99f;
            Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UILottery>() != null && UIMgr.Ins.GetUI<UILottery>().IsOpen, 3));

            Assert.Equal("Player Two", NetData.winningLotteryPlayerName);
            Assert.Equal("Player Two", UIMgr.Ins.GetUI<UILottery>().txtWinningPlayerName.text);
            Assert.False(UIMgr.Ins.GetUI<UIAnimTip2D>().IsOpen);
            UIDriver.Click("UIMgr/Canvas/Pop2D/UILottery/btnClose");
            Assert.False(UIMgr.Ins.GetUI<UILottery>().IsOpen);
        }

        [Fact]
        public void ADrawWithoutAWinnerShowsNothing()
        {
            World.Start();
            BootHost(Debug.Lines.Count);
            NetData.winningLotteryPlayerName = null;
            lock (Backend.Program.Store.Gate) Backend.Program.Store.LotteryPending.Clear();

            MyNetworkServer.Ins.currDetectLotteryTime = 29.99f;
            EngineLoop.RunSeconds(1);

            Assert.Null(UIMgr.Ins.GetUI<UILottery>());
            Assert.Null(NetData.winningLotteryPlayerName);
        }

        // B6: a deep link with a space id jumps to that space's place once the player is placed, on foot too.
        [Fact]
        public void DeepLinkToASpaceFliesThere()
        {
            World.Start();
            PlayerPrefs.SetString(LocalData.currPlayerStatePre, "PlayerRun");
            GameStart.CurrentSpaceId = LinkPrefix() + "FAR003";
            int from = Debug.Lines.Count;
            MirrorPlayer player = BootHost(from);

            Assert.True(EngineLoop.RunUntil(() => Logged(from, "Fly to place: "), 2));
            Assert.True(Logged(from, "Fly to place: 2.2945,48.8584,0"));
            Assert.Equal("", GameStart.CurrentSpaceId);
            // The walker is there and the camera behind it.
            EngineLoop.RunSeconds(2);
            Assert.True(player.currentRunPlayer.activeSelf);
            double3 place = Camera.main.GetComponent<CesiumForUnity.CesiumGlobeAnchor>().longitudeLatitudeHeight;
            Assert.InRange(place.x, 2.2943, 2.2947);
            Assert.InRange(place.y, 48.8582, 48.8586);
            Assert.True(Vector3.Distance(player.transform.position, Camera.main.transform.position) < 10);
        }

        [Fact]
        public void DeepLinkBranches()
        {
            // A place "a,b" is sent as "b,a,100": the handler reads latitude first, so it flies to longitude a, latitude b.
            World.Start();
            GameStart.CurrentSpaceId = LinkPrefix() + "-74.05,40.71";
            int from = Debug.Lines.Count;
            BootHost(from);
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "Fly to place: "), 2));
            Assert.True(Logged(from, "Fly to place: -74.05,40.71,100"));
            Assert.Equal("", GameStart.CurrentSpaceId);

            // An unknown space id is reported and dropped.
            World.Start();
            GameStart.CurrentSpaceId = LinkPrefix() + "ZZZ999";
            from = Debug.Lines.Count;
            BootHost(from);
            Assert.True(EngineLoop.RunUntil(() => Logged(from, "Space ID is incorrect or not exist."), 2));
            Assert.False(Logged(from, "Fly to place: "));
            Assert.Equal("", GameStart.CurrentSpaceId);

            // Text without the prefix is no link: nothing happens and it stays.
            World.Start();
            GameStart.CurrentSpaceId = "HBR001";
            from = Debug.Lines.Count;
            BootHost(from);
            EngineLoop.RunSeconds(1);
            Assert.False(Logged(from, "messageData ======="));
            Assert.False(Logged(from, "Fly to place: "));
            Assert.Equal("HBR001", GameStart.CurrentSpaceId);
        }

        // B7: emoji table and quiz loaded at GameMgr.Awake; the download queue is dispatched; far objects are culled
        // every 5 s; quitting deletes the user's download folder.
        [Fact]
        public void GameMgrLoadsTablesDispatchesDownloadsCullsAndCleansUp()
        {
            World.Start();
            GameMgr mgr = GameMgr.Ins;
            Assert.Equal("😀", mgr.emojiConfigDict["smile"]);
            Assert.False(mgr.emojiConfigDict.ContainsKey("key"));
            Assert.True(EngineLoop.RunUntil(() => NetData.serverAnswerQuestList.Count > 0, 1));
            Assert.Equal("Atlantic", NetData.serverAnswerQuestList[0].answer);
            BootHost(Debug.Lines.Count);

            // A finished download's callback runs from the queue and the entry leaves it.
            string save = Path.Combine(Application.persistentDataPath, "downloads", "harbor.png");
            var download = new DownloadFile(GameStart.BaseURI + "/api/v1/game/editor/material/download?id=100101&thumbnail=False", save);
            DownloadFile done = null;
            download.completeCallback = d => done = d;
            download.Load();
            mgr.loadingFilesDict.Add("harbor.png", download);
            Assert.True(EngineLoop.RunUntil(() => done != null, 3));
            Assert.True(done.isSuccess);
            Assert.True(File.Exists(save));
            Assert.False(mgr.loadingFilesDict.ContainsKey("harbor.png"));

            // A placed object 10 km or more from the camera is hidden at the next 5 s check.
            var target = new GameObject("FarObject");
            var cube = new GameObject("FarObjectCube", typeof(MeshRenderer), typeof(CamViewDetectCube));
            var detect = cube.GetComponent<CamViewDetectCube>();
            detect.targetObj = target;
            detect.lonLatPos = new double3(-73.0, 40.7, 0);
            mgr.deployedCamViewDetectCubesList.Add(cube);
            EngineLoop.RunSeconds(5.1f);
            Assert.False(target.activeSelf);
            Assert.False(cube.GetComponent<Renderer>().enabled);
            Assert.False(detect.enabled);
            // Back in range, the box and its check come on again.
            detect.lonLatPos = Camera.main.GetComponent<CesiumForUnity.CesiumGlobeAnchor>().longitudeLatitudeHeight;
            EngineLoop.RunSeconds(5.1f);
            Assert.True(cube.GetComponent<Renderer>().enabled);
            Assert.True(detect.enabled);

            // Quitting deletes this user's download folder.
            string radios = Path.Combine(ConstDef.DownloadTempFilePath, "DownloadRadios", GameStart.username);
            Directory.CreateDirectory(radios);
            File.WriteAllText(Path.Combine(radios, "a.mp3"), "x");
            Application.Quit();
            Assert.False(Directory.Exists(radios));
        }
    }
}
