namespace MS
{
    /// <summary>
    /// Run-time milestones of the client.
    /// </summary>
    public class MSRuntimeData
    {
        public static MSRuntimeData Ins => Singleton<MSRuntimeData>.Ins;

        /// <summary>True once the local MirrorPlayer has started.</summary>
        public bool IsMirrorPlayerInited { get; private set; }

        public void MirrorPlayerInited()
        {
            IsMirrorPlayerInited = true;
            Debugger.Log("MirrorPlayer inited");
        }
    }
}
