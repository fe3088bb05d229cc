/*
 * Keeps a colored icon 10000 units below the followed player, turned only about the vertical axis
 * to match the player's heading.
 */
using UnityEngine;

public class PlayerMapWarjet : MonoBehaviour {

    public SpriteRenderer SpriRendWarjetIcon;

    public Transform player;

    void Start() {
    }

    void Update() {
        // Does nothing until SetPlayerMapWarjetInfo supplies a player.
        if(player == null) {
            return;
        }
        transform.position = player.position + Vector3.up * -10000f;
        transform.eulerAngles = new Vector3(0f, player.eulerAngles.y, 0f);
    }

    public void SetPlayerMapWarjetInfo(Transform player, Color warjetColor) {
        this.player = player;
        SpriRendWarjetIcon.color = warjetColor;
    }
}
