/*
 * Keeps the hand-history navigation state: an ordered, duplicate-free list of hand IDs received
 * from the server, and the messages recorded for each game ID. Unlike the other config loaders,
 * LoadOperatingRecordConfig stores the loaded asset in mConfig. Because of that, the
 * non-serialized mHandIdList and mOperatingRecord persist between calls on the same instance.
 * SetOperatingRecordInfo fills the ID list, and the paging helpers read positions from it. The
 * last ID is the one opened first, GetHandID steps backward or forward and stops at both ends, and
 * LoadPage and GetHandidIndex report one-based positions.
 */
using Google.Protobuf.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker 
{
    [CreateAssetMenu]
    public class OperatingRecordConfig : ScriptableObject
    {
        /// <summary>
        /// Insertion order is the paging order; an ID is appended only when it is not already
        /// present.
        /// </summary>
        private List<string> mHandIdList = new List<string>();
        [SerializeField] string mGamblingPartyID;
        /// <summary>
        /// Keyed by game ID; each value collects messages in the order ReadInOperatingRecord
        /// received them.
        /// </summary>
        private Dictionary<string, List<SendMessage>> mOperatingRecord = new Dictionary<string, List<SendMessage>>();
        [SerializeField] GameObject mPlayerSettlementInformation;
        [SerializeField] List<CardBotAction> mCardBotActionList;

        /// <summary>
        /// Assigned on first load and reused afterwards, which is what keeps the runtime lists
        /// alive between calls.
        /// </summary>
        private static OperatingRecordConfig mConfig;
        public static GameObject LoadOperatingRecordObject => LoadOperatingRecordConfig().mPlayerSettlementInformation;

        public static int HandIdListCount => LoadOperatingRecordConfig().mHandIdList.Count;

        /// <summary>
        /// 获取到最下面的handdle
        /// </summary>
        /// <returns></returns>
        public static string GetOpenOperatingRecordHandid()
        {
            if (LoadOperatingRecordConfig() != null)
            {
                // An empty list gives string.Empty instead of indexing at -1.
                if (LoadOperatingRecordConfig().mHandIdList.Count <= 0)
                {
                    return string.Empty;
                }
                return LoadOperatingRecordConfig().mHandIdList[LoadOperatingRecordConfig().mHandIdList.Count - 1];
            }
            return string.Empty;
        }

        /// <summary>
        /// 把端口发过来的历史记录信息添加进去
        /// </summary>
        /// <param name="_gamblingPartyIDList"></param>
        public static void SetOperatingRecordInfo(RepeatedField<string> _gamblingPartyIDList)
        {
            OperatingRecordConfig config = LoadOperatingRecordConfig();
            if (config != null)
            {
                // IDs are added in incoming order, and each add is visible to the next Find, so
                // repeats within the same batch are also dropped; for example, an existing [a]
                // plus incoming [b, a, b] leaves [a, b].
                if (_gamblingPartyIDList.Count > 0)
                {
                    for (int i = 0; i < _gamblingPartyIDList.Count; i++)
                    {
                        if (config.mHandIdList.Find(s => { return s == _gamblingPartyIDList[i]; }) == null)
                        {
                            config.mHandIdList.Add(_gamblingPartyIDList[i]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 根据传入的ID获取进入的ID
        /// </summary>
        /// <param name="_id"></param>
        /// <param name="_action"></param>
        /// <returns></returns>
        public static string GetHandID(string _id, ButtonAction _action)
        {
            OperatingRecordConfig config = LoadOperatingRecordConfig();
            if (config != null)
            {
                for (int i = 0; i < config.mHandIdList.Count; i++)
                {
                    if (config.mHandIdList[i] == _id)
                    {
                        switch (_action)
                        {
                            // Last steps to the previous ID and stays on the first ID when already
                            // there; for example, in [a, b, c], (b, Last) gives a and (a, Last)
                            // gives a.
                            case ButtonAction.Last:
                                if (i - 1 < 0)
                                {
                                    return config.mHandIdList[i];
                                }
                                else
                                {
                                    return config.mHandIdList[i - 1];
                                }                             
                            // Nest steps forward and stops at the final ID: (b, Nest) gives c, and
                            // (c, Nest) gives c.
                            case ButtonAction.Nest:
                                if (i + 1 < config.mHandIdList.Count)
                                {
                                    return config.mHandIdList[i + 1];
                                }
                                else
                                {
                                    return config.mHandIdList[config.mHandIdList.Count - 1];
                                }
                        }
                    }
                }
            }
            // An unknown ID gives string.Empty, and so does an action the switch does not handle.
            return string.Empty;
        }
        /// <summary>
        /// 获取页数
        /// </summary>
        /// <param name="_partyID"></param>
        /// <returns></returns>
        public static string LoadPage(string _partyID)
        {
            OperatingRecordConfig config = LoadOperatingRecordConfig();
            if (config != null)
            {
                for (int i = 0; i < config.mHandIdList.Count; i++)
                {
                    if (config.mHandIdList[i] == _partyID)
                    {
                        // Returns the one-based position over the total; for example, the second
                        // of three IDs gives "2 / 3".
                        return (i + 1).ToString() + " / " + config.mHandIdList.Count.ToString();
                    }
                }
            }
            return string.Empty;
        }

        public static OperatingRecordConfig LoadOperatingRecordConfig()
        {
            if (mConfig == null)
                mConfig = Resources.Load<OperatingRecordConfig>("Config/OperatingRecordConfig");
            return mConfig;
        }

        /// <summary>
        /// 根据hangdid获取在列表中的第几页
        /// </summary>
        /// <param name="_hangid"></param>
        /// <returns></returns>
        public static string GetHandidIndex(string _hangid)
        {
            OperatingRecordConfig config = LoadOperatingRecordConfig();
            if (config != null)
            {
                for (int i = 0; i < config.mHandIdList.Count; i++)
                {
                    if (config.mHandIdList[i] == _hangid)
                    {
                        // Same one-based position as LoadPage, without the total.
                        return (i + 1).ToString();
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 如果没有记录，那么把这局游戏的赌局ID记录下来，把服务器返回的数据记录下来
        /// </summary>
        /// <param name="_partyID"></param>
        public static void ReadInOperatingRecord(string _partyID, SendMessage _sendMessage)
        {
            OperatingRecordConfig config = LoadOperatingRecordConfig();
            if (config != null)
            {
                // The first message for a game ID creates its list; later messages for that ID are
                // appended to it.
                if (!config.mOperatingRecord.ContainsKey(_partyID))
                {
                    var fill = new List<SendMessage>() { _sendMessage };
                    config.mOperatingRecord.Add(_partyID, fill);
                }
                else
                {
                    config.mOperatingRecord[_partyID].Add(_sendMessage);
                }
            }

        }




        public static CardBotAction LoadCardAtionIcon(int _byte)
        {
            OperatingRecordConfig config = LoadOperatingRecordConfig();
            if (config != null)
            {
                for (int i = 0; i < config.mCardBotActionList.Count; i++)
                {
                    // The int argument is compared with mBotAction; the first matching entry is
                    // returned, or null if none matches.
                    if (config.mCardBotActionList[i].mBotAction == _byte)
                    {
                        return config.mCardBotActionList[i];
                    }
                }
            }
            return null;
        }
    }
}
