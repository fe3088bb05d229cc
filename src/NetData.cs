/*
 * Process-wide static store for values shared between network code and UI. It holds the two values
 * used to build MyNetworkServer's auth header, server response objects, treasure-box and coin
 * state, uploaded pictures and the lottery winner's name. Most response-type fields start as empty
 * instances, so readers don't meet null before the first reply. The treasure-box open count is
 * capped through a property and drives a coin-limit lookup.
 */
using System;
using System.Collections.Generic;
using TriLib;
using UnityEngine;
using UnityEngine.Networking;

public class NetData
{
    public static string rsaKeyValue = "YOUR_AUTH_VALUE";
    /// <summary>
    /// MyNetworkServer passes this, together with rsaKeyValue, to CommonFunction.RSAEncrypt to
    /// build a request header.
    /// </summary>
    public static string rsaKey = "<RSAKeyValue><Modulus>uz+f4zGScBkS8mcPjPlLrQSUeG2YuQfUQg4b/rrhA5Dx3YamztsZw0I8iF0U3otvd5Gu3SBODoYRmtMWbCkhcGApyY5dc7L0MTSN6bqzbX117HEvQWfBKn4GAG577wgPUhSAiZ2hZSdx+Kkn3VojhMXboV7QctqlP+zx1CKl+Sc6x7+bL5iwosUO/voA/KlxHghLTDRUZrzTjINiUHzWSMuoIV6i6Ns8diwJBA8t3Mv0zc6/XmRAMNiuXJQbtCpbyNKZr0NrjOgYSHyrgSSe22q4aRiT6dzzXzBzzMWS0MRsAkZ3fbRVCVifjZVwVZ4kpXwiDNJrM4JCPulNAn1lPw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
    public static string currNetAddress;
    public static TipTreasureBoxData tipTreasureBoxData = new TipTreasureBoxData();
    public static Treasure treasure = new Treasure();

    public static List<QustionAnswer> serverAnswerQuestList = new List<QustionAnswer>();
    public static KeysData keysData = new KeysData();
    public static PlayerCoinsData playerCoinsData = new PlayerCoinsData();
    public static TreasureType treasureType = TreasureType.none;


    public static int gameDifficValue = 1;

    /// <summary>
    /// 最大次数
    /// </summary>
    public static int currOpenTreasBoxTimes
    {
        get { return openTreasBoxTimes; }
        // Only the upper bound is enforced: 12 is stored as 9, while negative values pass through
        // unchanged.
        set
        {
            if (value > 9)
            {
                value = 9;
            }

            openTreasBoxTimes = value;
        }
    }

    /// <summary>
    /// Backing field, written only through currOpenTreasBoxTimes, so it never exceeds 9.
    /// </summary>
    private static int openTreasBoxTimes = 0;

    public static GameObject serverTreasureBoxObj;
    public static bool isAlreadyBoughtLandUser;
    public static string notBoughtLandHint;
    public static bool isLimitOpenTreasureBox;
    public static bool isNullTreasData;
    public static bool isStartCreateCoins;
    public static int currOpenedTreasNum;


    /// <summary>
    /// Maps an open count n from 0 to 9 to 5 × (n + 1) coins, so a count of 3 gives 20. Any other
    /// count returns 0, and given the setter only a negative count can reach that case.
    /// </summary>
    public static int GetCurrTimesMaxCoinsNum()
    {
        int val = 0;

        switch (openTreasBoxTimes)
        {
            case 0:
                val = 5;
                break;
            case 1:
                val = 10;
                break;
            case 2:
                val = 15;
                break;
            case 3:
                val = 20;
                break;
            case 4:
                val = 25;
                break;
            case 5:
                val = 30;
                break;
            case 6:
                val = 35;
                break;
            case 7:
                val = 40;
                break;
            case 8:
                val = 45;
                break;
            case 9:
                val = 50;
                break;
        }

        return val;
    }

    /// <summary>
    /// 0普通 1金色 2铂金
    /// </summary>
    public static long coinType = 1;

    public static string playerNamePre = "playrName";
    public static string passwordPre = "password";
    public static List<Texture2D> uploadedPictsList = new List<Texture2D>();


    //去除数字只保留字符
    /// <summary>
    /// 去除数字只保留字符
    /// </summary>
    public static string RemoveNumber(string key)
    {
        // In .NET, \d also matches non-ASCII decimal digits, so "ab12c" becomes "abc". A null key
        // throws ArgumentNullException.
        return System.Text.RegularExpressions.Regex.Replace(key, @"\d", "");
    }

    public static SpaceFiles spaceFiles = new SpaceFiles();

    public static AudioClip currDownloadAudioClip;

    public static NewServerSpacesData newServerSpacesData = new NewServerSpacesData();

    public static string networkAddress;

    public static List<MusicModel> serverMusicModelsList = new List<MusicModel>();

    public static CalriNiaNFTCollection calriNiaNFTCollection = new CalriNiaNFTCollection();

    public static ServerCurrPlayingMusicInfo serverCurrPlayingMusicInfo = new ServerCurrPlayingMusicInfo();

    /// <summary>
    /// Written by MyNetworkServer's lottery RPC on each client before the lottery panel opens.
    /// </summary>
    public static string winningLotteryPlayerName;
}
