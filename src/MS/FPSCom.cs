/*
 * Sets Application.targetFrameRate when it starts and measures the average frame rate over short
 * spans of real time. It exposes that rate as a label and as a colour. It is a singleton
 * component, and Update keeps the frame count and the interval start that the getters read.
 */
using UnityEngine;
namespace MS
{
    using Debug = MS.Debugger;

    public class FPSCom : SingletonMono<FPSCom>
    {
        public bool isOpen = true;
        public int targetFrameRate = 60;
        /// <summary>
        /// Seconds of real time between recalculations of fps.
        /// </summary>
        public float updateInterval = 0.2f;


        private int frames = 0;
        private float lastInterval;
        private float fps;

        public string FPSString
        {
            get
            {
                return "FPS=" + fps.ToString("f1") + " / " + Application.targetFrameRate.ToString();
            }
        }

        public Color FPSColor
        {
            get
            {
                // Below 20 gives red, 20 up to but not including 40 gives yellow, and 40 or more
                // gives green.
                if (fps < 20)
                {
                    return Color.red;
                }
                else if (fps >= 20 && fps < 40)
                {
                    return Color.yellow;
                }
                else
                    return Color.green;
            }
        }

        protected override void Start()
        {
            base.Start();
            frames = 0;
            lastInterval = Time.realtimeSinceStartup;
            Application.targetFrameRate = targetFrameRate;

            if (!isOpen)
            {
                // By this point the target frame rate has already been applied. Destroy(this)
                // removes only this component, not its GameObject.
                Destroy(this);
            }
        }

        void Update()
        {
            frames++;
            float now = Time.realtimeSinceStartup;
            if (now >= lastInterval + updateInterval)
            {
                // realtimeSinceStartup ignores Time.timeScale. For example, 12 frames counted over
                // 0.2 s gives fps = 60.
                fps = frames / (now - lastInterval);
                frames = 0;
                lastInterval = now;
            }
        }
    }
}
