using UnityEngine;

public class HelpUI : MonoBehaviour
{
    /// <summary>
    /// Survives scene loads until the first frame in which MathCalc.IsGameInitilized is true, then
    /// removes itself.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (MathCalc.IsGameInitilized)
        {
            GameObject.DestroyImmediate(gameObject);
        }

    }
}
