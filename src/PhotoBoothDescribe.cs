/*
 * Shows describe text on a TextMeshPro label, with its background object active only when that
 * text is non-empty.
 */
using cfg;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PhotoBoothDescribe : MonoBehaviour
{
        public GameObject describeBGObj;
        public TextMeshPro textMPDescribe;

        public void SetPhotoBoothDescribeInfo(string describe, string introduct)
        {
                // On an empty describe only the background is hidden; the label keeps whatever
                // text it had before.
                if (string.IsNullOrEmpty(describe))
                {
                        describeBGObj.SetActive(false);
                }
                else
                {
                        describeBGObj.SetActive(true);
                        textMPDescribe.text = describe;
                }

                if (string.IsNullOrEmpty(introduct))
                {
                        return;
                }
        }
}
