/*
 * Edits the player's brand name, size and color, previews them on txtVisualEffect, and on confirm
 * sends them through the local MirrorPlayer and stores them in PlayerPrefs. Color comes from a hue
 * strip and a saturation square. Clicking the strip picks a hue with GetHue and redraws the square
 * with GetSaturation; clicking the square picks the final color, which is kept as an RGBA hex
 * string without '#'. Size passes from slider to input field to currSize through their change
 * listeners. The hue, the marker positions and the square sprite stay in fields, so reopening
 * restores the last pick.
 */
using Mirror;
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UISetBrandName : UIBase
{
    public InputField inputSetBrandName;
    public Button btnRefresh;

    public Slider sliderSetSize;
    public InputField inputSetSize;
    public Button btnResetSize;

    public Text txtVisualEffect;

    [Header("取色器")]
    //调色板
    public Image Saturation;
    //色相环
    public Image Hue;
    //选中的颜色
    public Image Paint;

    public RectTransform Point_Stauration;
    public RectTransform Point_Hue;

    private Sprite Saturation_Sprite;
    private Sprite Hue_Sprite;
    public Sprite spriteStartStaur;
    public Sprite spriteStauration;
    //颜色色相最后选择的结果值
    public Color32 currentHue = Color.red;
    public Color32 hueCurrColor = Color.red;
    /// <summary>
    /// Tells UpdateStauration whether the sprite it builds is the one from Start or a later one
    /// after a hue pick.
    /// </summary>
    private bool isFirstInit = true;
    //调色板纹理大小
    private float sWidth = 200;
    private float sHeight = 200;

    //上一次选中点的位置值
    public Vector3 pointStaurationPos = Vector3.zero;
    public Vector3 pointHuePos = Vector3.zero;

    /// <summary>
    /// Last square click, relative to the square's center; UpdateColor reads it.
    /// </summary>
    private Vector2 clickPoint = Vector2.zero;

    public string currBrandName;
    public int currSize;
    /// <summary>
    /// RGBA hex without '#', as ColorUtility.ToHtmlStringRGBA gives it, so '#' is added before each
    /// parse.
    /// </summary>
    public string currColorHtml;

    public Button btnConfirm;
    public Button btnCancel;

    private Transform player;
    private MirrorPlayer mirrorPlayer;

    /// <summary>
    /// For each strip segment, the RGB channel that changes; colors holds that segment's starting
    /// color.
    /// </summary>
    private static readonly int[] hues = { 2, 0, 1, 2, 0, 1 };
    private static readonly Color[] colors = { Color.red, Color.blue, Color.blue, Color.green, Color.green, Color.red };
    //分段渐变
    private static readonly float segmentLength = 1f / hues.Length;

    protected override void Awake()
    {
        base.Awake();

        Saturation.GetComponent<ColorPickClick>().onClick.AddListener(OnStaurationClick);
        Hue.GetComponent<ColorPickClick>().onClick.AddListener(OnHueClick);
        sliderSetSize.onValueChanged.AddListener(OnSliderChangeSize);
        inputSetSize.onValueChanged.AddListener(OnInputFieldChangeSize);

        inputSetBrandName.onEndEdit.AddListener((string value) =>
        {
            currBrandName = value;
        });

        btnRefresh.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            inputSetBrandName.text = currBrandName;
        });
        btnResetSize.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // Setting the slider also fires OnSliderChangeSize when the value changes; currSize is
            // set directly as well.
            sliderSetSize.value = 1;
            inputSetSize.text = "1";
            currSize = 1;
        });

        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // Both are resolved lazily in Update, so a click before that does nothing.
            if (player == null)
            {
                return;
            }
            if (mirrorPlayer == null)
            {
                return;
            }
            // Sends each field with its own command, then all three together.
            mirrorPlayer.CmdSetBrandNameStr(inputSetBrandName.text);
            mirrorPlayer.CmdSetBrandNameSize(currSize);
            mirrorPlayer.CmdSetBrandNameColorHtml(currColorHtml);
            mirrorPlayer.CmdSetBrandName(inputSetBrandName.text, currSize, currColorHtml);

            PlayerPrefs.SetString(LocalData.currBrandNamePre, inputSetBrandName.text);
            // Size is stored as a string, the same form Open takes it in.
            PlayerPrefs.SetString(LocalData.currBrandNameSizePre, currSize.ToString());
            PlayerPrefs.SetString(LocalData.currBrandNameColorHtmlPre, currColorHtml);
            ColorUtility.TryParseHtmlString("#" + currColorHtml, out Color sentColor);
            txtVisualEffect.color = sentColor;
        });
        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }


    protected override void Start()
    {
        base.Start();

        // Builds the first square, kept as spriteStartStaur, and the hue strip.
        UpdateStauration();
        UpdateHue();
    }


    public override void Open(params object[] args)
    {
        base.Open(args);

        // Expects three strings: the name, the size as a number string, and the color hex without
        // '#'; a missing or non-string argument throws.
        string brandName = (string)args[0];
        string currSizeStr = (string)args[1];
        string currColorHtmlStr = (string)args[2];

        inputSetBrandName.text = brandName;
        currBrandName = brandName;

        // Through the slider's listener this also rewrites the input field and, through its
        // listener, currSize, when the value differs.
        sliderSetSize.value = float.Parse(currSizeStr);

        ColorUtility.TryParseHtmlString("#" + currColorHtmlStr, out Color currColor);
        txtVisualEffect.color = currColor;
        currColorHtml = currColorHtmlStr;
        // Reuses the last hue picked, and below the last marker positions and square texture
        // (the first one built until a hue is picked).
        currentHue = hueCurrColor;

        Point_Stauration.anchoredPosition = pointStaurationPos;
        Point_Hue.anchoredPosition = pointHuePos;
        // spriteStauration stays null until a hue is picked, so the first square is shown until
        // then.
        Saturation.sprite = spriteStauration != null ? spriteStauration : spriteStartStaur;
    }


    private void OnSliderChangeSize(float value)
    {
        inputSetSize.text = sliderSetSize.value.ToString();
    }


    /// <summary>
    /// Strips minus signs, passes the text through ToolMgr.SwitchPointStr, caps it at 100, and then
    /// drives the slider and a truncated currSize. Example: "-12.7" puts 12.7 on the slider and 12
    /// in currSize, and "150" becomes 100.
    /// </summary>
    private void OnInputFieldChangeSize(string str)
    {
        string text = str;
        if (text.Contains("-"))
        {
            text = text.Replace("-", "");
        }
        text = ToolMgr.Ins.SwitchPointStr(text);
        if (float.Parse(text) >= 100)
        {
            text = "100";
        }
        sliderSetSize.value = float.Parse(text);
        currSize = (int)float.Parse(text);
    }



    /// <summary>
    /// 更新调色板（饱和度）的纹理图
    /// </summary>
    void UpdateStauration()
    {
        Debugger.Log("UpdateStauration");
        // Each call allocates a new texture and sprite.
        Saturation_Sprite = Sprite.Create(new Texture2D((int)sWidth, (int)sHeight), new Rect(0, 0, sWidth, sHeight), new Vector2(0, 0));

        for (int i = 0; i <= sHeight; i++)//y
        {
            // x grows from 0 at the left toward 1, and y from 0 by row, with the row index flipped
            // so brightness rises toward the top.
            for (int j = 0; j < sWidth; j++)//x
            {
                //依次获取调色板你的颜色
                Color col = GetSaturation(currentHue, j / sWidth, i / sHeight);
                //set
                Saturation_Sprite.texture.SetPixel(j, (int)sHeight - i, col);
            }
        }
        //落实颜色
        Saturation_Sprite.texture.Apply();
        Saturation.sprite = Saturation_Sprite;

        // Only the Start build goes to spriteStartStaur; each later one replaces spriteStauration.
        if (isFirstInit)
        {
            spriteStartStaur = Saturation_Sprite;
        }
        else
        {
            spriteStauration = Saturation_Sprite;
        }
        isFirstInit = false;
    }

    /// <summary>
    /// 更新色相
    /// </summary>
    void UpdateHue()
    {
        float sWidth = 50f;
        float sHeight = 50f;
        Hue_Sprite = Sprite.Create(new Texture2D((int)sWidth, (int)sHeight), new Rect(0, 0, sWidth, sHeight), new Vector2(0, 0));

        for (int i = 0; i <= sHeight; i++)//y
        {
            for (int j = 0; j < sWidth; j++)//x
            {
                // Color depends only on the row, so the strip is uniform across its width; the
                // flipped row puts GetHue(0) at the top.
                Color col = GetHue(i / sHeight);
                Hue_Sprite.texture.SetPixel(j, (int)sHeight - i, col);
            }
        }
        Hue_Sprite.texture.Apply();
        Hue.sprite = Hue_Sprite;
    }

    /// <summary>
    /// 点击调色板
    /// </summary>
    /// <param name="sender"></param>
    public void OnStaurationClick(ColorPickClick sender)
    {
        Vector2 half_size = Saturation.rectTransform.sizeDelta / 2f;
        Vector2 pos = Vector2.zero;
        // Clamping to half the size either way keeps the marker inside the square around its
        // center.
        pos.x = Mathf.Clamp(sender.ClickPoint.x, -half_size.x, half_size.x);
        pos.y = Mathf.Clamp(sender.ClickPoint.y, -half_size.y, half_size.y);

        //更换颜色
        Point_Stauration.GetComponent<Image>().color = Color.white;

        clickPoint = Point_Stauration.anchoredPosition = pos;

        // Stored so Open can put the marker back.
        pointStaurationPos = clickPoint = pos;

        //计算颜色
        UpdateColor();
    }

    /// <summary>
    /// 计算当前颜色值
    /// </summary>
    public void UpdateColor()
    {
        //获取以当前坐标为中心点的偏移量
        Vector2 offset = Saturation.rectTransform.sizeDelta / 2f;
        Vector2 pos = clickPoint;

        // Shifts the center-relative point to the 0 to size range. Example with a 200 by 200
        // square: a click at (50, -50) becomes (150, 50), giving x 0.75 and y 1 - 0.25 = 0.75,
        // because the top is y 0 in GetSaturation.
        pos = pos + offset;

        //计算颜色值
        //ret为返回的颜色
        Color ret = GetSaturation(currentHue, pos.x / Saturation.rectTransform.sizeDelta.x, 1 - (pos.y / Saturation.rectTransform.sizeDelta.y));

        //显示
        Paint.color = ret;

        txtVisualEffect.color = ret;

        currColorHtml = ColorUtility.ToHtmlStringRGBA(ret);
    }

    /// <summary>
    /// 点击色相
    /// </summary>
    public void OnHueClick(ColorPickClick sender)
    {
        float half_size_y = Hue.rectTransform.sizeDelta.y / 2f;
        //得到y的范围限制值
        float y = Mathf.Clamp(sender.ClickPoint.y, -half_size_y, half_size_y);

        //改变颜色
        Point_Hue.GetComponent<Image>().color = Color.white;

        //修改位置(相对于中心)
        Point_Hue.anchoredPosition = new Vector2(0, y);

        pointHuePos = new Vector2(0, y);

        //获取以当前坐标为中心点的偏移量
        y += half_size_y;

        //获取当前颜色并赋值
        currentHue = GetHue(1f - (y / Hue.rectTransform.sizeDelta.y));
        // Kept for Open; the square is then redrawn for this hue and the color recomputed at the
        // unchanged square point, so the picked color follows the hue.
        hueCurrColor = currentHue;

        //调色板颜色改变
        UpdateStauration();

        //更新颜色
        UpdateColor();
    }

    /// <summary>
    /// 求调色板颜色值
    /// </summary>
    /// <param name="color"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    static Color GetSaturation(Color color, float x, float y)
    {
        //创建白色
        Color ret = Color.white;
        // Each channel below 1 is blended from 1 at x 0 to the hue's value at x 1, channels at 1
        // stay 1, and the result is scaled by 1 - y. Example: hue (1, 0.5, 0) with x 0.5 and y 0.2
        // gives (1, 0.75, 0.5) and then (0.8, 0.6, 0.4).
        for (int i = 0; i < 3; i++)
        {
            if (color[i] != 1)
            {
                ret[i] = (1 - color[i]) * (1 - x) + color[i];
            }
        }
        ret *= 1 - y;
        // The multiply also scaled alpha, so it is reset to opaque.
        ret.a = 1;
        return ret;
    }


    /// <summary>
    /// Finds the local player first and returns on that frame, then its MirrorPlayer, then
    /// refreshes the preview text each frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            return;
        }
        else
        {
            if (mirrorPlayer == null)
            {
                if (player.GetComponent<MirrorPlayer>() != null)
                {
                    mirrorPlayer = player.GetComponent<MirrorPlayer>();
                }
            }
        }

        txtVisualEffect.text = inputSetBrandName.text;
        // Font size is offset by 50, so size 1 shows at 51.
        txtVisualEffect.fontSize = currSize + 50;
    }



    /// <summary>
    /// 求色相
    /// </summary>
    /// <param name="y"></param>
    /// <returns></returns>
    static Color GetHue(float y)
    {
        // Each of six equal segments moves one channel, ramping up from the segment's color on
        // even indexes and down on odd ones. Example y 0.25: index 1, channel 0 (red), base blue,
        // fraction 0.5, giving (0.5, 0, 1). y 0 and y 1 both give pure red, with Min keeping y 1
        // in the last segment.
        y = Mathf.Clamp01(y);
        //分段
        int index = Mathf.Min((int)(y / segmentLength), hues.Length - 1);
        //获取这段颜色的控制参数
        int h = hues[index];
        //获取颜色
        Color ret = colors[index];
        //获取颜色变化的百分百
        float fraction = (y - index * segmentLength) / segmentLength;
        ret[h] = index % 2 == 0 ? fraction : (1 - fraction);
        return ret;
    }
}
