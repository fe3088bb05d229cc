using UnityEngine;

namespace MS
{
    public enum UILayer
    {
        Main2D,
        Pop2D,
        Top2D,
    }

    /// <summary>
    /// Base of every panel that UIMgr opens: Open shows it and takes the caller's arguments, Close hides it.
    /// </summary>
    public class UIBase : MonoBehaviour
    {
        public UIType uiType;
        public UILayer layer = UILayer.Main2D;

        public bool IsOpen => gameObject.activeSelf;

        protected virtual void Awake() { }
        protected virtual void Start() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void Update() { }
        protected virtual void OnDestroy() { }

        public virtual void Open(params object[] args)
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
            FocusIn();
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>Called when the panel comes to the front.</summary>
        public virtual void FocusIn() { }
    }
}
