/*
 * Toggles a help panel from two clickable images: the show image opens the panel and hides itself,
 * and the dismiss image closes the panel and brings the show image back, each with its own click
 * sound.
 */
using MS;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DoHelp : MonoBehaviour
{
    public TMP_Text infoText;
    public Image showImage;
    public Image disImage;
    public GameObject helpInfo;
    void Awake()
    {
        // Both images share one handler, which tells them apart by the GameObject it receives.
        UGUIEventListener.Get(showImage.gameObject).onClick = this.OnClick;
        UGUIEventListener.Get(disImage.gameObject).onClick = this.OnClick;
    }

    void OnClick(GameObject obj)
    {
        if (obj == showImage.gameObject)
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            helpInfo.SetActive(true);
            showImage.enabled = false;
            return;
        }
        if (obj == disImage.gameObject)
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            helpInfo.SetActive(false);
            showImage.enabled = true;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
