namespace MS
{
    /// <summary>
    /// Run-time milestones of the client.
    /// </summary>
    public class MSRuntimeData
    {
        public static MSRuntimeData Ins => Singleton<MSRuntimeData>.Ins;

        public void MirrorPlayerInited()
        {
            Debugger.Log("MirrorPlayer inited");
        }
    }
}
