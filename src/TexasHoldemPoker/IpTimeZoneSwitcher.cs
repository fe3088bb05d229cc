/*
 * Keeps a TimeZoneInfo for the player's location and converts times with it. Awake keeps the first
 * instance as the shared one and destroys later duplicates. Start picks a zone from the IANA id
 * cached in PlayerPrefs, or else the system local zone. A coroutine then asks an IP geolocation
 * service for the zone, replacing TZ and the cache when the reply resolves. Zone names go through
 * TryGetTZ, which maps known IANA names to Windows ids before asking the system.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace TexasHoldemPoker
{
    public class IpTimeZoneSwitcher : MonoBehaviour
    {
        // 【核心补充1：静态实例】全局单例访问，解决找不到实例报错
        public static IpTimeZoneSwitcher Instance { get; private set; }
        // 【核心补充2：TZ属性】你游戏代码依赖的TimeZoneInfo访问入口
        public TimeZoneInfo TZ { get; private set; }

        /// <summary>
        /// Stays empty until a cached id or a successful IP reply is applied. UtcOffset is set only
        /// by the IP reply.
        /// </summary>
        public string IanaId { get; private set; } = "";
        public string UtcOffset { get; private set; } = "";

        // IANA -> Windows 精准映射表
        private static readonly Dictionary<string, string> IanaToWindows = new Dictionary<string, string>()
        {
            { "Asia/Shanghai", "China Standard Time" },
            { "Asia/Chongqing", "China Standard Time" },
            { "Asia/Hong_Kong", "China Standard Time" },
            { "Asia/Taipei", "Taipei Standard Time" },
            { "Asia/Tokyo", "Tokyo Standard Time" },
            { "Asia/Seoul", "Korea Standard Time" },
            { "Asia/Singapore", "Singapore Standard Time" },
            { "Asia/Kolkata", "India Standard Time" },
            { "Asia/Bangkok", "SE Asia Standard Time" },
            { "Asia/Dubai", "Arabian Standard Time" },
            { "Europe/London", "GMT Standard Time" },
            { "Europe/Paris", "Romance Standard Time" },
            { "Europe/Berlin", "W. Europe Standard Time" },
            { "Europe/Moscow", "Russian Standard Time" },
            { "America/New_York", "Eastern Standard Time" },
            { "America/Chicago", "Central Standard Time" },
            { "America/Denver", "Mountain Standard Time" },
            { "America/Los_Angeles", "Pacific Standard Time" },
            { "America/Sao_Paulo", "E. South America Standard Time" },
            { "America/Mexico_City", "Central Standard Time (Mexico)" },
            { "Australia/Sydney", "AUS Eastern Standard Time" },
            { "Australia/Perth", "W. Australia Standard Time" },
            { "Pacific/Auckland", "New Zealand Standard Time" },
            { "UTC", "UTC" }
        };

        // ==================== 单例初始化 + 生命周期 ====================
        void Awake()
        {
            // 单例初始化，全局只保留一个实例
            if (Instance != null && Instance != this)
            {
                // A duplicate removes its whole GameObject, not just this component.
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }

        void Start()
        {
            // 1. 优先使用本地缓存时区，无联网也能正常显示时间
            string cacheIana = PlayerPrefs.GetString("IpTZ_Iana", "");
            // A cached id that no longer resolves falls through to the system local zone.
            if (!string.IsNullOrEmpty(cacheIana) && TryGetTZ(cacheIana, out var cacheTZ))
            {
                TZ = cacheTZ;
                IanaId = cacheIana;
                LogNow("【缓存】");
            }
            else
            {
                // 2. 无缓存时：默认使用系统本地时区
                TZ = TimeZoneInfo.Local;
                LogNow("【系统本地·等待IP】");
            }

            // 3. 异步拉取IP时区校正，不阻塞界面加载，加载成功自动覆盖时区
            StartCoroutine(LoadFromIp());
        }

        // ==================== 兼容IANA+Windows双格式时区解析 ====================
        bool TryGetTZ(string iana, out TimeZoneInfo tz)
        {
            tz = null;
            if (string.IsNullOrEmpty(iana)) return false;

            // 优先查映射表
            if (IanaToWindows.TryGetValue(iana, out string winId))
            {
                // A mapped id the system cannot find fails outright, without also trying the IANA
                // name. For example, Asia/Tokyo is looked up only as Tokyo Standard Time.
                try
                {
                    tz = TimeZoneInfo.FindSystemTimeZoneById(winId);
                    return true;
                }
                catch { return false; }
            }

            // fallback：直接当Windows格式匹配
            try
            {
                // Unmapped names are passed through unchanged, so they resolve only where the
                // system lookup accepts that form of id.
                tz = TimeZoneInfo.FindSystemTimeZoneById(iana);
                return true;
            }
            catch
            {
                return false;
            }
        }

        // ==================== 【核心补充3：适配游戏代码的时间接口方法】 ====================
        /// <summary>
        /// 获取当前IP所在时区的本地时间（游戏通用接口）
        /// </summary>
        public DateTime GetNow()
        {
            DateTime utc = DateTime.UtcNow;
            // Start always sets TZ, so the local-time branch only covers calls made before Start
            // runs.
            return TZ == null ? utc.ToLocalTime() : TimeZoneInfo.ConvertTimeFromUtc(utc, TZ);
        }

        /// <summary>
        /// 获取格式化好的当前时间字符串（游戏UI直接显示用）
        /// </summary>
        public string GetNowString(string format = "yyyy-MM-dd HH:mm:ss")
        {
            return GetNow().ToString(format);
        }

        /// <summary>
        /// 转换：UTC时间 → 当前时区本地时间（供其他方法复用）
        /// </summary>
        public DateTime ConvertFromUtc(DateTime utcTime)
        {
            // ConvertTimeFromUtc rejects a DateTime whose Kind is Local, so callers must pass UTC
            // or unspecified values.
            return TZ == null ? utcTime.ToLocalTime() : TimeZoneInfo.ConvertTimeFromUtc(utcTime, TZ);
        }

        /// <summary>
        /// 转换：本地时间 → UTC时间
        /// </summary>
        public DateTime ConvertToUtc(DateTime localTime)
        {
            // The value is read as wall-clock time in TZ; the library rejects a Kind that
            // contradicts TZ.
            return TZ == null ? localTime.ToUniversalTime() : TimeZoneInfo.ConvertTimeToUtc(localTime, TZ);
        }

        // ==================== IP解析请求 ====================
        [Serializable] class IpApiResp { public string status, timezone, utc_offset; }

        IEnumerator LoadFromIp()
        {
            using var req = UnityWebRequest.Get("http://ip-api.com/json/?fields=status,timezone,utc_offset");
            // After five seconds the request ends as a failure and the current zone is kept.
            req.timeout = 5; // 5秒超时
            yield return req.SendWebRequest();

            if (req.result == UnityWebRequest.Result.Success)
            {
                // JsonUtility fills fields by name, so the reply's keys must match status,
                // timezone and utc_offset.
                var resp = JsonUtility.FromJson<IpApiResp>(req.downloadHandler.text);
                if (resp.status == "success" && !string.IsNullOrEmpty(resp.timezone) && TryGetTZ(resp.timezone, out var parsedTZ))
                {
                    TZ = parsedTZ;
                    IanaId = resp.timezone;
                    UtcOffset = resp.utc_offset;

                    // Only the IANA id is cached, so after a restart UtcOffset stays empty until
                    // the next successful reply.
                    PlayerPrefs.SetString("IpTZ_Iana", resp.timezone);
                    PlayerPrefs.Save();
                    Debug.Log($"✅ IP 时区获取成功: {resp.timezone} (UTC{resp.utc_offset})");
                }
                else
                {
                    Debug.LogWarning("⚠️ IP-API 返回异常或时区转换失败，继续使用系统本地时区");
                }
            }
            else
            {
                Debug.LogWarning("⚠️ IP-API 请求失败: " + req.error + "，使用系统本地时区");
            }
            // Runs on every outcome, so the log shows which zone ended up in use.
            LogNow("【最终生效】");
        }

        // ==================== 工具方法+日志输出 ====================
        public void ClearCache()
        {
            // Removes only the stored id; the TZ in memory is unchanged until the next Start.
            PlayerPrefs.DeleteKey("IpTZ_Iana");
            PlayerPrefs.Save();
        }

        // 打印实时时间+偏移，日志里能看到当前格式化时间
        void LogNow(string tag)
        {
            DateTime dt = GetNow();
            // The offset is taken from the zone at the current UTC instant, so daylight saving is
            // included. For example, a zone five and a half hours ahead prints UTC+05:30.
            TimeSpan offset = TZ?.GetUtcOffset(DateTime.UtcNow) ?? TimeSpan.Zero;
            Debug.Log($"{tag} 时区ID={TZ?.Id ?? "null"} | 偏移=UTC{offset.Hours:+00;-00}:{offset.Minutes:00} | 时间={dt:yyyy-MM-dd HH:mm:ss}");
        }
    }
}
