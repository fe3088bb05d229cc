/*
 * Formats tournament start and end times for display according to the login time zone.
 * SetGameLoginTimeZone writes the zone string onto the loaded asset. GetGameTime later matches
 * that string against mMatchTimeZoneList and, based on the entry's TimeZone value, hands off to
 * UKTime or BJTime. UKTime parses the time as UTC and converts it with
 * IpTimeZoneSwitcher.Instance.TZ, while BJTime passes the text through unchanged. Both add a
 * StartTime or EndTime label unless history is set.
 */
using System.Collections.Generic;
using Google.Protobuf;
using UnityEngine;
namespace TexasHoldemPoker 
{
    [CreateAssetMenu]
    public class MatchConfig : ScriptableObject
    {
        [Header("当前登录时区")]
        [SerializeField] string mTimeZone;
        /// <summary>
        /// Each entry pairs a zone string, compared with mTimeZone, with the TimeZone value that
        /// selects the formatter.
        /// </summary>
        public List<MatchTimeZone> mMatchTimeZoneList;


        public static MatchConfig mConfig;

        private static MatchConfig LoadMatchConfig()
        {
            if (mConfig == null)
            {
                return Resources.Load<MatchConfig>("Config/MatchConfig");
            }
            return mConfig;
        }

        /// <summary>
        /// Changes the field on the loaded asset object itself; nothing is written when the asset
        /// fails to load.
        /// </summary>
        public static void SetGameLoginTimeZone(string timeZone)
        {
            MatchConfig matchConfig = LoadMatchConfig();
            if (matchConfig != null)
            {
                matchConfig.mTimeZone = timeZone;
            }
        }

        private static string GetGameLoginTimeZone()
        {
            MatchConfig matchConfig = LoadMatchConfig();
            if (matchConfig != null)
            {
                return matchConfig.mTimeZone;
            }

            return string.Empty;
        }

        public static string GetMatchTips(string tips,string startTime)
        {

            // Tip text that contains "notify" is shown as given; otherwise a fixed message is
            // built from the start time, for example with a BJ zone and startTime "20:00" it reads
            // "... It will start at StartTime : 20:00".
            if (tips.Contains("notify"))
            {
                return tips;
            }
            else
            {
                return "The next tournament has not started. It will start at " + GetGameTime(startTime, StartAndEnd.Start,false); ;
            }
        }
        public static string GetGameTime(string time, StartAndEnd startAndEnd,bool history)
        {
            MatchConfig matchConfig = LoadMatchConfig();
            if (matchConfig != null)
            {
                for (int i = 0; i < matchConfig.mMatchTimeZoneList.Count; i++)
                {
                    // Exact, case-sensitive comparison with the stored zone string, which is read
                    // again for each entry.
                    if (matchConfig.mMatchTimeZoneList[i].mMatchTimeZoneString == GetGameLoginTimeZone())
                    {
                        // If a matching entry's TimeZone is neither UK nor BJ, the switch does
                        // nothing and the loop goes on to later entries; if no entry is usable,
                        // the result is string.Empty.
                        switch (matchConfig.mMatchTimeZoneList[i].mMatchTimeZone)
                        {
                            case TimeZone.UK:
                                return UKTime(time, startAndEnd,history);                               
                            case TimeZone.BJ:
                                return BJTime(time, startAndEnd,history);                               
                        }
                    }
                }
            }
            return string.Empty;
        }

         public static string BJTime(string time, StartAndEnd startAndEnd,bool history)
         {
             // The time string is returned unchanged; a label is added only outside history mode.
             if (StartAndEnd.Start == startAndEnd)
             {
                if (history)
                {
                    return time;
                }
                else
                {
                    return "StartTime : " + time;
                }
             }
             else
             {
               if (history)
               {
                    return time;
               }
               else
               {
                    return "EndTime : " + time;
               }

             }

         }
        public static string UKTime(string time, StartAndEnd startAndEnd, bool history)
        {
            // AssumeUniversal together with AdjustToUniversal reads a string without an offset as
            // UTC and normalises one with an offset to UTC, so ConvertTimeFromUtc always receives
            // a UTC value.
            if (System.DateTime.TryParse(time, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal, out var utcDateTime))
            {
                // 转换为本地时间
                var localTime = System.TimeZoneInfo.ConvertTimeFromUtc(utcDateTime, IpTimeZoneSwitcher.Instance.TZ);
                if (StartAndEnd.Start == startAndEnd)
                {
                    if (history)
                    {
                        // ToString uses the current culture's default date-time format.
                        return localTime.ToString();
                    }
                    else
                    {
                        return "StartTime : " + localTime.ToString();
                    }
                }
                else
                {
                    if (history)
                    {
                        return localTime.ToString();
                    }
                    else
                    {
                        return "EndTime : " + localTime.ToString();
                    }

                }
            }
            // Text that does not parse gives string.Empty, whatever the other arguments are.
            return string.Empty; 
        }
    }
}
