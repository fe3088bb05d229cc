// Stand-in for kcp2k: KcpTransport, Mirror's default transport (its port; the connect behaviour is Transport's).
using Mirror;

namespace kcp2k
{
    public class KcpTransport : Transport
    {
        public ushort Port = 7777;

        public override ushort ServerPort => Port;
    }
}
