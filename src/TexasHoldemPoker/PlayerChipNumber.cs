/*
 * Shows a seat's bet amount as a floating label whose canvas is turned to face the game camera.
 * OnEnable faces the canvas once and resets the label to "0". Callers then switch it between a
 * green number through PlayerChipNumberText and a red "ALL IN" through PlayerAllIn, and can call
 * CameraDirection again if the camera moves.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 玩家下注面板管理
    /// </summary>
    public class PlayerChipNumber : MonoBehaviour
    {
        /// <summary>
        /// 玩家下注筹码数量
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI mPlayerChipNumberText;
        [SerializeField]
        private Canvas infoCanvas;
        private void OnEnable()
        {
            CameraDirection(CameraControl.instance.GetComponent<Camera>());
            infoCanvas.sortingOrder = 3;
            mPlayerChipNumberText.text = 0.ToString();
            mPlayerChipNumberText.fontSize = 0.03f;
        }
        /// <summary>
        /// 玩家下注筹码数量
        /// </summary>
        /// <param name="_chipNumber"></param>
        public void PlayerChipNumberText(int _chipNumber, bool _bool)
        {
            mPlayerChipNumberText.gameObject.SetActive(_bool);
            mPlayerChipNumberText.text = _chipNumber.ToString();
            mPlayerChipNumberText.color = Color.green;
        }
        public void PlayerAllIn(bool _bool)
        {
            mPlayerChipNumberText.gameObject.SetActive(_bool);
            mPlayerChipNumberText.text = "ALL IN";
            mPlayerChipNumberText.color = Color.red;
        }
        public void CameraDirection(Camera _camera)
        {
            // Copying both the camera's forward and up vectors keeps the canvas parallel to the
            // view plane, instead of aiming it at the camera's position.
            Quaternion rotation = Quaternion.LookRotation(_camera.transform.forward, _camera.transform.up);
            infoCanvas.transform.rotation = rotation;
        }
    }
}
