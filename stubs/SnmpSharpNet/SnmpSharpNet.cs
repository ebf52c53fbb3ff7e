// Stands in for SnmpSharpNet: SNMP v1/v2c values and Get/GetNext requests over UDP (only the members eXplorer.Core calls).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using SnmpStandIn;

namespace SnmpSharpNet
{
    public enum SnmpVersion { Ver1 = 0, Ver2 = 1 }

    public enum PduType : byte { Get = Ber.Get, GetNext = Ber.GetNext }

    public static class SnmpConstants
    {
        public const byte NoSuchObject = Ber.NoSuchObject, NoSuchInstance = Ber.NoSuchInstance, EndOfMibView = Ber.EndOfMibView;

        static readonly Dictionary<byte, string> Names = new Dictionary<byte, string>
        {
            { 0x02, "Integer32" }, { 0x04, "OctetString" }, { 0x05, "Null" }, { 0x06, "ObjectId" }, { 0x40, "IPAddress" }, { 0x41, "Counter32" },
            { 0x42, "Gauge32" }, { 0x43, "TimeTicks" }, { 0x44, "Opaque" }, { 0x46, "Counter64" }, { NoSuchObject, "NoSuchObject" },
            { NoSuchInstance, "NoSuchInstance" }, { EndOfMibView, "EndOfMibView" }
        };

        public static string GetTypeName(byte type) => Names.TryGetValue(type, out var name) ? name : "Unknown";
    }

    public abstract class AsnType
    {
        public byte Type { get; protected set; }

        internal static AsnType From(byte tag, byte[] data)
        {
            switch (tag)
            {
                case 0x04: return new OctetString(data);
                case 0x06: return new Oid(Ber.ToOid(data));
                case 0x43: return new TimeTicks((uint)Ber.ToInt(data));
                default: return new Scalar(tag, data);
            }
        }
    }

    /// <summary>Integers, counters, gauges, addresses, null and the v2 exception values.</summary>
    internal sealed class Scalar : AsnType
    {
        readonly byte[] raw;

        public Scalar(byte type, byte[] raw) { Type = type; this.raw = raw; }

        public override string ToString() =>
            Type == 0x40 && raw.Length == 4 ? new IPAddress(raw).ToString()
            : raw.Length == 0 ? SnmpConstants.GetTypeName(Type)
            : Ber.ToInt(raw).ToString();
    }

    public sealed class Oid : AsnType
    {
        internal readonly uint[] Ids;

        public Oid(string oid) : this(Ber.ParseOid(oid)) { }

        internal Oid(uint[] ids) { Ids = ids; Type = 0x06; }

        /// <summary>True when oid lies strictly under this one.</summary>
        public bool IsRootOf(Oid oid) => Ber.StartsWith(oid.Ids, Ids);

        public override string ToString() => Ber.OidString(Ids);
    }

    public sealed class OctetString : AsnType
    {
        internal readonly byte[] Raw;

        public OctetString(string text) : this(Encoding.UTF8.GetBytes(text)) { }

        internal OctetString(byte[] raw) { Raw = raw; Type = 0x04; }

        public string ToHexString() => BitConverter.ToString(Raw).Replace("-", string.Empty);

        public override string ToString() => Encoding.UTF8.GetString(Raw);
    }

    public sealed class TimeTicks : AsnType
    {
        readonly uint hundredths;

        internal TimeTicks(uint hundredths) { this.hundredths = hundredths; Type = 0x43; }

        public long Milliseconds => hundredths * 10L;

        public override string ToString() => hundredths.ToString();
    }

    public sealed class Vb
    {
        public Vb(Oid oid) : this(oid, new Scalar(0x05, new byte[0])) { }

        internal Vb(Oid oid, AsnType value) { Oid = oid; Value = value; }

        public Oid Oid { get; }

        public AsnType Value { get; }
    }

    public sealed class Pdu
    {
        public Pdu(PduType type) { Type = type; }

        public PduType Type { get; }

        public int ErrorStatus { get; internal set; }

        public List<Vb> VbList { get; } = new List<Vb>();
    }

    public sealed class SnmpPacket
    {
        internal SnmpPacket(Pdu pdu) { Pdu = pdu; }

        public Pdu Pdu { get; }
    }

    public sealed class AgentParameters
    {
        public AgentParameters(SnmpVersion version, OctetString community) { Version = version; Community = community; }

        public SnmpVersion Version { get; }

        public OctetString Community { get; }
    }

    public sealed class UdpTarget
    {
        static int requestId = Environment.TickCount;
        readonly IPEndPoint receiver;
        readonly int timeout, retry;

        public UdpTarget(IPAddress address, int port, int timeout, int retry)
        {
            receiver = new IPEndPoint(address, port);
            this.timeout = timeout;
            this.retry = retry;
        }

        /// <summary>Sends pdu and returns the answer, or null when none comes after all retries.</summary>
        public SnmpPacket Request(Pdu pdu, AgentParameters param)
        {
            var request = new BerMessage
            {
                Version = (int)param.Version,
                Community = param.Community.Raw,
                PduType = (byte)pdu.Type,
                RequestId = System.Threading.Interlocked.Increment(ref requestId),
                Vbs = pdu.VbList.Select(vb => new BerVb { Oid = vb.Oid.Ids, Tag = 0x05 }).ToList()
            };
            var answer = Ber.Request(receiver, request, timeout, retry);
            // No answer gives null here; SnmpSharpNet's UdpTarget.Request throws an SnmpException
            // once the retries run out.
            if (answer == null)
            {
                return null;
            }
            var result = new Pdu(pdu.Type) { ErrorStatus = answer.ErrorStatus };
            result.VbList.AddRange(answer.Vbs.Select(vb => new Vb(new Oid(vb.Oid), AsnType.From(vb.Tag, vb.Data))));
            return new SnmpPacket(result);
        }
    }
}
