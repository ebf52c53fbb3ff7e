// Stands in for the BER (ASN.1) message coding and UDP exchange inside the SNMP libraries; shared by the SharpSnmpLib and SnmpSharpNet stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace SnmpStandIn
{
    /// <summary>
    /// Builds and parses SNMP messages as nested tag-length-value runs and exchanges them over UDP.
    /// Encode wraps the version, the community and a PDU of request id, error status, error index
    /// and a list of variable bindings, each binding being an OID followed by a tagged value.
    /// Decode walks the same nesting by position through Read, which takes both short and long
    /// length forms, and it does not check the tags it reads. Request encodes the message once and
    /// sends it up to retries + 1 times. After each send it waits out the timeout for a reply with
    /// a matching request id, skipping datagrams that fail to decode, and it returns null if no
    /// matching reply arrives.
    /// </summary>
    internal sealed class BerVb
    {
        public uint[] Oid;
        public byte Tag;
        public byte[] Data;
    }

    /// <summary>An SNMP v1/v2c message: version, community and one PDU.</summary>
    internal sealed class BerMessage
    {
        public int Version;
        public byte[] Community;
        public byte PduType;
        public int RequestId, ErrorStatus, ErrorIndex;
        public List<BerVb> Vbs = new List<BerVb>();
    }

    internal static class Ber
    {
        public const byte Get = 0xA0, GetNext = 0xA1, GetBulk = 0xA5;
        public const byte NoSuchObject = 0x80, NoSuchInstance = 0x81, EndOfMibView = 0x82;

        public static byte[] Tlv(byte tag, byte[] content)
        {
            var head = new List<byte> { tag };
            if (content.Length < 0x80)
            {
                head.Add((byte)content.Length);
            }
            else
            {
                var len = new List<byte>();
                for (int n = content.Length; n > 0; n >>= 8)
                {
                    len.Insert(0, (byte)n);
                }
                head.Add((byte)(0x80 | len.Count));
                head.AddRange(len);
            }
            return head.Concat(content).ToArray();
        }

        /// <summary>Two's complement, shortest form.</summary>
        public static byte[] Int(long value)
        {
            var b = new List<byte>();
            do
            {
                b.Insert(0, (byte)value);
                value >>= 8;
            }
            while (!(value == 0 && b[0] < 0x80) && !(value == -1 && b[0] >= 0x80));
            return b.ToArray();
        }

        public static long ToInt(byte[] c)
        {
            long v = c.Length > 0 && c[0] >= 0x80 ? -1 : 0;
            foreach (var x in c)
            {
                v = (v << 8) | x;
            }
            return v;
        }

        public static byte[] Oid(uint[] oid)
        {
            var r = new List<byte>();
            var subs = new[] { oid.Length > 1 ? oid[0] * 40 + oid[1] : 0 }.Concat(oid.Skip(2));
            foreach (var sub in subs)
            {
                var t = new List<byte> { (byte)(sub & 0x7F) };
                for (var s = sub >> 7; s > 0; s >>= 7)
                {
                    t.Insert(0, (byte)(0x80 | (s & 0x7F)));
                }
                r.AddRange(t);
            }
            return r.ToArray();
        }

        public static uint[] ToOid(byte[] c)
        {
            var r = new List<uint>();
            uint v = 0;
            foreach (var x in c)
            {
                v = (v << 7) | (uint)(x & 0x7F);
                if (x < 0x80)
                {
                    if (r.Count == 0)
                    {
                        r.Add(Math.Min(v / 40, 2));
                        r.Add(v - r[0] * 40);
                    }
                    else
                    {
                        r.Add(v);
                    }
                    v = 0;
                }
            }
            return r.ToArray();
        }

        public static uint[] ParseOid(string oid) => oid.Trim('.').Split('.').Select(uint.Parse).ToArray();

        public static string OidString(uint[] oid) => string.Join(".", oid);

        public static bool StartsWith(uint[] oid, uint[] root) => oid.Length > root.Length && root.SequenceEqual(oid.Take(root.Length));

        public static byte[] Encode(BerMessage m)
        {
            var vbs = m.Vbs.SelectMany(v => Tlv(0x30, Tlv(6, Oid(v.Oid)).Concat(Tlv(v.Tag, v.Data ?? new byte[0])).ToArray())).ToArray();
            var pdu = Tlv(m.PduType, Tlv(2, Int(m.RequestId)).Concat(Tlv(2, Int(m.ErrorStatus))).Concat(Tlv(2, Int(m.ErrorIndex))).Concat(Tlv(0x30, vbs)).ToArray());
            return Tlv(0x30, Tlv(2, Int(m.Version)).Concat(Tlv(4, m.Community)).Concat(pdu).ToArray());
        }

        static byte[] Read(byte[] b, ref int p, out byte tag)
        {
            tag = b[p++];
            int n = b[p++];
            if (n >= 0x80)
            {
                int k = n & 0x7F;
                for (n = 0; k > 0; k--)
                {
                    n = (n << 8) | b[p++];
                }
            }
            var c = new byte[n];
            Array.Copy(b, p, c, 0, n);
            p += n;
            return c;
        }

        public static BerMessage Decode(byte[] b)
        {
            int p = 0, q = 0;
            byte t;
            var msg = Read(b, ref p, out t);
            var m = new BerMessage { Version = (int)ToInt(Read(msg, ref q, out t)), Community = Read(msg, ref q, out t) };
            var pdu = Read(msg, ref q, out m.PduType);
            p = 0;
            m.RequestId = (int)ToInt(Read(pdu, ref p, out t));
            m.ErrorStatus = (int)ToInt(Read(pdu, ref p, out t));
            m.ErrorIndex = (int)ToInt(Read(pdu, ref p, out t));
            var list = Read(pdu, ref p, out t);
            for (p = 0; p < list.Length;)
            {
                var vb = Read(list, ref p, out t);
                q = 0;
                var item = new BerVb { Oid = ToOid(Read(vb, ref q, out t)) };
                item.Data = Read(vb, ref q, out item.Tag);
                m.Vbs.Add(item);
            }
            return m;
        }

        /// <summary>
        /// Sends the request and waits up to timeout ms for the answer with the same request id, sending
        /// again up to retries times. Null when nothing answers.
        /// </summary>
        public static BerMessage Request(IPEndPoint receiver, BerMessage request, int timeout, int retries)
        {
            var data = Encode(request);
            using (var udp = new UdpClient(receiver.AddressFamily))
            {
                for (int i = 0; i <= retries; i++)
                {
                    udp.Send(data, data.Length, receiver);
                    var until = DateTime.UtcNow.AddMilliseconds(timeout);
                    for (int left = timeout; left > 0; left = (int)(until - DateTime.UtcNow).TotalMilliseconds)
                    {
                        udp.Client.ReceiveTimeout = left;
                        BerMessage answer;
                        try
                        {
                            IPEndPoint from = null;
                            answer = Decode(udp.Receive(ref from));
                        }
                        catch (SocketException)
                        {
                            break; // timed out, or the port is closed
                        }
                        catch (Exception)
                        {
                            continue; // not an SNMP message
                        }
                        if (answer.RequestId == request.RequestId)
                        {
                            return answer;
                        }
                    }
                }
            }
            return null;
        }
    }
}
