// The Texas Hold'em table scene and the table prefabs whose contents the table's code reads.
using System;
using System.Collections.Generic;
using TexasHoldemPoker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Start.Parts;

namespace Start
{
    /// <summary>
    /// Registers the scene "TexasHoldemPoker" (App and the table's scripts on their objects) and the
    /// prefabs that have contents: the desk with its nine chairs and the croupier, and the panels with
    /// lists (seats, emojis, cards) or children the code reads. The others come from the plain
    /// placeholder prefab of their name.
    /// </summary>
    public static class PokerScene
    {
        public const string Name = "TexasHoldemPoker";

        /// <summary>
        /// Links the scene name to BuildScene and each listed prefab name to its builder; every
        /// builder creates a new object graph each time it is called.
        /// </summary>
        public static void Register()
        {
            SceneManager.Register(Name, BuildScene);
            Resources.PrefabBuilders["TexasDesk"] = BuildDesk;
            Resources.PrefabBuilders["SelectChairPanel"] = BuildSelectChairPanel;
            Resources.PrefabBuilders["SetPanel"] = BuildSetPanel;
            Resources.PrefabBuilders["SocialPanel"] = BuildSocialPanel;
            Resources.PrefabBuilders["Operatingecord"] = BuildOperatingecord;
            Resources.PrefabBuilders["PlayerSettlementInformation"] = BuildSettlementRow;
            Resources.PrefabBuilders["GameBasePanel"] = BuildGameBasePanel;
            // The two rank rows need no children, so each is a bare UI object with its component,
            // built fresh by a lambda over Ui.
            Resources.PrefabBuilders["RankInfoPerfab"] = () => Ui("RankInfoPerfab", typeof(RankInfoPerfab));
            Resources.PrefabBuilders["RankElement"] = () => Ui("RankElement", typeof(RankElement));
        }

        // ------------------------------------------------------------------ the scene

        static void BuildScene()
        {
            // Started straight in the table, the session object that the way back uses comes with it, and the
            // host start's sign-in: the world's player needs the avatar on the way back.
            if (GameStart.INSTANCE == null)
            {
                new GameObject("GameStart", typeof(GameStart), typeof(Mirror.NetworkIdentity), typeof(MS.GameMgr));
                // Both objects are made only when GameStart.INSTANCE is null, so entering the
                // table while a GameStart instance already exists adds neither.
                new GameObject("TableSignIn", typeof(TableSignIn));
            }
            // The camera is placed 6 up and 7 back from the origin and tilted 40 degrees down, so
            // it looks down onto the area around the origin.
            var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraControl));
            // The tag makes Camera.main return this camera.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 6f, -7f);
            camera.transform.eulerAngles = new Vector3(40f, 0f, 0f);

            // Without an EventSystem the UI buttons would receive no clicks.
            new GameObject("EventSystem", typeof(EventSystem));
            var canvas = Ui("Canvas", typeof(Canvas));
            Transform uiRoot = Ui("UIRoot").transform;
            Transform menuRoot = Ui("MenuRoot").transform;
            Transform popRoot = Ui("PopRoot").transform;
            // The three roots share the canvas in this order, so anything under PopRoot draws
            // above MenuRoot, and MenuRoot above UIRoot.
            uiRoot.SetParent(canvas.transform, false);
            menuRoot.SetParent(canvas.transform, false);
            popRoot.SetParent(canvas.transform, false);

            // App shares its object with the message scripts and NetworkDisconnection, and is
            // handed the three roots by member name.
            var app = new GameObject("App", typeof(App), typeof(MessageReceivingScript), typeof(MessageDisposeScript), typeof(NetworkDisconnection));
            Set(app.GetComponent<App>(), "mUIRoot", uiRoot);
            Set(app.GetComponent<App>(), "mMenuRoot", menuRoot);
            Set(app.GetComponent<App>(), "mPopRoot", popRoot);

            // Each parent is an empty child of GameControl, so whatever is put under them moves
            // with GameControl.
            var game = new GameObject("GameControl", typeof(GameControl), typeof(TexasPokerRoom));
            Set(game.GetComponent<GameControl>(), "mPlayerParent", Child(game, "Players").transform);
            Set(game.GetComponent<GameControl>(), "mTexasDeskParent", Child(game, "DeskRoot").transform);
            Set(game.GetComponent<TexasPokerRoom>(), "mTexasPokerRoomParent", Child(game, "RoomRoot").transform);

            // The pools and the time-zone switcher stand alone, with nothing set on them here.
            new GameObject("IpTimeZoneSwitcher", typeof(IpTimeZoneSwitcher));
            new GameObject("HideChipsPool", typeof(HideChipsPool));
            new GameObject("PlayingCardsPool", typeof(PlayingCardsPool));
        }

        // ------------------------------------------------------------------ the desk

        /// <summary>Nine chairs round the table (seat n at angle 40·(n-1)), the croupier and the board slots.</summary>
        static GameObject BuildDesk()
        {
            var desk = new GameObject("TexasDesk", typeof(TexasDesk));
            var croupierGo = Child(desk, "Croupier", typeof(CroupierControl));
            // The croupier stands 1 up and 3 toward +z. The deck and fold pile are placed from the
            // croupier, half a unit back toward the centre, with the fold pile 1 unit to the side.
            croupierGo.transform.localPosition = new Vector3(0f, 1f, 3f);
            var croupier = croupierGo.GetComponent<CroupierControl>();
            Set(croupier, "mDealPosition", Place(croupierGo, "Deck", new Vector3(0f, 0f, -0.5f)));
            Set(croupier, "mFoldCardPosition", Place(croupierGo, "FoldPile", new Vector3(1f, 0f, -0.5f)));
            // The pot point is parented to the desk, not to the croupier, though the croupier
            // holds it.
            Set(croupier, "mPotArea", Place(desk, "Pot", new Vector3(0f, 1f, 0.8f)));
            var slots = new List<PublicCardPos>();
            for (int i = 0; i < 5; i++)
            {
                var slot = Child(desk, "PublicCard" + i, typeof(PublicCardPos));
                // Slots are 0.6 apart and centred on x = 0, so indexes 0 to 4 give x = -1.2, -0.6,
                // 0, 0.6 and 1.2. Each slot also keeps its own index.
                slot.transform.localPosition = new Vector3(-1.2f + i * 0.6f, 1f, 0f);
                Set(slot.GetComponent<PublicCardPos>(), "mPublicCardIndex", i);
                slots.Add(slot.GetComponent<PublicCardPos>());
            }
            // The croupier gets the slots in index order.
            Set(croupier, "mPublicCardPosList", slots);
            Set(desk.GetComponent<TexasDesk>(), "mCroupierControl", croupier);
            Set(desk.GetComponent<TexasDesk>(), "mSpectatorPoint", Place(desk, "Spectators", new Vector3(0f, 0f, -5f)));

            var chairs = new List<Chair>();
            for (int seat = 1; seat <= 9; seat++)
            {
                // Rotating (0, 0, -1) by the seat's angle gives the seat's outward line. Seat 1
                // (0°) sits at (0, 0, -3), on the camera's side; seat 4 (120°) sits at about
                // (-2.6, 0, 1.5).
                float angle = 40f * (seat - 1);
                Quaternion turn = Quaternion.Euler(0f, angle, 0f);
                Vector3 outward = turn * new Vector3(0f, 0f, -1f);
                var chairGo = Child(desk, "Chair" + seat, typeof(Chair));
                chairGo.transform.localPosition = outward * 3f;
                var chair = chairGo.GetComponent<Chair>();
                // Chair n is given WayPointType n by a plain cast, and its sit position is the
                // same point as its local position.
                Set(chair, "mWayPointType", (WayPointType)seat);
                Set(chair, "mRotation", angle);
                Set(chair, "mSitDownMove", 1f);
                Set(chair, "mSitPosition", outward * 3f);
                Set(chair, "mPitchCardVectorY", 0.01f);

                var poolGo = Child(chairGo, "PlayerCardPool", typeof(PlayerCardPool));
                poolGo.transform.localPosition = Vector3.zero;
                var pool = poolGo.GetComponent<PlayerCardPool>();
                // Coin and bet points are laid out in the desk's frame along the outward line, 2.3
                // and 1.6 from the centre at height 1. They are then moved under the card pool,
                // keeping their world position.
                Set(pool, "mCoinArea", Place(desk, "Coins" + seat, outward * 2.3f + new Vector3(0f, 1f, 0f), poolGo));
                Set(pool, "mBetChipArea", Place(desk, "Bet" + seat, outward * 1.6f + new Vector3(0f, 1f, 0f), poolGo));
                var chipNumber = Child(poolGo, "PlayerChipNumber", typeof(PlayerChipNumber));
                Set(pool, "mPlayerChipNumber", chipNumber.GetComponent<PlayerChipNumber>());
                var botChipRect = Child(poolGo, "BotChipRect", typeof(BotChipRect));
                Set(pool, "mBotChipRect", botChipRect.GetComponent<BotChipRect>());
                var layouts = new List<PokerLayout>();
                for (int c = 0; c < 2; c++)
                {
                    var layout = Child(poolGo, "Card" + c, typeof(PokerLayout));
                    // Hole-card points are set in world space from the desk's position: 2 out, 1
                    // up, and 0.15 to either side across the seat line. Card 0 takes the -0.15
                    // side and Layout 0.
                    layout.transform.position = desk.transform.position + outward * 2f + turn * new Vector3(c == 0 ? -0.15f : 0.15f, 1f, 0f);
                    Set(layout.GetComponent<PokerLayout>(), "mLayout", (Layout)c);
                    layouts.Add(layout.GetComponent<PokerLayout>());
                }
                Set(pool, "mPokerLayoutList", layouts);
                // The pool is held by its chair, and the chair is held by the desk's list, in seat
                // order 1 to 9.
                Set(chair, "mPlayerCardPool", pool);
                chairs.Add(chair);
            }
            // Each chair links to the next seat, and the modulo closes the ring: for chair 9, (8 +
            // 1) % 9 = 0 points back to chair 1.
            for (int i = 0; i < chairs.Count; i++) Set(chairs[i], "mNestChair", chairs[(i + 1) % chairs.Count]);
            Set(desk.GetComponent<TexasDesk>(), "mChairList", chairs);
            return desk;
        }

        // ------------------------------------------------------------------ panels

        static GameObject BuildSelectChairPanel()
        {
            var panel = Ui("SelectChairPanel", typeof(SelectChairPanel));
            var seats = new List<UISelectChair>();
            for (int seat = 1; seat <= 9; seat++)
            {
                // Seats are UI children of the panel in seat order, and the list keeps that order.
                var go = Ui("Seat" + seat, typeof(UISelectChair));
                go.transform.SetParent(panel.transform, false);
                // This uses the same cast as the desk's chairs, so UI seat n and chair n carry the
                // same WayPointType.
                Set(go.GetComponent<UISelectChair>(), "mWayPointType", (WayPointType)seat);
                seats.Add(go.GetComponent<UISelectChair>());
            }
            Set(panel.GetComponent<SelectChairPanel>(), "mUiSelectChairList", seats);
            return panel;
        }

        /// <summary>Each switch button has its "on" mark as child 0.</summary>
        static GameObject BuildSetPanel()
        {
            var panel = Ui("SetPanel", typeof(SetPanel));
            // Each string serves as both the button object's name and the member name given to
            // Set.
            foreach (string name in new[] { "mVibrate", "mChipsAlwaysApera", "mMusic", "mSound", "mVoice" })
            {
                var button = Ui(name, typeof(Image), typeof(Button));
                button.transform.SetParent(panel.transform, false);
                Ui("On", typeof(Image)).transform.SetParent(button.transform, false);
                Set(panel.GetComponent<SetPanel>(), name, button.GetComponent<Button>());
            }
            foreach (string name in new[] { "mMusicSlider", "mSoundSlider", "mVoiceSlider" })
            {
                var slider = Ui(name, typeof(Slider));
                slider.transform.SetParent(panel.transform, false);
                // Sliders run in whole steps up to 100; the minimum stays at the Slider default of
                // 0.
                slider.GetComponent<Slider>().maxValue = 100f;
                slider.GetComponent<Slider>().wholeNumbers = true;
                Set(panel.GetComponent<SetPanel>(), name, slider.GetComponent<Slider>());
            }
            return panel;
        }

        /// <summary>The emoji and phrase tabs, six emojis and the stock phrases.</summary>
        static GameObject BuildSocialPanel()
        {
            var panel = Ui("SocialPanel", typeof(SocialPanel));
            var emojiPage = Ui("EmojiPage");
            var phrasePage = Ui("PhrasePage");
            emojiPage.transform.SetParent(panel.transform, false);
            phrasePage.transform.SetParent(panel.transform, false);

            var tabs = new List<SocialBtn>();
            // Only these two tabs are built. Each gets a Button child and is tied to the page it
            // belongs to.
            foreach (SocialType type in new[] { SocialType.Emoji, SocialType.Phrase })
            {
                var tab = Ui(type + "Tab", typeof(SocialBtn));
                tab.transform.SetParent(panel.transform, false);
                var button = Ui("Button", typeof(Image), typeof(Button));
                button.transform.SetParent(tab.transform, false);
                Set(tab.GetComponent<SocialBtn>(), "mSocialType", type);
                Set(tab.GetComponent<SocialBtn>(), "mSocialBtn", button.GetComponent<Button>());
                Set(tab.GetComponent<SocialBtn>(), "mInterface", type == SocialType.Emoji ? emojiPage : phrasePage);
                tabs.Add(tab.GetComponent<SocialBtn>());
            }
            Set(panel.GetComponent<SocialPanel>(), "mSocialBtnList", tabs);

            var emojis = new List<Emoji>();
            // One Emoji is made per EmojiType value, named after that value and in the order
            // Enum.GetValues returns. A new enum value therefore gets a button here with no other
            // change.
            foreach (EmojiType type in Enum.GetValues(typeof(EmojiType)))
            {
                var emoji = Ui(type.ToString(), typeof(Emoji));
                emoji.transform.SetParent(emojiPage.transform, false);
                Set(emoji.GetComponent<Emoji>(), "mEmojiType", type);
                emojis.Add(emoji.GetComponent<Emoji>());
            }
            Set(panel.GetComponent<SocialPanel>(), "mEmojiList", emojis);

            var phrases = new List<PhraseBtn>();
            // Phrase buttons follow SocialConfig.PhraseList as it is when the prefab is built; an
            // empty list leaves the phrase page without buttons.
            List<string> list = SocialConfig.PhraseList;
            for (int i = 0; i < list.Count; i++)
            {
                var phrase = Ui("Phrase" + i, typeof(PhraseBtn));
                phrase.transform.SetParent(phrasePage.transform, false);
                Set(phrase.GetComponent<PhraseBtn>(), "mPhrase", list[i]);
                phrases.Add(phrase.GetComponent<PhraseBtn>());
            }
            Set(panel.GetComponent<SocialPanel>(), "mPhraseBtnList", phrases);
            return panel;
        }

        /// <summary>The hand history: a scroll view around the rows, the board's five cards, the hand label.</summary>
        static GameObject BuildOperatingecord()
        {
            var panel = Ui("Operatingecord", typeof(Operatingecord));
            var scroll = Ui("ScrollView", typeof(ScrollRect));
            scroll.transform.SetParent(panel.transform, false);
            var content = Ui("Content");
            content.transform.SetParent(scroll.transform, false);
            // The ScrollRect is given Content as the object it scrolls. The panel receives the two
            // transforms rather than the components.
            scroll.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
            Set(panel.GetComponent<Operatingecord>(), "mScrollRect", (RectTransform)scroll.transform);
            Set(panel.GetComponent<Operatingecord>(), "mContent", content.transform);
            var board = Ui("PublicCard", typeof(PublicCard));
            board.transform.SetParent(panel.transform, false);
            // The five board cards are children of PublicCard and are handed to it, not to the
            // panel.
            Set(board.GetComponent<PublicCard>(), "mUIPublicCard", Cards(board, 5));
            Set(panel.GetComponent<Operatingecord>(), "mPublicCard", board.GetComponent<PublicCard>());
            return panel;
        }

        static GameObject BuildSettlementRow()
        {
            var row = Ui("PlayerSettlementInformation", typeof(PlayerSettlementInformation));
            // Each settlement row gets two card images, with indexes 0 and 1, directly under the
            // row.
            Set(row.GetComponent<PlayerSettlementInformation>(), "mPlayerCardList", Cards(row, 2));
            return row;
        }

        /// <summary>The main panel: its hole and board card images, and the action bar holding the four bet buttons.</summary>
        static GameObject BuildGameBasePanel()
        {
            var panel = Ui("GameBasePanel", typeof(GameBasePanel));
            var basePanel = panel.GetComponent<GameBasePanel>();
            var hand = Ui("HandCards");
            hand.transform.SetParent(panel.transform, false);
            Set(basePanel, "mHandCardList", Cards(hand, 2));
            var board = Ui("PublicCards");
            board.transform.SetParent(panel.transform, false);
            Set(basePanel, "mPublicCardList", Cards(board, 5));
            var bar = Ui("ActionBar");
            bar.transform.SetParent(panel.transform, false);
            // The bar object itself is handed over, and the four buttons are made as its children.
            Set(basePanel, "mActionBar", bar);
            foreach (string name in new[] { "mFoldButton", "mCallButton", "mCheckButton", "mRaiseButton" })
            {
                var button = Ui(name, typeof(Image), typeof(Button));
                button.transform.SetParent(bar.transform, false);
                Set(basePanel, name, button.GetComponent<Button>());
                // Only the call button gets a Text child, handed over as mCallButtonText.
                if (name == "mCallButton")
                {
                    var text = Ui("Text", typeof(Text));
                    text.transform.SetParent(button.transform, false);
                    Set(basePanel, "mCallButtonText", text.GetComponent<Text>());
                }
            }
            return panel;
        }

        // ------------------------------------------------------------------ helpers

        /// <summary>n card images (UICard with its Image), indexes 0..n-1.</summary>
        static List<UICard> Cards(GameObject parent, int n)
        {
            var cards = new List<UICard>();
            for (int i = 0; i < n; i++)
            {
                var card = Ui("Card" + i, typeof(Image), typeof(UICard));
                card.transform.SetParent(parent.transform, false);
                // Index and Image both come from the loop, so card i of the list has mCardIndex i
                // and its own Image as mPublicCard. This holds for hand and board cards alike.
                Set(card.GetComponent<UICard>(), "mCardIndex", i);
                Set(card.GetComponent<UICard>(), "mPublicCard", card.GetComponent<Image>());
                cards.Add(card.GetComponent<UICard>());
            }
            return cards;
        }

        static GameObject Ui(string name, params Type[] types)
        {
            var go = new GameObject(name);
            // The RectTransform is added before any other component and replaces the plain
            // Transform, so each listed component is added to a UI object.
            go.AddComponent<RectTransform>();
            foreach (Type t in types) go.AddComponent(t);
            return go;
        }

        /// <summary>An empty point at a position relative to root, parented to parent (root when null).</summary>
        static Transform Place(GameObject root, string name, Vector3 localPosition, GameObject parent = null)
        {
            var go = new GameObject(name);
            // Parenting with worldPositionStays false makes localPosition relative to root. The
            // second SetParent keeps that world position while moving the point under parent.
            go.transform.SetParent(root.transform, false);
            go.transform.localPosition = localPosition;
            if (parent != null) go.transform.SetParent(parent.transform, true);
            return go.transform;
        }
    }

    /// <summary>The host start's sign-in (as HostLogin does it, without loading the map) when the table is the first scene.</summary>
    public class TableSignIn : MonoBehaviour
    {
        void Awake()
        {
            // Awake runs when BuildScene adds this component to a new active object, so sign-in
            // starts while the scene is being built.
            HostLogin.SignIn();
        }
    }
}
