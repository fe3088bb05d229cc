// The panel prefabs whose contents the code reads beyond the panel's own fields: toggles named as the code
// parses them and the pages they pair with, and the components the code expects on a field's object. Every
// other serialized field gets its blank placeholder as usual.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using YoutubePlayer;
using static Start.Parts;

namespace Start
{
    public static class Panels
    {
        public static void Register()
        {
            Resources.PrefabBuilders["UI/UIEditorSpace"] = EditorSpace;
            Resources.PrefabBuilders["UI/UIObjectModule"] = ObjectModule;
            Resources.PrefabBuilders["UI/UIPictureType"] = PictureType;
            Resources.PrefabBuilders["UI/UIAddCustomImg"] = AddCustomImg;
            Resources.PrefabBuilders["UI/UIMySpaces"] = MySpaces;
            Resources.PrefabBuilders["UI/UIPlayDanceAnim"] = PlayDanceAnim;
            Resources.PrefabBuilders["UI/UISelectCamp"] = SelectCamp;
            Resources.PrefabBuilders["UI/UIPlayGame"] = PlayGame;
            Resources.PrefabBuilders["UI/UIPlayChatMediaMessage"] = PlayChatMediaMessage;
            Resources.PrefabBuilders["UI/UISearchYoutubeVideoByUrl"] = SearchYoutubeVideoByUrl;
            Resources.PrefabBuilders["UI/UISetBrandName"] = SetBrandName;
            // The object these panels edit is handed to them when they open.
            Resources.PrefabBuilders["UI/UIPhotoBoothDescribe"] = () => Empty<UIPhotoBoothDescribe>("objectCtrl");
            Resources.PrefabBuilders["UI/UISetObjTextContent"] = () => Empty<UISetObjTextContent>("currSelectedObj");
            Resources.PrefabBuilders["TextPrefab"] = TextPrefab;
            Resources.PrefabBuilders["ObjectItem"] = ObjectItemPrefab;
        }

        // A placed text: drawn as a 3D text or a TextMesh Pro box (lit by its light), selectable through its collider.
        // It has none of the 3D panel, art root or photo-booth parts of other placed objects.
        static GameObject TextPrefab()
        {
            var text = new GameObject("TextPrefab", typeof(BoxCollider), typeof(ObjectCtrl), typeof(Battlehub.RTCommon.ExposeToEditor));
            ObjectCtrl ctrl = text.GetComponent<ObjectCtrl>();
            ctrl.objectType = ObjectType.Text;
            Placeholders.LeaveEmpty(ctrl, "uIInfoObj", "videoRenderTexture", "touchArtCtrlObj", "artRootPar", "camViewDetectCubeObj",
                "ABObjLikesAndViewsObj", "photBootDescribe");
            new GameObject("3DText", typeof(MText.Modular3DText)).transform.SetParent(text.transform, false);
            var box = new GameObject("TMP", typeof(RectTransform), typeof(TMPro.TextMeshPro));
            box.transform.SetParent(text.transform, false);
            new GameObject("Light", typeof(Light)).transform.SetParent(text.transform, false);
            return text;
        }

        // A list entry: a button with its icon and label; the world object it stands for is set at run time.
        static GameObject ObjectItemPrefab()
        {
            var item = new GameObject("ObjectItem", typeof(RectTransform), typeof(Button), typeof(ObjectItem));
            Placeholders.LeaveEmpty(item.GetComponent<ObjectItem>(), "obj");
            return item;
        }

        static GameObject Panel<T>(out T ui) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform), typeof(T));
            ui = go.GetComponent<T>();
            return go;
        }

        static GameObject Empty<T>(params string[] fields) where T : Component
        {
            var panel = Panel(out T ui);
            Placeholders.LeaveEmpty(ui, fields);
            return panel;
        }

        /// <summary>Toggles "Toggle_{suffix}" in one group, the first on; each with its page (a child carrying pageTypes).</summary>
        static (Toggle[] toggles, GameObject[] pages) Tabs(GameObject panel, string[] suffixes, Func<int, Type[]> pageTypes)
        {
            var group = UIChild(panel, "TabGroup", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            var toggles = new Toggle[suffixes.Length];
            var pages = new GameObject[suffixes.Length];
            for (int i = 0; i < suffixes.Length; i++)
            {
                toggles[i] = UIChild(group.gameObject, "Toggle_" + suffixes[i], typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
                toggles[i].isOn = i == 0;
                toggles[i].group = group;
                pages[i] = UIChild(panel, suffixes[i] + "Content", pageTypes(i));
            }
            return (toggles, pages);
        }

        // The screen button shows its icon in its first child.
        static GameObject EditorSpace()
        {
            var panel = Panel(out UIEditorSpace ui);
            ui.btnSetScreen = UIChild(panel, "btnSetScreen", typeof(Image), typeof(Button)).GetComponent<Button>();
            UIChild(ui.btnSetScreen.gameObject, "Icon", typeof(Image));
            return panel;
        }

        // Type tabs with their pages; of the last two, the base maps go with the space editor and the 3D library with
        // the map. The 3D library has a tab per model type.
        static GameObject ObjectModule()
        {
            var panel = Panel(out UIObjectModule ui);
            Placeholders.LeaveEmpty(ui, "currThreeDLibraryContent");
            ObjectType[] types = { ObjectType.Picture, ObjectType.EBook, ObjectType.None, ObjectType.ThreeDLibrary };
            var (toggles, pages) = Tabs(panel, new[] { "Picture", "EBook", "BaseMaps", "ThreeDLibrary" },
                i => types[i] == ObjectType.None ? new[] { typeof(ObjectContent), typeof(BaseMapsContent) } : new[] { typeof(ObjectContent) });
            for (int i = 0; i < pages.Length; i++) pages[i].GetComponent<ObjectContent>().objectType = types[i];
            ui.objectTypeToggles = toggles;
            ui.objectContentObjs = pages;
            ui.uIObjectPictContent = pages[0].GetComponent<ObjectContent>();
            ui.eBookListContent = pages[1].GetComponent<ObjectContent>();
            ui.baseMapsContent = pages[2].GetComponent<BaseMapsContent>();

            FileType[] models = { FileType.Model3D_Stuff, FileType.Model3D_Furniture, FileType.Model3D_Chair };
            var (libToggles, libPages) = Tabs(pages[3], new[] { "Stuff", "Furniture", "Chair" }, i => new[] { typeof(ThreeDLibraryContent) });
            for (int i = 0; i < libPages.Length; i++) libPages[i].GetComponent<ThreeDLibraryContent>().fileType = models[i];
            ui.threeDLibraryToggles = libToggles;
            ui.threeDLibraryContentObjs = libPages;
            return panel;
        }

        static GameObject PictureType()
        {
            var panel = Panel(out UIPictureType ui);
            ui.toggles = Tabs(panel, new[] { nameof(PictureTyp.LocalPicture), nameof(PictureTyp.NFTPicture) }, i => new Type[0]).toggles;
            return panel;
        }

        // Each tab's title is the text of its ObjectTypeName child.
        static GameObject AddCustomImg()
        {
            var panel = Panel(out UIAddCustomImg ui);
            string[] titles = { "Custom images", "AI training files" };
            var (toggles, pages) = Tabs(panel, new[] { "CustomImg", "AITraingFiles" },
                i => new[] { i == 0 ? typeof(CustomImgContent) : typeof(AITraingFilesContent) });
            for (int i = 0; i < toggles.Length; i++)
                UIChild(toggles[i].gameObject, "ObjectTypeName", typeof(Text)).GetComponent<Text>().text = titles[i];
            ui.objectTypeToggles = toggles;
            ui.objectContentObjs = pages;
            ui.uICustomImgContent = pages[0].GetComponent<CustomImgContent>();
            ui.UIAITraingFilesContent = pages[1].GetComponent<AITraingFilesContent>();
            return panel;
        }

        // One tab per list: my deployed and undeployed spaces, the spaces around, all placed objects, mine, those around.
        static GameObject MySpaces()
        {
            var panel = Panel(out UIMySpaces ui);
            var (toggles, pages) = Tabs(panel, new[] { "MyDeployedSpaces", "MyUndeployedSpaces", "NearbySpaces", "AllObjects", "MyObjects", "NearbyObjects" },
                i => new[] { i < 3 ? typeof(CreatedSpaceContent) : typeof(WorldObjectContent) });
            ui.spaceTypeToggles = toggles;
            ui.contentRectTfs = Array.ConvertAll(pages, p => (RectTransform)p.transform);
            ui.myDeployedContent = pages[0].GetComponent<CreatedSpaceContent>();
            ui.myUndeployedContent = pages[1].GetComponent<CreatedSpaceContent>();
            ui.nearbySpacesContent = pages[2].GetComponent<CreatedSpaceContent>();
            ui.createdSpaceContents = new[] { ui.myDeployedContent, ui.myUndeployedContent, ui.nearbySpacesContent };
            ui.allObejctsContent = pages[3].GetComponent<WorldObjectContent>();
            ui.myObejctsContent = pages[4].GetComponent<WorldObjectContent>();
            ui.nearbyObjectsContent = pages[5].GetComponent<WorldObjectContent>();
            return panel;
        }

        // The dance list is a toggle group.
        static GameObject PlayDanceAnim()
        {
            var panel = Panel(out UIPlayDanceAnim ui);
            ui.danceListContentObj = UIChild(panel, "danceListContentObj", typeof(ToggleGroup));
            return panel;
        }

        // The team is the part of the toggle's name after the underscore, as UIQuitGame and BattleMgr name them.
        static GameObject SelectCamp()
        {
            var panel = Panel(out UISelectCamp ui);
            ui.toggsSelectCamp = Tabs(panel, new[] { nameof(CampType.Camp1), nameof(CampType.Camp2) }, i => new Type[0]).toggles;
            return panel;
        }

        // The battle HUD holds the two team panels.
        static GameObject PlayGame()
        {
            var panel = Panel(out UIPlayGame ui);
            UIChild(panel, "OurSidePlayers", typeof(OurSidePlayers));
            UIChild(panel, "EnemyPlayers", typeof(EnemyPlayers));
            return panel;
        }

        // The chat media view plays videos through the VideoPlayer on its image.
        static GameObject PlayChatMediaMessage()
        {
            var panel = Panel(out UIPlayChatMediaMessage ui);
            ui.rawImgVideoPlayer = UIChild(panel, "rawImgVideoPlayer", typeof(RawImage), typeof(VideoPlayer)).GetComponent<RawImage>();
            return panel;
        }

        // The name tag's size runs from 1 to 100 in whole steps.
        static GameObject SetBrandName()
        {
            var panel = Panel(out UISetBrandName ui);
            ui.sliderSetSize = UIChild(panel, "sliderSetSize", typeof(Slider)).GetComponent<Slider>();
            ui.sliderSetSize.minValue = 1;
            ui.sliderSetSize.maxValue = 100;
            ui.sliderSetSize.wholeNumbers = true;
            // The saturation square and the hue strip are the color picker's click areas.
            ui.Saturation = UIChild(panel, "Saturation", typeof(Image), typeof(ColorPickClick)).GetComponent<Image>();
            ui.Hue = UIChild(panel, "Hue", typeof(Image), typeof(ColorPickClick)).GetComponent<Image>();
            ui.Saturation.rectTransform.sizeDelta = new Vector2(200, 200);
            ui.Hue.rectTransform.sizeDelta = new Vector2(20, 200);
            // Their markers are images, tinted when a point is picked.
            ui.Point_Stauration = (RectTransform)UIChild(ui.Saturation.gameObject, "Point_Stauration", typeof(Image)).transform;
            ui.Point_Hue = (RectTransform)UIChild(ui.Hue.gameObject, "Point_Hue", typeof(Image)).transform;
            return panel;
        }

        // The preview image carries the video player, which renders into the preview texture, and the YouTube player that feeds it.
        static GameObject SearchYoutubeVideoByUrl()
        {
            var panel = Panel(out UISearchYoutubeVideoByUrl ui);
            ui.rawImgYoutubeVideo = UIChild(panel, "rawImgYoutubeVideo", typeof(RawImage), typeof(VideoPlayer), typeof(SimpleYoutubeVideo)).GetComponent<RawImage>();
            ui.videoRenderTexture = new RenderTexture(1280, 720, 0) { name = "videoRenderTexture" };
            VideoPlayer player = ui.rawImgYoutubeVideo.GetComponent<VideoPlayer>();
            player.renderMode = VideoRenderMode.RenderTexture;
            player.targetTexture = ui.videoRenderTexture;
            return panel;
        }
    }
}
