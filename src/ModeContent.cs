/*
 * Each time it is enabled, shows only the content objects whose name equals the current scene name
 * and hides the rest.
 */
using UnityEngine;

public class ModeContent : MonoBehaviour {
    public GameObject[] contents;

    private void OnEnable() {
        for (int i = 0; i < contents.Length; i++) {
            if (contents[i].name == LocalData.currSceneName) {
                contents[i].gameObject.SetActive(true);
            } else {
                contents[i].gameObject.SetActive(false);
            }
        }
    }
}
