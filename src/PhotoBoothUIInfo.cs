using TriLibCore.Utils;
using UnityEngine;

public class PhotoBoothUIInfo : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
