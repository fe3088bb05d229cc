// The message boards' prefabs (space, photo booth and object boards, their comment row) and the emoji sprites that
// GameMgr's inspector list holds: the objects and components the boards' code looks up. Other serialized fields get
// their blank placeholders as usual.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Start.Parts;

namespace Start
{
    public static class Boards
    {
        public static void Register()
        {
            Resources.PrefabBuilders["UI/UISpaceMessageBoard"] = () => Board(typeof(UISpaceMessageBoard), "inputFieldSpaceMessage");
            Resources.PrefabBuilders["UI/UIPhotoBoothMessageBoard"] = () => Board(typeof(UIPhotoBoothMessageBoard), "inputFieldPhotoBoothMessage");
            Resources.PrefabBuilders["UI/UIABObjMessageBoard"] = () => Board(typeof(UIABObjMessageBoard), "inputFieldABObjMessage");
            Resources.PrefabBuilders["MessageBoardItem"] = Item;
        }

        /// <summary>The emoji pictures, named by the keys of the emoji table (Resources/emoji.txt).</summary>
        public static Sprite[] EmojiSprites()
        {
            return Array.ConvertAll(new[] { "smile", "laugh", "heart", "thumbsup" }, name =>
            {
                Sprite s = Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
                s.name = name;
                return s;
            });
        }

        /// <summary>A UI child of that size.</summary>
        static GameObject Child(Transform parent, string name, Vector2 size, params Type[] components)
        {
            var go = UIChild(parent.gameObject, name, components);
            ((RectTransform)go.transform).sizeDelta = size;
            return go;
        }

        /// <summary>
        /// A board: the comment list; the reply thread (hidden until a comment's reply button opens it) with the
        /// comment answered at its top; the input field that grows while edited (InputMessageBoard), send, refresh
        /// (it spins while loading) and the emoji picker (hidden until the emoji button opens it).
        /// </summary>
        static GameObject Board(Type type, string inputName)
        {
            var panel = new GameObject(type.Name, typeof(RectTransform), type);
            var ui = panel.GetComponent(type);
            Transform root = panel.transform;
            ((RectTransform)root).sizeDelta = new Vector2(560, 900);

            Set(ui, "firstLevelMessBoardContentTf", Child(root, "firstLevelMessBoardContentTf", new Vector2(534, 0)).transform);
            GameObject thread = Set(ui, "secondLevelMessBoardObj", Child(root, "secondLevelMessBoardObj", new Vector2(534, 900)));
            Set(ui, "btnCloseSecondLevelWin", Child(thread.transform, "btnCloseSecondLevelWin", new Vector2(40, 40), typeof(Image), typeof(Button)).GetComponent<Button>());
            Set(ui, "imgTargetMessagePlayerIcon", Child(thread.transform, "imgTargetMessagePlayerIcon", new Vector2(40, 40), typeof(Image)).GetComponent<Image>());
            foreach (string text in new[] { "txtTargetMessagePlayerName", "txtTargetMessage", "txtCopyTargetMessage", "txtTargetMessageCommentTime" })
                Set(ui, text, Child(thread.transform, text, new Vector2(300, 30), typeof(Text)).GetComponent<Text>());
            Set(ui, "secondLevelMessBoardContentTf", Child(thread.transform, "secondLevelMessBoardContentTf", new Vector2(534, 0)).transform);
            Set(ui, "secondLevelScrollbar", Child(thread.transform, "secondLevelScrollbar", new Vector2(20, 700), typeof(Image), typeof(Scrollbar)).GetComponent<Scrollbar>());
            thread.SetActive(false);

            Button refresh = Set(ui, "btnRefresh", Child(root, "btnRefresh", new Vector2(40, 40), typeof(Image), typeof(Button), typeof(ObjRotate)).GetComponent<Button>());
            refresh.GetComponent<ObjRotate>().enabled = false;
            Button send = Set(ui, "btnSendMessage", Child(root, "btnSendMessage", new Vector2(80, 36), typeof(Image), typeof(Button)).GetComponent<Button>());
            Button emoji = Set(ui, "btnEmoji", Child(root, "btnEmoji", new Vector2(36, 36), typeof(Image), typeof(Button)).GetComponent<Button>());
            GameObject emojiWin = Set(ui, "emojiWinObj", Child(root, "emojiWinObj", new Vector2(315, 200), typeof(Image)));
            Set(ui, "emojiContent", Child(emojiWin.transform, "emojiContent", new Vector2(315, 200)).transform);
            emojiWin.SetActive(false);

            GameObject inputObj = Child(root, inputName, new Vector2(315, 36), typeof(Image), typeof(InputField), typeof(InputMessageBoard));
            InputField input = Set(ui, inputName, inputObj.GetComponent<InputField>());
            input.textComponent = Child(inputObj.transform, "Text", new Vector2(305, 30), typeof(Text)).GetComponent<Text>();
            var grow = inputObj.GetComponent<InputMessageBoard>();
            grow.rectInputField = (RectTransform)inputObj.transform;
            grow.rectTwoLevelContent = (RectTransform)thread.transform;
            grow.inputMessage = input;
            grow.refreshBtnObj = refresh.gameObject;
            grow.sendMessageObj = send.gameObject;
            grow.emojiObj = emoji.gameObject;
            grow.maskObj = Child(root, "mask", new Vector2(560, 900), typeof(Image));
            // The loading cover: moved to the front while the list loads.
            Set(ui, "refreshObj", Child(root, "refreshObj", new Vector2(534, 700), typeof(Image)));
            // The comment being answered is a row of the list, set at run time.
            Placeholders.LeaveEmpty(ui, "currReplyTargetMessageBoardItem");
            return panel;
        }

        /// <summary>
        /// A comment row sized by itself: the player's icon and name, the text (and its copy) fitted to their
        /// content, and below them the time, the reply button whose label is the reply count, the like and dislike
        /// buttons (each shows its highlight, child 0, when on) with the like count, and delete.
        /// </summary>
        static GameObject Item()
        {
            var row = new GameObject("MessageBoardItem", typeof(RectTransform), typeof(MessageBoardItem));
            var item = row.GetComponent<MessageBoardItem>();
            Transform root = row.transform;
            item.selfRect = (RectTransform)root;
            item.selfRect.sizeDelta = new Vector2(534, 100);
            item.playerIconBGTf = Child(root, "playerIconBGTf", new Vector2(44, 44), typeof(Image)).transform;
            item.imgPlayerIcon = Child(item.playerIconBGTf, "imgPlayerIcon", new Vector2(40, 40), typeof(Image)).GetComponent<Image>();
            item.txtPlayerName = Child(root, "txtPlayerName", new Vector2(300, 30), typeof(Text)).GetComponent<Text>();
            foreach (string name in new[] { "txtMessage", "txtCopyMessage" })
            {
                GameObject text = Child(root, name, new Vector2(0, 0), typeof(Text), typeof(ContentSizeFitter));
                var fit = text.GetComponent<ContentSizeFitter>();
                fit.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                fit.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
                Set(item, name, text.GetComponent<Text>());
            }
            item.bottomTf = Child(root, "bottomTf", new Vector2(514, 30)).transform;
            item.txtCommentTime = Child(item.bottomTf, "txtCommentTime", new Vector2(150, 30), typeof(Text)).GetComponent<Text>();
            item.btnReply = Child(item.bottomTf, "btnReply", new Vector2(120, 30), typeof(Text), typeof(Button)).GetComponent<Button>();
            item.txtLikeCount = Child(item.bottomTf, "txtLikeCount", new Vector2(40, 30), typeof(Text)).GetComponent<Text>();
            foreach (string name in new[] { "btnLike", "btnNoLike" })
            {
                Button button = Child(item.bottomTf, name, new Vector2(30, 30), typeof(Image), typeof(Button)).GetComponent<Button>();
                Child(button.transform, "imgOn", new Vector2(30, 30), typeof(Image)).transform.localScale = Vector3.zero;
                Set(item, name, button);
            }
            item.btnDelete = Child(item.bottomTf, "btnDelete", new Vector2(30, 30), typeof(Image), typeof(Button)).GetComponent<Button>();
            return row;
        }
    }
}
