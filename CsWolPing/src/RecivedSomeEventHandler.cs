/*
 * Handler signature taking a received packet, its socket, and a ping-response flag.
 */
namespace CsWolPing
{
   public delegate void RecivedSomeEventHandler(IPPacket packet, PingSocket ps,  bool pingResponse);
}
