// Stand-in for Microsoft SQL Server: the session layer under MARS ([MC-SMP]: SYN, DATA, ACK, FIN and their windows).
using System;
using System.Collections.Generic;
using System.IO;

namespace SqlServerStandIn
{
    /// <summary>The SMP sessions of one connection: joins each session's DATA packets into TDS messages
    /// and sends each session's reply packets as far as the client's window for that session allows.</summary>
    public sealed class Smp
    {
        const byte Syn = 1, Ack = 2, Fin = 4, Data = 8;
        const uint Window = 4;

        sealed class Channel
        {
            public uint SeqOut, SendWindow, Received, RecvWindow = Window;
            public readonly Queue<byte[]> Pending = new Queue<byte[]>();
            public readonly MemoryStream Message = new MemoryStream();
        }

        readonly Stream net;
        readonly Dictionary<ushort, Channel> channels = new Dictionary<ushort, Channel>();

        public Smp(Stream net) { this.net = net; }

        /// <summary>Reads SMP packets until one ends a TDS message, which it returns with its session; null at end of stream.</summary>
        public TdsMessage Read()
        {
            var h = new byte[16];
            while (true)
            {
                if (!Tds.ReadFull(net, h, 16)) return null;
                if (h[0] != 0x53) throw new IOException("not an SMP packet");
                ushort sid = BitConverter.ToUInt16(h, 2);
                var data = new byte[BitConverter.ToInt32(h, 4) - 16];
                uint seq = BitConverter.ToUInt32(h, 8), wndw = BitConverter.ToUInt32(h, 12);
                if (!Tds.ReadFull(net, data, data.Length)) return null;
                lock (channels)
                {
                    if (h[1] == Syn) { channels[sid] = new Channel { SendWindow = wndw }; continue; }
                    if (!channels.TryGetValue(sid, out var c)) continue;
                    if (h[1] == Fin)
                    {
                        channels.Remove(sid);
                        Write(sid, Fin, c.SeqOut, c.RecvWindow, null);
                        continue;
                    }
                    c.SendWindow = wndw;
                    if (h[1] == Data)
                    {
                        c.Received = seq;
                        c.Message.Write(data, 0, data.Length);
                        // The client stops before the window's last number: widen it before it gets there.
                        if (c.Received + 2 >= c.RecvWindow) { c.RecvWindow = c.Received + Window; Write(sid, Ack, c.SeqOut, c.RecvWindow, null); }
                    }
                    Pump(sid, c);
                    if (h[1] != Data || data.Length < 8 || (data[1] & 1) == 0) continue;
                    var m = Tds.ReadMessage(new MemoryStream(c.Message.ToArray()));
                    c.Message.SetLength(0);
                    m.Sid = sid;
                    return m;
                }
            }
        }

        /// <summary>Queues the TDS packets of a reply on a session and sends what its window allows.</summary>
        public void Send(ushort sid, byte[] packets)
        {
            lock (channels)
            {
                if (!channels.TryGetValue(sid, out var c)) return;
                for (int off = 0, n; off < packets.Length; off += n)
                {
                    n = (packets[off + 2] << 8) | packets[off + 3];
                    c.Pending.Enqueue(packets.AsSpan(off, n).ToArray());
                }
                Pump(sid, c);
            }
        }

        void Pump(ushort sid, Channel c)
        {
            while (c.Pending.Count > 0 && (int)(c.SendWindow - c.SeqOut) > 0)
            {
                c.RecvWindow = c.Received + Window;
                Write(sid, Data, ++c.SeqOut, c.RecvWindow, c.Pending.Dequeue());
            }
        }

        void Write(ushort sid, byte flags, uint seq, uint wndw, byte[] data)
        {
            var p = new byte[16 + (data?.Length ?? 0)];
            p[0] = 0x53;
            p[1] = flags;
            BitConverter.TryWriteBytes(p.AsSpan(2), sid);
            BitConverter.TryWriteBytes(p.AsSpan(4), p.Length);
            BitConverter.TryWriteBytes(p.AsSpan(8), seq);
            BitConverter.TryWriteBytes(p.AsSpan(12), wndw);
            data?.CopyTo(p, 16);
            net.Write(p, 0, p.Length);
            net.Flush();
        }
    }
}
