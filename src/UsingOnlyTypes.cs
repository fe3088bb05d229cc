// Types that the code names only in using lines (an alias and a using static); nothing uses their members.
namespace MS
{
    public static class Messenger { }
}

public static class MirrorCustomNetWork { }
