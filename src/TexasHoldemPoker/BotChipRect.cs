using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// A seat's turn countdown on the table: a world-space canvas with the seconds left and a ring
    /// that empties, turned to face the camera.
    /// </summary>
    public class BotChipRect : MonoBehaviour
    {
        [SerializeField]
        private Canvas mCanvas;
        [SerializeField]
        private Text mCountDownText;
        [SerializeField]
        private Image mCountDownImage;

        private Coroutine mCountDown;
        private int mSeconds;

        /// <summary>Seconds left in the running countdown (0 when none runs).</summary>
        public int Seconds => mSeconds;

        private void OnEnable()
        {
            if (CameraControl.instance != null)
            {
                CameraDirection(CameraControl.instance.GetComponent<Camera>());
            }
        }

        public void CameraDirection(Camera camera)
        {
            if (camera == null)
            {
                return;
            }
            mCanvas.transform.rotation = Quaternion.LookRotation(camera.transform.forward, camera.transform.up);
        }

        /// <summary>Shows the countdown from seconds down to 0, or hides it.</summary>
        public void Show(bool show, int seconds)
        {
            if (mCountDown != null)
            {
                StopCoroutine(mCountDown);
                mCountDown = null;
            }
            mSeconds = show ? Mathf.Max(0, seconds) : 0;
            mCanvas.gameObject.SetActive(show);
            mCountDownText.text = show ? mSeconds.ToString() : string.Empty;
            mCountDownImage.fillAmount = show ? 1f : 0f;
            if (show && seconds > 0 && gameObject.activeInHierarchy)
            {
                mCountDown = StartCoroutine(CountDown(seconds));
            }
        }

        private IEnumerator CountDown(int total)
        {
            while (mSeconds > 0)
            {
                yield return new WaitForSeconds(1f);
                mSeconds--;
                mCountDownText.text = mSeconds.ToString();
                mCountDownImage.fillAmount = total > 0 ? (float)mSeconds / total : 0f;
            }
            mCountDown = null;
        }
    }
}
