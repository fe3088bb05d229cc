// The prefabs of spaces and world objects whose contents the code reads: space templates, the 3D library,
// photo walls, art frames, e-books and the overlays placed over spaces and objects.
using System;
using Battlehub.RTCommon;
using CesiumForUnity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Start.Parts;

namespace Start
{
    public static class WorldPrefabs
    {
        /// <summary>Space templates by the name the code builds from a template's id and name.</summary>
        public static readonly string[] TemplateNames = { "00003-Office Building" };

        public static void Register()
        {
            foreach (string name in TemplateNames)
            {
                Resources.PrefabBuilders[name] = () => SpaceTemplatePrefab(name);
            }
            Resources.PrefabBuilders["3DLibraryPrefab"] = ThreeDLibraryPrefab;
            Resources.PrefabBuilders["PhotoBooth"] = PhotoBoothPrefab;
            Resources.PrefabBuilders["ArtPrefab"] = ArtPrefab;
            Resources.PrefabBuilders["EBookPrefab"] = EBookPrefab;
            Resources.PrefabBuilders["CamViewDetectCube"] = CamViewDetectCubePrefab;
            Resources.PrefabBuilders["SpaceLikesAndViews"] = SpaceLikesAndViewsPrefab;
            Resources.PrefabBuilders["ObjUIInfo"] = ObjUIInfoPrefab;
            Resources.PrefabBuilders["UI/UISetSpaceInfo"] = SetSpaceInfoPrefab;
            Resources.PrefabBuilders["UI/UIUpdateABObj"] = UpdateABObjPrefab;
            Resources.PrefabBuilders["UpdateABObjItem"] = UpdateABObjItemPrefab;
            Resources.PrefabBuilders["ABObjLikesAndViews"] = ABObjLikesAndViewsPrefab;
            Resources.PrefabBuilders["statue"] = StatuePrefab;
            Resources.PrefabBuilders["fountain"] = FountainPrefab;
            Resources.PrefabBuilders["screen"] = ScreenPrefab;
            Resources.PrefabBuilders["horse"] = HorsePrefab;
            Resources.PrefabBuilders["PicturePrefab"] = PicturePrefab;
            Resources.PrefabBuilders["CustomImgPrefab"] = CustomImgPrefab;
            Resources.PrefabBuilders["Bench"] = BenchPrefab;
            Resources.PrefabBuilders["SpotLight"] = () => LightPrefab("SpotLight", LightType.Spot);
            Resources.PrefabBuilders["AIRobot"] = AIRolePrefab;
            Resources.PrefabBuilders["FloorTile"] = FloorTilePrefab;
            foreach (string board in new[] { "DrawBoardPrefab1", "DrawBoardPrefab2", "DrawBoardPrefab3" })
            {
                Resources.PrefabBuilders[board] = () => DrawBoardPrefab(board);
            }
        }

        /// <summary>Adds the object's ObjectCtrl; the references it fills in at run time stay empty.</summary>
        static ObjectCtrl Ctrl(GameObject go)
        {
            var ctrl = go.AddComponent<ObjectCtrl>();
            Placeholders.LeaveEmpty(ctrl, "uIInfoObj", "touchArtCtrlObj", "artRootPar", "camViewDetectCubeObj", "ABObjLikesAndViewsObj",
                "objectItem", "photBootDescribe", "spaceLight", "videoRenderTexture", "itemIcon");
            return ctrl;
        }

        /// <summary>An art slot: the "Art" placeholder frame and the "ArtRoot" that art hangs under.</summary>
        static ArtCtrl ArtSlot(GameObject parent, string name, Vector3 localPos)
        {
            var slot = new GameObject(name);
            slot.transform.SetParent(parent.transform, false);
            slot.transform.localPosition = localPos;
            Child(slot, "Art", typeof(MeshFilter), typeof(MeshRenderer));
            Child(slot, "ArtRoot");
            var box = slot.AddComponent<BoxCollider>();
            box.isTrigger = true;
            slot.AddComponent<ExposeToEditor>();
            var art = slot.AddComponent<ArtCtrl>();
            Placeholders.LeaveEmpty(art, "addArtObj", "touchObjectCtrlObj", "targetObj");
            return art;
        }

        /// <summary>
        /// A space: its trigger volume tagged Space, the foundation, the points players are put at when they
        /// enter and leave, a drawing board, the signs shown at its entrance and exit, and its grid floor.
        /// </summary>
        static GameObject SpaceTemplatePrefab(string name)
        {
            var root = new GameObject(name, typeof(BoxCollider), typeof(ExposeToEditor));
            root.tag = "Space";
            var box = root.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(40, 20, 40);
            box.center = new Vector3(0, 10, 0);
            var template = root.AddComponent<SpaceTemplate>();
            // The floor that players inside walk on.
            template.foundationObj = Child(root, "Foundation", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
            template.foundationObj.GetComponent<BoxCollider>().size = new Vector3(40, 0.2f, 40);
            template.foundationObj.GetComponent<BoxCollider>().center = new Vector3(0, -0.1f, 0);
            template.playerEnterPointTf = Child(root, "PlayerEnterPoint").transform;
            template.playerEnterPointTf.localPosition = new Vector3(0, 1, 0);
            template.playerExitPointTf = Child(root, "PlayerExitPoint").transform;
            template.playerExitPointTf.localPosition = new Vector3(0, 1, -40);
            template.terrainToMeshObj = Child(root, "TerrainMesh", typeof(MeshCollider));
            var boards = Child(root, "DrawingBoards");
            template.drawingBoardObjs.Add(ArtSlot(boards, "DrawingBoard0", new Vector3(0, 2, 19)).gameObject);
            template.enterObjs.Add(Zone(Child(root, "EnterSign", typeof(EnterOrExit)), "Enter", new Vector3(0, 1, -25)).transform.parent.gameObject);
            template.exitObjs.Add(Zone(Child(root, "ExitSign", typeof(EnterOrExit)), "Exit", new Vector3(0, 1, -11)).transform.parent.gameObject);
            // The door at the exit point, and a lift a few steps behind the enter point, on the way to the exit.
            var door = Zone(root, "Door", new Vector3(0, 1, -40));
            Child(door, "DoorLeaf", typeof(DoorCtrl));
            // The door's zone reaches down to the ground under a raised space, where the player lands.
            door.GetComponent<BoxCollider>().size = new Vector3(4, 24, 4);
            door.GetComponent<BoxCollider>().center = new Vector3(0, -9, 0);
            Zone(root, "Elevetor", new Vector3(0, 1, -5));
            // The grid floor that floor tiles are laid on, where the code puts one when a template has none; its grid of
            // 5-unit cells runs from its first corner along +x and +z, so the floor it centres is 10 units a side.
            template.gridFloorRoot = Child(root, "GridFloorRoot", typeof(GridFloorRoot)).GetComponent<GridFloorRoot>();
            template.gridFloorRoot.transform.localPosition = new Vector3(-5f, 0.015f, -5f);
            foreach (Vector3 corner in new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10) })
            {
                var c = Child(template.gridFloorRoot.gameObject, "Corner" + template.gridFloorRoot.PlaneCornersList.Count);
                c.transform.localPosition = corner;
                template.gridFloorRoot.PlaneCornersList.Add(c.transform);
            }
            // The screen by the drawing board that shows the name plate of a player inside.
            Child(root, "calrinia_project_screen").transform.localPosition = new Vector3(-6, 3, 19);
            return root;
        }

        /// <summary>A trigger volume that the player walks into, tagged with what it does.</summary>
        static GameObject Zone(GameObject parent, string tag, Vector3 localPos)
        {
            var zone = Child(parent, tag, typeof(BoxCollider));
            zone.tag = tag;
            // On the Ignore Raycast layer, as trigger volumes are.
            zone.layer = 2;
            zone.transform.localPosition = localPos;
            var box = zone.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4, 3, 4);
            return zone;
        }

        /// <summary>The holder a 3D library model loads into.</summary>
        static GameObject ThreeDLibraryPrefab()
        {
            var root = new GameObject("3DLibraryPrefab", typeof(BoxCollider), typeof(ExposeToEditor));
            Ctrl(root);
            return root;
        }

        /// <summary>A photo wall: the wall (first child, the one stretched by its length) with two art slots.</summary>
        static GameObject PhotoBoothPrefab()
        {
            var root = new GameObject("PhotoBooth", typeof(CesiumGlobeAnchor), typeof(BoxCollider), typeof(ExposeToEditor));
            var wall = Child(root, "Wall", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
            wall.GetComponent<BoxCollider>().size = new Vector3(10, 4, 0.2f);
            var ctrl = Ctrl(root);
            ctrl.isCanSetObjLength = true;
            ctrl.artCtrlsList.Add(ArtSlot(root, "ArtCtrl0", new Vector3(-2, 2, 0.2f)));
            ctrl.artCtrlsList.Add(ArtSlot(root, "ArtCtrl1", new Vector3(2, 2, 0.2f)));
            // A caption slot under the pictures.
            var caption = Child(root, "TextCtrl0", typeof(BoxCollider), typeof(ExposeToEditor));
            caption.transform.localPosition = new Vector3(0, -1.5f, 0.2f);
            Child(caption, "Art", typeof(MeshFilter), typeof(MeshRenderer));
            Child(caption, "ArtRoot");
            ctrl.textCtrlsList.Add(caption.AddComponent<TextCtrl>());
            // The slots a longer wall adds along its length are copies of an art slot asset.
            var length = root.AddComponent<SetObjLength>();
            var slotAsset = new GameObject("ArtCtrlPrefab");
            length.artCtrlPrefab = ArtSlot(slotAsset, "ArtCtrl", Vector3.zero).gameObject;
            return root;
        }

        /// <summary>A framed art piece: its first child shows the picture or plays the video.</summary>
        static GameObject ArtPrefab()
        {
            var root = new GameObject("ArtPrefab", typeof(BoxCollider), typeof(ExposeToEditor));
            root.tag = "Art";
            Ctrl(root);
            Child(root, "Media", typeof(MeshFilter), typeof(MeshRenderer), typeof(VideoPlayer), typeof(AudioSource));
            return root;
        }

        /// <summary>A picture: the picture plane (first child) and its backing (second child).</summary>
        static GameObject PicturePrefab()
        {
            var root = new GameObject("PicturePrefab", typeof(BoxCollider), typeof(ExposeToEditor));
            Ctrl(root);
            Child(root, "Picture", typeof(MeshFilter), typeof(MeshRenderer));
            Child(root, "PictureBack", typeof(MeshFilter), typeof(MeshRenderer));
            return root;
        }

        /// <summary>A custom image: its sprite (first child).</summary>
        static GameObject CustomImgPrefab()
        {
            var root = new GameObject("CustomImgPrefab", typeof(BoxCollider), typeof(ExposeToEditor));
            Ctrl(root);
            Child(root, "Image", typeof(SpriteRenderer));
            return root;
        }

        /// <summary>A built-in seat: its model, a seat point to sit on, an art root to hang a picture or book on, and the seat's hint.</summary>
        static GameObject BenchPrefab()
        {
            var root = new GameObject("Bench", typeof(BoxCollider), typeof(ExposeToEditor));
            Ctrl(root);
            Child(root, "Model", typeof(MeshFilter), typeof(MeshRenderer));
            var seat = Child(root, "SitPoint", typeof(BoxCollider), typeof(SitPointCtrl));
            seat.tag = "Sit";
            // Seats lie on layer 21, the one the double-click probe looks at.
            seat.layer = 21;
            seat.transform.localPosition = new Vector3(0, 0.5f, 0);
            var artRoot = Child(root, "ArtRoot");
            artRoot.transform.localPosition = new Vector3(0, 1.2f, 0);
            Child(artRoot, "AddArt");
            // The seat's hint effect above it, turned to face the player.
            Child(root, "SitHint", typeof(SitHintCtrl)).transform.localPosition = new Vector3(0, 1.5f, 0);
            return root;
        }

        /// <summary>A space light: the ObjectCtrl points at its Light.</summary>
        static GameObject LightPrefab(string name, LightType type)
        {
            var root = new GameObject(name, typeof(BoxCollider), typeof(ExposeToEditor));
            var ctrl = Ctrl(root);
            var light = Child(root, "Light", typeof(Light)).GetComponent<Light>();
            light.type = type;
            ctrl.spaceLight = light;
            return root;
        }

        /// <summary>An AI role standing in a space.</summary>
        static GameObject AIRolePrefab()
        {
            var root = new GameObject("AIRobot", typeof(CapsuleCollider), typeof(AIPlayerCtrl), typeof(ExposeToEditor));
            Ctrl(root);
            Child(root, "Model", typeof(MeshFilter), typeof(MeshRenderer));
            return root;
        }

        /// <summary>A floor tile laid on a space's grid floor.</summary>
        static GameObject FloorTilePrefab()
        {
            var root = new GameObject("FloorTile", typeof(BoxCollider));
            Child(root, "Tile", typeof(MeshFilter), typeof(MeshRenderer));
            return root;
        }

        /// <summary>The frame behind an art piece.</summary>
        static GameObject DrawBoardPrefab(string name)
        {
            var root = new GameObject(name);
            Child(root, "Frame", typeof(MeshFilter), typeof(MeshRenderer));
            return root;
        }

        /// <summary>An e-book: the cover page and its back, a collider for clicks.</summary>
        static GameObject EBookPrefab()
        {
            var root = new GameObject("EBookPrefab", typeof(BoxCollider), typeof(ExposeToEditor));
            Ctrl(root);
            Child(root, "Page", typeof(MeshFilter), typeof(MeshRenderer));
            Child(root, "PageBack", typeof(MeshFilter), typeof(MeshRenderer));
            return root;
        }

        static GameObject CamViewDetectCubePrefab()
        {
            return new GameObject("CamViewDetectCube", typeof(MeshFilter), typeof(MeshRenderer), typeof(CamViewDetectCube));
        }

        static Sprite Icon(string name) => Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));

        /// <summary>
        /// The floating panel of a placed item: its container (first child) holds the 3D buttons one above another, each a
        /// sprite with a collider tagged ObjUIInfo on the UI layer, named after what UIContainer3D does on its click.
        /// </summary>
        static GameObject ObjUIInfoPrefab()
        {
            var root = new GameObject("ObjUIInfo", typeof(RectTransform));
            var container = UIChild(root, "Container", typeof(CanvasGroup));
            int slot = 0;
            GameObject Btn3D(string name)
            {
                var b = Child(container, name, typeof(BoxCollider), typeof(SpriteRenderer));
                b.tag = "ObjUIInfo";
                b.layer = 5;
                b.transform.localPosition = new Vector3(0, 150 * slot++, 0);
                b.GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);
                return b;
            }
            var info = root.AddComponent<ObjUIInfo>();
            Placeholders.LeaveEmpty(info, "targetObj", "playerObj");
            info.rectContainerTf = (RectTransform)container.transform;
            info.deleteObj = Btn3D("Delete");
            info.showInfoObj = Btn3D("ShowInfo");
            info.SprRendProductIcon = Child(info.showInfoObj, "ProductIcon", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            info.imaProductIcon = UIChild(info.showInfoObj, "ImaProductIcon", typeof(Image)).GetComponent<Image>();
            info.buyTextObj = Child(info.showInfoObj, "BuyText", typeof(TextMesh));
            info.showPhotoBoothDescribeObj = Btn3D("ShowPhotoBoothDescribe");
            info.showMessageBoardObj = Btn3D("ShowMessageBoard");
            info.switchMuteObj = Btn3D("SwitchMute");
            info.muteTxtObj = Child(info.switchMuteObj, "Mute", typeof(SpriteRenderer));
            info.screenPlayMediaObj = Btn3D("ScreenPlayMedia");
            Child(info.screenPlayMediaObj, "BtnScreenPlayMedia", typeof(SpriteRenderer));
            info.productIcons = new[] { Icon("InfoIcon"), Icon("BuyIcon") };
            info.spritePlayVideo = Icon("PlayVideo");
            info.spriteViewPicture = Icon("ViewPicture");
            return root;
        }

        static Button Btn(GameObject parent, string name) => UIChild(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();

        static Slider Range(GameObject parent, string name, float min, float max)
        {
            var slider = UIChild(parent, name, typeof(Slider)).GetComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            return slider;
        }

        static InputField Field(GameObject parent, string name)
        {
            var field = UIChild(parent, name, typeof(Image), typeof(InputField)).GetComponent<InputField>();
            field.textComponent = UIChild(field.gameObject, "Text", typeof(Text)).GetComponent<Text>();
            return field;
        }

        /// <summary>
        /// The settings panel of a selected object: the art library (ArtInfo: type tabs, sort toggles and one list per
        /// art type, each list's first child its add-file button), the object settings (ObjectInfo: position, rotation,
        /// scale, wall length, the save/delete/update buttons and the allow-uploads toggle), the two light panels and
        /// the AI role panel.
        /// </summary>
        static GameObject SetSpaceInfoPrefab()
        {
            var root = new GameObject("UISetSpaceInfo", typeof(RectTransform));
            var ui = root.AddComponent<UISetSpaceInfo>();
            ui.btnClose = Btn(root, "btnClose");

            var artInfo = UIChild(root, "ArtInfo");
            var typeTabs = UIChild(artInfo, "ArtTypeToggles", typeof(ToggleGroup));
            var sortTabs = UIChild(artInfo, "ArtListSortTypeToggles", typeof(ToggleGroup));
            var refresh = UIChild(artInfo, "Refresh", typeof(Image));
            ui.scrollRect = UIChild(artInfo, "ScrollRect", typeof(ScrollRect)).GetComponent<ScrollRect>();
            var viewport = UIChild(ui.scrollRect.gameObject, "Viewport");
            ui.scrollRect.viewport = (RectTransform)viewport.transform;
            ArtType[] types = { ArtType.Painting, ArtType.Video, ArtType.YoutubeVideo, ArtType.ArtNFTPict, ArtType.ArtEBook, ArtType.PhotoBooth };
            ui.artContents = new ArtContent[types.Length];
            ui.artTypeToggles = new Toggle[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                var toggle = UIChild(typeTabs.gameObject, "Toggle-" + types[i], typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
                toggle.group = typeTabs.GetComponent<ToggleGroup>();
                ui.artTypeToggles[i] = toggle;
                var list = UIChild(viewport, types[i] + "Content");
                if (types[i] == ArtType.Painting || types[i] == ArtType.Video || types[i] == ArtType.YoutubeVideo)
                {
                    Btn(list, "btnAddFile");
                }
                var content = list.AddComponent<ArtContent>();
                content.artType = types[i];
                content.refreshObj = refresh;
                Placeholders.LeaveEmpty(content, "addFileBtnTf");
                ui.artContents[i] = content;
            }
            // One list shows at a time, the one of the tab that is on.
            ui.artTypeToggles[0].isOn = true;
            for (int i = 1; i < types.Length; i++) ui.artContents[i].gameObject.SetActive(false);
            ui.scrollRect.content = (RectTransform)ui.artContents[0].transform;
            ui.uIArtPictContent = ui.artContents[0];
            ui.uIArtVideoContent = ui.artContents[1];
            ui.uIYoutubeVideoContent = ui.artContents[2];
            ui.eBookListContent = ui.artContents[4];
            ui.PhotoBoothContent = ui.artContents[5];
            string[] sorts = { "Name_A_Z", "Name_Z_A", "Time_Old_New", "Time_New_Old" };
            ui.artListSortTypeToggles = new Toggle[sorts.Length];
            for (int i = 0; i < sorts.Length; i++)
            {
                var toggle = UIChild(sortTabs, "Sort-" + sorts[i], typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
                toggle.group = sortTabs.GetComponent<ToggleGroup>();
                ui.artListSortTypeToggles[i] = toggle;
            }

            var objectInfoObj = UIChild(root, "ObjectInfo");
            ui.objectInfo = ObjectInfoPanel(objectInfoObj);
            var aiRoleObj = UIChild(root, "AIRoleInfo");
            ui.AIRoleInfo = ObjectInfoPanel(aiRoleObj);
            var spotObj = UIChild(root, "SpotLightInfo");
            ui.spotLightInfo = spotObj.AddComponent<SpotLightInfo>();
            Placeholders.LeaveEmpty(ui.spotLightInfo, "currSelectedObj");
            ui.spotLightInfo.sliderRange = Range(spotObj, "sliderRange", 0, 100);
            ui.spotLightInfo.sliderSpotAngle = Range(spotObj, "sliderSpotAngle", 0, 180);
            ui.spotLightInfo.sliderIntensity = Range(spotObj, "sliderIntensity", 0, 8);
            var pointObj = UIChild(root, "PointLightInfo");
            ui.pointLightInfo = pointObj.AddComponent<PointLightInfo>();
            Placeholders.LeaveEmpty(ui.pointLightInfo, "currSelectedObj");
            ui.pointLightInfo.sliderRange = Range(pointObj, "sliderRange", 0, 100);
            ui.pointLightInfo.sliderIntensity = Range(pointObj, "sliderIntensity", 0, 8);
            ui.objectPars = new[] { artInfo, objectInfoObj, spotObj, pointObj, aiRoleObj };
            foreach (GameObject panel in ui.objectPars) panel.SetActive(false);
            return root;
        }

        /// <summary>
        /// The list of one's AssetBundle models to swap a placed one for: its first child is the frame that holds the
        /// close and refresh buttons, the item list, the page buttons and the refresh hint (the panel keeps its other
        /// children, the built-in entries, apart from the items it spawns).
        /// </summary>
        static GameObject UpdateABObjPrefab()
        {
            var root = new GameObject("UIUpdateABObj", typeof(RectTransform));
            var frame = UIChild(root, "Frame");
            var ui = root.AddComponent<UIUpdateABObj>();
            Placeholders.LeaveEmpty(ui, "currObjectCtrl", "player", "mirrorPlayer");
            ui.btnClose = Btn(frame, "btnClose");
            ui.btnRefresh = Btn(frame, "btnRefresh");
            var scroll = UIChild(frame, "ScrollRect", typeof(ScrollRect));
            ui.contentTf = UIChild(scroll, "Content").transform;
            ui.toggleGroup = ui.contentTf.gameObject.AddComponent<ToggleGroup>();
            ui.gridsTf = UIChild(frame, "Grids", typeof(Image)).transform;
            ui.refreshObj = UIChild(frame, "Refresh", typeof(Image));
            var pages = UIChild(frame, "ListHelper");
            var helper = pages.AddComponent<ListHelper_CreateSpace>();
            helper.FlipPage = UIChild(pages, "FlipPage");
            helper.lastPageBtn = Btn(helper.FlipPage, "lastPageBtn");
            helper.nextPageBtn = Btn(helper.FlipPage, "nextPageBtn");
            helper.pageDisplay = UIChild(helper.FlipPage, "pageDisplay", typeof(Text)).GetComponent<Text>();
            helper.RefeshPanel = UIChild(pages, "RefeshPanel");
            helper.refreshBtn = Btn(helper.RefeshPanel, "refreshBtn");
            ui.listHelper_CreateSpace = helper;
            ui.objDefaultSprite = Icon("ObjDefault");
            return root;
        }

        /// <summary>One model of the list (its toggle, icon and name are placeholders); what it stands for is set at run time.</summary>
        static GameObject UpdateABObjItemPrefab()
        {
            var root = new GameObject("UpdateABObjItem", typeof(RectTransform));
            var item = root.AddComponent<UpdateABObjItem>();
            Placeholders.LeaveEmpty(item, "obj", "currObjectCtrl", "player", "mirrorPlayer", "abPrefab");
            return root;
        }

        /// <summary>The object settings: sliders with their ranges and fields, and the button groups.</summary>
        static ObjectInfo ObjectInfoPanel(GameObject go)
        {
            var info = go.AddComponent<ObjectInfo>();
            Placeholders.LeaveEmpty(info, "currSelectedObj");
            var pos = UIChild(go, "SetPos");
            info.btnResetPos = Btn(pos, "btnResetPos");
            info.sliderPosX = Range(pos, "sliderPosX", -100, 100);
            info.sliderPosY = Range(pos, "sliderPosY", -100, 100);
            info.sliderPosZ = Range(pos, "sliderPosZ", -100, 100);
            info.inputFieldPosX = Field(pos, "inputFieldPosX");
            info.inputFieldPosY = Field(pos, "inputFieldPosY");
            info.inputFieldPosZ = Field(pos, "inputFieldPosZ");
            var rotate = UIChild(go, "SetRotate");
            info.btnResetRotate = Btn(rotate, "btnResetRotate");
            info.sliderRotate = Range(rotate, "sliderRotate", 0, 360);
            info.inputFieldRotate = Field(rotate, "inputFieldRotate");
            info.setScaleObj = UIChild(go, "SetScale");
            info.btnResetScale = Btn(info.setScaleObj, "btnResetScale");
            info.sliderScale = Range(info.setScaleObj, "sliderScale", 0.1f, 10);
            info.inputFieldScale = Field(info.setScaleObj, "inputFieldScale");
            info.setScaleXObj = UIChild(go, "SetScaleX");
            info.btnResetScaleX = Btn(info.setScaleXObj, "btnResetScaleX");
            info.sliderScaleX = Range(info.setScaleXObj, "sliderScaleX", 1, 10);
            info.inputFieldScaleX = Field(info.setScaleXObj, "inputFieldScaleX");
            info.OnlyDelete = UIChild(go, "OnlyDelete");
            info.btnDelete = Btn(info.OnlyDelete, "btnDelete");
            info.SaveDelete = UIChild(go, "SaveDelete");
            info.save_duplicate = Btn(info.SaveDelete, "btnSave");
            info.btnDelete_duplicate = Btn(info.SaveDelete, "btnDelete");
            info.btnUpdate = Btn(info.SaveDelete, "btnUpdate");
            info.InputDelete = UIChild(go, "InputDelete");
            info.autoRotateObj = UIChild(go, "AutoRotate");
            info.toggleAutoRotate = UIChild(info.autoRotateObj, "toggleAutoRotate", typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            info.allowUploadMediaObj = UIChild(go, "AllowUploadMedia");
            info.toggleAllowUploadMedia = UIChild(info.allowUploadMediaObj, "toggleAllowUploadMedia", typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            return info;
        }

        /// <summary>The overlay over an AssetBundle object: its panel (first child) with the buttons and counts.</summary>
        static GameObject ABObjLikesAndViewsPrefab()
        {
            var root = new GameObject("ABObjLikesAndViews", typeof(RectTransform));
            var panel = UIChild(root, "Panel", typeof(CanvasGroup));
            var view = root.AddComponent<ABObjLikesAndViews>();
            Placeholders.LeaveEmpty(view, "selfABObj", "playerObj", "mirrorPlayer", "animObj");
            view.rectTf = (RectTransform)panel.transform;
            view.contentTf = UIChild(panel, "Content").transform;
            GameObject content = view.contentTf.gameObject;
            Text Txt(GameObject parent, string name) => UIChild(parent, name, typeof(Text)).GetComponent<Text>();
            view.btnABLikes = Btn(content, "btnABLikes");
            view.txtABLikesCount = Txt(content, "txtABLikesCount");
            view.txtABViewsCount = Txt(content, "txtABViewsCount");
            view.btnABObjInfo = Btn(content, "btnABObjInfo");
            view.btnABObjMessageBoard = Btn(content, "btnABObjMessageBoard");
            view.btnSetMute = Btn(content, "btnSetMute");
            UIChild(view.btnSetMute.gameObject, "Mute", typeof(Image));
            view.btnPlaySpecifyAnim = Btn(content, "btnPlaySpecifyAnim");
            UIChild(view.btnPlaySpecifyAnim.gameObject, "Icon", typeof(Image));
            view.animSpritesList.Add(Icon("Ride"));
            view.animSpritesList.Add(Icon("Ski"));
            view.ABObjInfoBgObj = UIChild(panel, "ABObjInfoBg");
            view.txtABObjId = Txt(view.ABObjInfoBgObj, "txtABObjId");
            view.txtABObjInfo = Txt(view.ABObjInfoBgObj, "txtABObjInfo");
            view.btnExpand = Btn(panel, "btnExpand");
            view.btnHide = Btn(panel, "btnHide");
            return root;
        }

        /// <summary>Sizes a model part's collider, standing on the ground.</summary>
        static void Solid(GameObject part, Vector3 size)
        {
            var box = part.GetComponent<BoxCollider>();
            box.size = size;
            box.center = new Vector3(0, size.y / 2, 0);
        }

        /// <summary>The model in the sample AssetBundle: a mesh that plays a sound.</summary>
        static GameObject StatuePrefab()
        {
            var root = new GameObject("statue");
            Solid(Child(root, "Statue_Mesh", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider)), new Vector3(1, 3, 1));
            Child(root, "Fountain", typeof(AudioSource));
            return root;
        }

        /// <summary>The model in the sample fountain AssetBundle.</summary>
        static GameObject FountainPrefab()
        {
            var root = new GameObject("fountain");
            Solid(Child(root, "Fountain_Mesh", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider)), new Vector3(2, 1.5f, 2));
            return root;
        }

        /// <summary>The model in the sample screen AssetBundle: a screen that plays its embedded video clip.</summary>
        static GameObject ScreenPrefab()
        {
            var root = new GameObject("screen");
            Solid(Child(root, "Screen_Mesh", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider)), new Vector3(3, 2, 0.2f));
            var player = Child(root, "Video", typeof(MeshFilter), typeof(MeshRenderer), typeof(VideoPlayer)).GetComponent<VideoPlayer>();
            // The clip keeps the file it was imported from, as clips built into a bundle do.
            string clipFile = System.IO.Path.Combine(Application.temporaryCachePath, "harbor_loop.mp4");
            System.IO.File.WriteAllText(clipFile, "stand-in clip: the harbor at night");
            player.source = VideoSource.VideoClip;
            player.clip = new VideoClip { name = "harbor_loop", originalPath = clipFile };
            return root;
        }

        /// <summary>
        /// The model in the sample horse AssetBundle: an animated horse whose skinned body has its bones below it,
        /// the third one the saddle that a rider sits on.
        /// </summary>
        static GameObject HorsePrefab()
        {
            var root = new GameObject("horse");
            Solid(Child(root, "Horse_Mesh", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider)), new Vector3(1, 2, 2.5f));
            var body = Child(Child(root, "Horse", typeof(Animator)), "Body", typeof(SkinnedMeshRenderer));
            foreach (string bone in new[] { "Hips", "Spine", "Saddle" }) Child(body, bone);
            return root;
        }

        /// <summary>The overlay over a space: its panel (first child) with the buttons and counts.</summary>
        static GameObject SpaceLikesAndViewsPrefab()
        {
            var root = new GameObject("SpaceLikesAndViews", typeof(RectTransform));
            var panel = UIChild(root, "Panel", typeof(CanvasGroup));
            var view = root.AddComponent<SpaceLikesAndViews>();
            Placeholders.LeaveEmpty(view, "selfSpaceObj", "playerObj");
            view.rectTf = (RectTransform)panel.transform;
            view.contentTf = UIChild(panel, "Content").transform;
            view.btnLikeOrNoLike = Btn(view.contentTf.gameObject, "btnLikeOrNoLike");
            view.txtLikesNum = UIChild(view.contentTf.gameObject, "txtLikesNum", typeof(Text)).GetComponent<Text>();
            view.txtViewsNum = UIChild(view.contentTf.gameObject, "txtViewsNum", typeof(Text)).GetComponent<Text>();
            view.btnSpaceMessageBoard = Btn(view.contentTf.gameObject, "btnSpaceMessageBoard");
            view.btnSpaceInfo = Btn(view.contentTf.gameObject, "btnSpaceInfo");
            view.btnSpaceResume = Btn(view.contentTf.gameObject, "btnSpaceResume");
            view.btnEnterOrExitSpace = Btn(view.contentTf.gameObject, "btnEnterOrExitSpace");
            view.imgEnterOrExitSpace = view.btnEnterOrExitSpace.GetComponent<Image>();
            view.spaceInfoBgObj = UIChild(panel, "SpaceInfoBg");
            view.txtSpaceId = UIChild(view.spaceInfoBgObj, "txtSpaceId", typeof(Text)).GetComponent<Text>();
            view.txtSpaceInfo = UIChild(view.spaceInfoBgObj, "txtSpaceInfo", typeof(Text)).GetComponent<Text>();
            view.btnCopy = Btn(view.spaceInfoBgObj, "btnCopy");
            view.btnExpand = Btn(panel, "btnExpand");
            view.btnHide = Btn(panel, "btnHide");
            return root;
        }
    }
}
