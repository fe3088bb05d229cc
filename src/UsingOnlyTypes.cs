/*
 * Two empty static classes with no members, one in namespace MS.
 */
namespace MS
{
    public static class Messenger { }
}

public static class MirrorCustomNetWork { }
