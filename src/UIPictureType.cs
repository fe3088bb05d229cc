/*
 * Lets the user pick a picture source with toggles and, on confirm, stores the choice as a string
 * in LocalData.currSelectedArtPictType before closing. Each toggle's name carries a PictureTyp
 * value after its first underscore. Selecting a toggle parses that value into pictureTyp, which
 * the confirm button later reads.
 */
using MS;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPictureType : MS.UIBase
{
    public Toggle[] toggles;
    public Button btnConfirm;
    public PictureTyp pictureTyp;

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < toggles.Length; i++)
        {
            // Copies the loop index so each listener captures its own value rather than the shared
            // i.
            int temp = i;
            toggles[i].onValueChanged.AddListener(delegate (bool isOn)
            {
                AudioMgr.Ins.PlayClickAudio("Click");

                if (isOn && toggles[temp].isOn)
                {
                    // A toggle named like "Toggle_NFTPicture" splits into ["Toggle",
                    // "NFTPicture"], so index 1 must be an exact PictureTyp name or Enum.Parse
                    // throws.
                    string[] strArg = toggles[temp].name.Split(new char[] { '_' });
                    pictureTyp = (PictureTyp)Enum.Parse(typeof(PictureTyp), strArg[1]);
                }
            });
        }

        btnConfirm.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            // If no toggle was ever switched on, pictureTyp keeps its initial value; any value
            // other than these two leaves currSelectedArtPictType as it was.
            switch (pictureTyp)
            {
                case PictureTyp.LocalPicture:
                    LocalData.currSelectedArtPictType = "LocalPicture";
                    break;
                case PictureTyp.NFTPicture:
                    LocalData.currSelectedArtPictType = "NFTPicture";
                    break;
            }

            Close();
        });
    }
}
