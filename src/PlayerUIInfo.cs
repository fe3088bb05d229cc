/*
 * Shows a screen-space label with a name, crosshair and HP bar over a world object. The setup
 * methods set the follow flag and the target. Update then does nothing until following is on, and
 * it gets the local player from PlayerRolesMaster. It hides the label by setting its scale to zero
 * when the target, the player or the rect is missing, or when the target is inactive. Otherwise it
 * projects the target position plus offsetPos to the screen, and sets the alpha to zero while the
 * target is behind the camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUIInfo : MonoBehaviour
{
    public Vector3 offsetPos = Vector3.zero;
    public RectTransform rectTf;

    //name,target crosshair,playerHp
    public Text txtPlayerName;

    public Image imgTargetCrossHair;
    public Image imgPlayerHp;

    public GameObject targetObj;
    public GameObject playerObj;

    public bool isFollowTarget = false;

    public GameObject playerHpObj;

    /// <summary>
    /// Overwrites the caller's ref arguments with this component's own Text and Image references,
    /// so the caller can drive them directly; the passed-in values are never read.
    /// </summary>
    public void SetPlayerUIInfo(bool isFollowTarget, GameObject target, ref Text playerName, ref Image targetCrossHair, ref Image playerHp)
    {
        this.isFollowTarget = isFollowTarget;
        targetObj = target;
        playerName = txtPlayerName;
        targetCrossHair = imgTargetCrossHair;
        playerHp = imgPlayerHp;
    }

    public void SetEnemyUIInfo(bool isFollowTarget, GameObject target, string enemyName)
    {
        this.isFollowTarget = isFollowTarget;
        targetObj = target;
        txtPlayerName.text = enemyName;
        imgTargetCrossHair.gameObject.SetActive(true);
        playerHpObj.SetActive(true);
        SetColor(Color.red);
    }

    public void UpdateEnemyHpUI(float currHp, float maxHp)
    {
        // Fill is the HP fraction, e.g. 30 of 120 gives 0.25.
        imgPlayerHp.fillAmount = currHp / maxHp;
    }

    public void SetColor(Color color)
    {
        txtPlayerName.color = color;
        imgPlayerHp.color = color;
        imgTargetCrossHair.color = color;
    }

    void Update()
    {
        if (!isFollowTarget) return;

        if (playerObj == null)
        {
            if (PlayerRolesMaster.Ins.localPlayer != null)
            {
                playerObj = PlayerRolesMaster.Ins.localPlayer.gameObject;
            }
        }

        if (targetObj != null && playerObj != null && rectTf != null)
        {
            if (!targetObj.activeSelf)
            {
                // Zero scale hides the label but keeps the object active, so Update keeps running
                // and can show it again.
                rectTf.transform.localScale = Vector3.one * 0;
                return;
            }

            rectTf.transform.localScale = Vector3.one * 1;
            if (IsInFront(targetObj.transform))
            {
                Vector2 pos = Camera.main.WorldToScreenPoint(targetObj.transform.position + offsetPos);
                rectTf.transform.position = pos;
                // Alpha, not scale, handles the behind-camera case, so the rect keeps its last
                // screen position while it is invisible.
                rectTf.GetComponent<CanvasGroup>().alpha = 1;
            }
            else
            {
                rectTf.GetComponent<CanvasGroup>().alpha = 0;
            }
        }
        else
        {
            rectTf.transform.localScale = Vector3.one * 0;
        }
    }

    public bool IsInFront(Transform target)
    {
        Vector3 relativePos = (target.position - Camera.main.transform.position).normalized;
        float dotProduct = Vector3.Dot(Camera.main.transform.forward, relativePos);
        if (dotProduct > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
