/*
 * Positions a world-space name plate for another player. SetPlayerUIScreen stores the id, the name
 * and the target object. Update spends at least one frame getting the local player and at least
 * one more getting its MirrorPlayer, and does nothing else until both are set. After that it turns
 * the plate to the target's yaw plus 90 degrees and places it just in front of the target. It also
 * fades the plate in or out depending on whether the local player is within 200 units.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUIScreen : MonoBehaviour
{
    public string playerId;
    public Text textPlayerName;
    public RectTransform rectContainerTf;

    [System.NonSerialized]
    public GameObject targetObj;

    [System.NonSerialized]
    public GameObject playerObj;

    [System.NonSerialized]
    public MirrorPlayer mirrorPlayer;

    CanvasGroup canvasGroup;
    public RenderTexture rendTextPlayerAppear;

    void Awake()
    {
        // Caches the CanvasGroup once; Update uses it for every fade and hide, so the container
        // must carry one.
        canvasGroup = rectContainerTf.GetComponent<CanvasGroup>();
    }

    void Update()
    {
        // Each early return means setup spans frames: first the player object, then its
        // MirrorPlayer on a later frame.
        if (playerObj == null)
        {
            playerObj = PlayerRolesMaster.Ins.localPlayer.gameObject;
            return;
        }

        if (mirrorPlayer == null)
        {
            if (playerObj.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer = playerObj.GetComponent<MirrorPlayer>();
            }

            return;
        }

        if (targetObj != null && playerObj != null && rectContainerTf != null)
        {
            if (!targetObj.activeSelf)
            {
                rectContainerTf.transform.localScale = Vector3.one * 0;
                return;
            }

            float roleLocalScale = targetObj.transform.localScale.x;

            rectContainerTf.transform.eulerAngles = targetObj.transform.eulerAngles + new Vector3(0, 90, 0);

            if (IsInFront(targetObj.transform))
            {
                Vector3 pos = targetObj.transform.position;
                // The plate sits half the target's x scale plus 0.5 along its forward axis; with a
                // scale of 2 that is 1.5 units out. The 0.01 scale shrinks the canvas down to
                // world size.
                rectContainerTf.transform.position = pos + targetObj.transform.forward * (roleLocalScale / 2 + 0.5f);
                rectContainerTf.transform.localScale = Vector3.one * 0.01f;
            }
            else
            {
                rectContainerTf.transform.localScale = Vector3.one * 0;
                canvasGroup.alpha = 0;
            }

            // This check runs even after the behind-camera branch. That branch's zero scale still
            // keeps the plate hidden, and a new 0.5 s fade tween is started on every frame.
            if (Vector3.Distance(targetObj.transform.position, playerObj.transform.position) < 200)
            {
                canvasGroup.DOFade(1, 0.5f);
            }
            else
            {
                canvasGroup.DOFade(0, 0.5f);
                rectContainerTf.transform.localScale = Vector3.one * 0;
            }
        }
        else
        {
            rectContainerTf.transform.localScale = Vector3.one * 0;
        }
    }

    public void SetPlayerUIScreen(string playerId, string playerName, GameObject targetObj)
    {
        this.playerId = playerId;
        textPlayerName.text = playerName;
        this.targetObj = targetObj;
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
