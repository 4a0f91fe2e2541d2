// Stand-in for the NTP pool servers: an SNTP responder on UDP 127.0.0.1:123 answering with the machine's clock
// (the pool names reach it through the hosts entries that .ci/hosts.sh adds).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Servers
{
    public static class SntpResponder
    {
        public const int Port = 123;

        public static void Start()
        {
            new Thread(() =>
            {
                // While another run holds the port, that one answers; this one takes over when it is free.
                UdpClient udp = null;
                while (udp == null)
                {
                    try
                    {
                        udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(200);
                    }
                }
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] request;
                    try
                    {
                        request = udp.Receive(ref from);
                    }
                    catch (SocketException)
                    {
                        continue;
                    }
                    if (request.Length >= 48)
                    {
                        byte[] reply = Reply(request);
                        udp.Send(reply, reply.Length, from);
                    }
                }
            }) { IsBackground = true, Name = "stand-in sntp" }.Start();
        }

        private static byte[] Reply(byte[] request)
        {
            byte[] reply = new byte[48];
            reply[0] = (byte)((request[0] & 0x38) | 4); // no leap warning, the client's version, mode 4 (server)
            reply[1] = 1;                               // stratum 1: a reference clock
            reply[2] = request[2];
            reply[3] = 0xEC;                            // precision 2^-20 s
            reply[12] = (byte)'L'; reply[13] = (byte)'O'; reply[14] = (byte)'C'; reply[15] = (byte)'L';
            Array.Copy(request, 40, reply, 24, 8);      // originate = the client's transmit time
            byte[] now = Timestamp(DateTime.UtcNow);
            Array.Copy(now, 0, reply, 16, 8);           // reference
            Array.Copy(now, 0, reply, 32, 8);           // receive
            Array.Copy(now, 0, reply, 40, 8);           // transmit
            return reply;
        }

        private static byte[] Timestamp(DateTime utc)
        {
            long ticks = (utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;
            ulong seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
            ulong fraction = (ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
            ulong value = seconds << 32 | fraction;
            byte[] bytes = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                bytes[i] = (byte)(value >> (56 - 8 * i));
            }
            return bytes;
        }
    }
}
