/*
 * A panel whose Open only passes its arguments on to UIBase.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    public class UIGame : UIBase
    {
        public override void Open(params object[] args)
        {
            base.Open(args);
        }
    }
}
