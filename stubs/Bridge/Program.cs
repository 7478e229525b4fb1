// Stand-in for the bulbs' WiFi bridge, which is a device: listens on 127.0.0.1 at the UDP port given
// as its argument and prints each datagram it receives as hex bytes on a line of its own, until stopped.
using System.Net;
using System.Net.Sockets;

using UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(args[0])));
Console.Error.WriteLine($"Bridge stand-in listening on 127.0.0.1:{args[0]}");
while (true)
{
    UdpReceiveResult received = await listener.ReceiveAsync();
    Console.WriteLine(BitConverter.ToString(received.Buffer).Replace('-', ' '));
}
