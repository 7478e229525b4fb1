// Stand-in for the Windows Runtime networking types (Windows.Networking, Windows.Networking.Sockets,
// Windows.Storage.Streams), which exist only on Windows. It holds only the members that RGBWConnector
// calls, and really sends each stored packet as one UDP datagram through System.Net.Sockets.UdpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Windows.Networking
{
    public class HostName
    {
        public HostName(string hostName)
        {
            CanonicalName = hostName;
        }

        public string CanonicalName { get; }
    }
}

namespace Windows.Networking.Sockets
{
    using Windows.Storage.Streams;

    public class DatagramSocket : IDisposable
    {
        private UdpClient m_Client;

        /// <summary>
        /// Gives a stream whose datagrams go to the host (name resolved) and port. The socket is not
        /// connected, so a send to a port where nothing listens goes out without error.
        /// </summary>
        public async Task<IOutputStream> GetOutputStreamAsync(HostName remoteHostName, string remoteServiceName)
        {
            IPAddress[] addresses = await Dns.GetHostAddressesAsync(remoteHostName.CanonicalName);
            IPEndPoint remote = new IPEndPoint(addresses[0], int.Parse(remoteServiceName));
            m_Client = new UdpClient(remote.AddressFamily);
            return new UdpOutputStream(m_Client, remote);
        }

        /// <summary>
        /// Closes the socket; disposing a stream from it leaves the socket open.
        /// </summary>
        public void Dispose()
        {
            m_Client?.Dispose();
        }

        private class UdpOutputStream : IOutputStream
        {
            private readonly UdpClient m_Client;
            private readonly IPEndPoint m_Remote;

            public UdpOutputStream(UdpClient client, IPEndPoint remote)
            {
                m_Client = client;
                m_Remote = remote;
            }

            public async Task<uint> WriteDatagramAsync(byte[] datagram)
            {
                return (uint)await m_Client.SendAsync(datagram, datagram.Length, m_Remote);
            }

            public void Dispose()
            {
            }
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IOutputStream : IDisposable
    {
        /// <summary>
        /// Sends the bytes as one datagram and gives the count sent.
        /// </summary>
        Task<uint> WriteDatagramAsync(byte[] datagram);
    }

    public class DataWriter : IDisposable
    {
        private readonly IOutputStream m_Stream;
        private readonly List<byte> m_Buffer = new List<byte>();

        public DataWriter(IOutputStream outputStream)
        {
            m_Stream = outputStream;
        }

        public void WriteBytes(byte[] value)
        {
            m_Buffer.AddRange(value);
        }

        /// <summary>
        /// Sends what was written since the last store as one datagram; with nothing written, sends nothing.
        /// </summary>
        public async Task<uint> StoreAsync()
        {
            if (m_Buffer.Count == 0) return 0;
            byte[] datagram = m_Buffer.ToArray();
            m_Buffer.Clear();
            return await m_Stream.WriteDatagramAsync(datagram);
        }

        public void Dispose()
        {
        }
    }
}
