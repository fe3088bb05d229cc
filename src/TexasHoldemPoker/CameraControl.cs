/*
 * Orbits the attached camera around a target while the left mouse button is held. Setting Target
 * records the z gap as the orbit radius and places the camera at once. Update calls CameraMove
 * each frame unless a pop-up is open or the base panel forbids rotation. After each move, the info
 * display, chip count and chip rect of every seated player with a control are turned to face the
 * camera.
 */
using UnityEngine;

namespace TexasHoldemPoker
{
    public class CameraControl : MonoBehaviour
    {
        [SerializeField] float mMinScroll;

        [SerializeField] float mMaxScroll;

        Transform target = null;

        // 镜头目标的距离
        float distance;

        // 巡转角度 x,y两轴
        float x = 0.0f;
        float y = 0.0f;

        float xSpeed = 40.0f;
        float ySpeed = 40.0f;

        public static CameraControl instance = null;

        void Awake()
        {
            instance = this;
        }

        void OnEnable()
        {
            // Every enable starts with no target, so the camera stays still until Target is set
            // again.
            target = null;
        }

        public Transform Target
        {
            set
            {
                target = value;
                // The orbit radius is the z difference at the moment the target is set, so the
                // camera keeps its current depth offset. The radius also scales horizontal speed
                // in CameraMove.
                distance = target.position.z - transform.position.z;
                CameraMove();
            }
        }

        void Update()
        {
            if (target && Input.GetMouseButton(0))
            {
                // Child count excludes interface do not rotate camera
                if (App.instance.PopRoot.childCount > 0 || !GameBasePanel.instance.CanRotateCamera())
                {
                    return;
                }
                CameraMove();
                // Runs only on frames when the camera actually moved, so labels are re-aimed just
                // after a rotation.
                for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
                {
                    if (TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerInfo != null && GameControl.instance.GetPlayerControl(TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerInfo.UserId) != null)
                    {
                        GameControl.instance.GetPlayerControl(TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerInfo.UserId).PlayerInit.CameraDirection(transform.GetComponent<Camera>());
                        TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerChipNumber.CameraDirection(transform.GetComponent<Camera>());
                        TexasDesk.instance.ChairList[i].PlayerCardPool.BotChipRect.CameraDirection(transform.GetComponent<Camera>());
                    }
                }
            }
        }

        /// <summary>
        /// Camera Movement
        /// </summary>
        void CameraMove()
        {
            // Horizontal angle grows with mouse X, speed and radius. For example, a mouse delta of
            // 1 at radius 10 adds 1 × 40 × 10 × 0.02 = 8 degrees.
            x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.02f;

            // 限制视角 y

            if (y - Input.GetAxis("Mouse Y") * ySpeed * 0.02f < 5)
            {
                y = 5;
            }
            else if (y - Input.GetAxis("Mouse Y") * ySpeed * 0.02f > 40)
            {
                y = 40;
                // Pitch is held between 5 and 40 degrees. At the upper bound the method returns
                // before applying the rotation, so the camera keeps its previous pose that frame.
                return;
            }
            else
            {
                y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
            }

            Quaternion mRotation = Quaternion.Euler(y, x, 0);
            // Places the camera distance units back along the rotated forward axis from the
            // target, so it always looks at the target.
            Vector3 mPosition = mRotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
            transform.rotation = mRotation;
            transform.position = mPosition;
        }
    }
}
