/*
 * Three protocol choices, Tcp, Udp and UdpBoardcast, for a socket connector.
 */
namespace lib.streaming
{
	public enum SocketConnectorProtocol
	{
		Tcp,
		Udp,
		UdpBoardcast
	}
}
