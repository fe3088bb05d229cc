/*
 * Lets the player pick a raise size with a slider or go all in, then sends the choice through
 * MessageSendScript.RequestBottomPour. Each Show re-runs InitPanel, which reads the stack from the
 * chair's PlayerInfo and the minimum raise from TexasDesk. InitPanel then either locks the panel
 * to an all-in-sized display or lets UpdateRaiseAmount map slider positions to amounts. The amount
 * text is what GetRaiseAmount reads back on click, and mBotAction holds the action code chosen
 * with it. A click outside the panel rectangle hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 加注面板
    /// </summary>
    public class RaisePanel : MonoBehaviour
    {
        /// <summary>
        /// 加注面板实例
        /// </summary>
        public static RaisePanel Instance { get; private set; }

        [Header("UI")]
        /// <summary>
        /// 本轮加注的筹码数量文本
        /// </summary>
        [SerializeField]
        private Text m_RaiseAmountText;
        /// <summary>
        /// 滑动条划分加注筹码数量
        /// </summary>
        [SerializeField]
        private Slider m_Slider;
        /// <summary>
        /// 确认加注按钮
        /// </summary>
        [SerializeField]
        private Button m_RaiseButton;
        /// <summary>
        /// 全下按钮
        /// </summary>
        [SerializeField]
        private Button m_AllInButton;
        /// <summary>
        /// 面板RectTransform组件
        /// 用于屏幕透射范围检测
        /// </summary>
        [SerializeField]
        private RectTransform m_PanelRect;
        /// <summary>
        /// 可加注最小值
        /// </summary>
        private int m_MinRaise;
        /// <summary>
        /// 可加注最大值
        /// </summary>
        private int m_MaxChips;
        /// <summary>
        /// 精细值的上限
        /// </summary>
        private int m_FineEnd;
        /// <summary>
        /// 本轮下注的动作类型
        /// </summary>
        public byte mBotAction;
        /// <summary>
        /// 是否可进行加注操作
        /// </summary>
        private bool m_CanRaise = false;

        /// <summary>
        /// Registers the singleton, wires the raise and all-in buttons and the slider, and hides the
        /// panel at load. Limits are recomputed in InitPanel each time Show enables it.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            m_RaiseButton.onClick.AddListener(OnRaiseClicked);
            m_AllInButton.onClick.AddListener(OnAllInClicked);
            m_Slider.onValueChanged.AddListener(value => OnSliderChanged(m_Slider));
            Hide();
        }

        private void OnEnable()
        {
            InitPanel();
            AddBackgroundListener();
        }

        private void InitPanel()
        {
            m_Slider.value = 0;

            TexasDesk desk = TexasDesk.instance;
            // The null-conditional chain means a missing panel, chair, card pool or player info
            // hides the panel instead of throwing.
            PlayerInfo playerInfo = GameBasePanel.instance?.Chair?.PlayerCardPool?.PlayerInfo;

            if (desk == null || playerInfo == null)
            {
                Hide();
                return;
            }

            // The player's brought-in chips are the upper bound for every amount on this panel.
            m_MaxChips = playerInfo.DragInChip;

            // The minimum raise is the desk's minimum bet or the big blind, whichever is larger.
            // For example, a desk minimum of 10 with a big blind of 20 gives 20.
            m_MinRaise = Mathf.Max(
                desk.GetMinBotNumber(),
                GameInfoManager.RoomBigBlind
            );

            // If the stack cannot exceed the current highest bet, no raise is possible. The text
            // shows the whole stack, the slider is pinned to its end and locked, and only the
            // raise button is disabled; the all-in button keeps its previous state.
            if (m_MaxChips <= desk.GetCurrentMaxBetAmount())
            {
                m_FineEnd = m_MaxChips;
                SetAmount(m_MaxChips);

                // SetValueWithoutNotify bypasses the slider listener, which would otherwise
                // overwrite this amount through UpdateRaiseAmount.
                m_Slider.SetValueWithoutNotify(1f);
                m_Slider.interactable = false;

                SetRaiseInteractable(false);
                return;
            }

            // m_FineEnd, the amount reached at the 30% slider mark, is three minimum raises unless
            // the stack is smaller. For example, a minimum of 20 and a stack of 500 give 60.
            m_FineEnd = Mathf.Min(m_MinRaise * 3, m_MaxChips);

            m_Slider.minValue = 0f;
            m_Slider.maxValue = 1f;
            m_Slider.wholeNumbers = false;
            m_Slider.interactable = true;

            GameBasePanel.instance.InitSliderValue(100);

            float normalized = 0f;

            // Starting at 0 puts the display on the lowest step, which the t <= 0.01 branch
            // handles.
            m_Slider.SetValueWithoutNotify(normalized);
            UpdateRaiseAmount(normalized);

            SetRaiseInteractable(true);
            SetAllInInteractable(true);
        }

        /// <summary>
        /// 滑动条值改变回调
        /// </summary>
        public void OnSliderChanged(Slider slider)
        {
            UpdateRaiseAmount(slider.value);
        }

        /// <summary>
        /// 将滑动进度映射为筹码加注数量
        /// 分段规则：
        /// 前30% 精细控制
        /// 后70% 正常加速
        /// </summary>
        private void UpdateRaiseAmount(float t)
        {
            // The bottom 1% of the slider is a separate step. The amount is the minimum raise
            // minus the chips already bet (BotChip), capped by the stack, so a minimum of 20 with
            // 5 already in shows 15. The action code is 3 when the last bet's current maximum is
            // 0, and 2 otherwise.
            if (t <= 0.01f)
            {
                int chip = GameBasePanel.instance.Chair.PlayerCardPool.BotChip;

                SetAmount(Mathf.Min(m_MinRaise - chip, m_MaxChips));

                LastBot last = TexasDesk.instance.LastBot;

                Debug.Log(" 101 _lastbot.mCurrentMaxBetAmount                   " + last.mCurrentMaxBetAmount);

                if (last.mCurrentMaxBetAmount == 0)
                {
                    mBotAction = 3;
                }
                else
                {
                    mBotAction = 2;
                }

                Debug.Log(" mBotAction                 " + mBotAction);
                return;
            }

            float value;

            // Above that step, the first 30% runs linearly from twice the minimum to m_FineEnd,
            // and the rest runs from m_FineEnd to the whole stack. With a minimum of 20, a stack
            // of 500 and m_FineEnd at 60: t = 0.15 gives 50, t = 0.65 gives 280, and t = 1 gives
            // 500.
            if (t <= 0.3f)
            {
                float r = t / 0.3f;

                value = Mathf.Lerp(
                    m_MinRaise * 2,
                    m_FineEnd,
                    r
                );
            }
            else
            {
                float r = (t - 0.3f) / 0.7f;

                value = Mathf.Lerp(
                    m_FineEnd,
                    m_MaxChips,
                    r
                );
            }

            int roundedValue = Mathf.RoundToInt(value);

            // The lower clamp is twice the minimum unless the stack is smaller, in which case a
            // short stack yields its full amount.
            roundedValue = Mathf.Clamp(
                roundedValue,
                Mathf.Min(m_MinRaise * 2, m_MaxChips),
                m_MaxChips
            );

            SetAmount(roundedValue);

            // Any amount above the bottom step is sent with action code 3.
            mBotAction = 3;
        }

        /// <summary>
        /// 设置加注文本
        /// </summary>
        private void SetAmount(int value)
        {
            Debug.Log(value);

            m_RaiseAmountText.text = value.ToString();
        }

        /// <summary>
        /// 获取当前加注值
        /// </summary>
        public int GetRaiseAmount()
        {
            // The displayed text is the source of the amount that gets sent. If the text does not
            // parse, the minimum raise is used instead.
            if (!int.TryParse(m_RaiseAmountText.text, out int result))
            {
                return m_MinRaise;
            }

            return result;
        }

        /// <summary>
        /// 点击加注按钮
        /// </summary>
        public void OnRaiseClicked()
        {
            // After a send the raise button stays disabled until InitPanel or ResetButtons enables
            // it again.
            if (!m_CanRaise) return;

            int amount = GetRaiseAmount();

            GameBasePanel.instance.Operation = true;

            MessageSendScript.RequestBottomPour(
                mBotAction,
                amount
            );

            SetRaiseInteractable(false);
            Hide();
        }

        /// <summary>
        /// 点击ALL IN
        /// </summary>
        public void OnAllInClicked()
        {
            // m_MaxChips comes from the most recent InitPanel. A stack of zero or less shows a tip
            // instead of sending anything.
            if (m_MaxChips <= 0)
            {
                GameUIManage.ShowUIPanel(PanelName.TipsPanel);
                TipsPanel.instance.Tips = "The number of chips is not enough.";
                Hide();
                return;
            }

            GameBasePanel.instance.Operation = true;

            // All-in always sends action code 3 with the whole stack, whatever the slider
            // position.
            MessageSendScript.RequestBottomPour(
                3,
                m_MaxChips
            );

            SetAllInInteractable(false);
            Hide();
        }

        /// <summary>
        /// 添加背景点击监听
        /// </summary>
        private void AddBackgroundListener()
        {
            // The trigger is added only once, so repeated Show calls do not stack click handlers.
            if (GetComponent<EventTrigger>() != null)
                return;

            EventTrigger trigger = gameObject.AddComponent<EventTrigger>();

            EventTrigger.Entry entry = new EventTrigger.Entry
            {
                eventID = EventTriggerType.PointerClick
            };

            entry.callback.AddListener((data) =>
            {
                PointerEventData pointerData = (PointerEventData)data;

                // The EventTrigger on this object receives clicks that land on it. Any click point
                // outside m_PanelRect, tested with the event's press camera, hides the panel.
                bool inside = RectTransformUtility.RectangleContainsScreenPoint(
                    m_PanelRect,
                    pointerData.position,
                    pointerData.pressEventCamera
                );

                if (!inside)
                {
                    Hide();
                }
            });

            trigger.triggers.Add(entry);
        }

        public void SetRaiseInteractable(bool interactable)
        {
            m_CanRaise = interactable;

            m_RaiseButton.interactable = interactable;
        }

        private void SetAllInInteractable(bool interactable)
        {
            m_AllInButton.interactable = interactable;
        }

        public void ResetButtons()
        {
            SetRaiseInteractable(true);
            SetAllInInteractable(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
