// Stands in for Lextm.SharpSnmpLib: SNMP v1/v2c data, GetNext/GetBulk requests, Walk and BulkWalk over UDP (only the members eXplorer.Core calls).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using SnmpStandIn;

namespace Lextm.SharpSnmpLib
{
    public enum SnmpType
    {
        Integer32 = 0x02, OctetString = 0x04, Null = 0x05, ObjectId = 0x06, IPAddress = 0x40, Counter32 = 0x41, Gauge32 = 0x42,
        TimeTicks = 0x43, Opaque = 0x44, Counter64 = 0x46, NoSuchObject = 0x80, NoSuchInstance = 0x81, EndOfMibView = 0x82
    }

    public enum VersionCode { V1 = 0, V2 = 1 }

    public interface ISnmpData
    {
        SnmpType TypeCode { get; }
    }

    public sealed class ObjectIdentifier : ISnmpData
    {
        internal readonly uint[] Ids;

        public ObjectIdentifier(string id) : this(Ber.ParseOid(id)) { }

        internal ObjectIdentifier(uint[] ids) { Ids = ids; }

        public SnmpType TypeCode => SnmpType.ObjectId;

        public override string ToString() => Ber.OidString(Ids);
    }

    public sealed class OctetString : ISnmpData
    {
        internal readonly byte[] Raw;

        public OctetString(string text) : this(Encoding.UTF8.GetBytes(text)) { }

        internal OctetString(byte[] raw) { Raw = raw; }

        public SnmpType TypeCode => SnmpType.OctetString;

        public string ToHexString() => BitConverter.ToString(Raw).Replace("-", string.Empty);

        public override string ToString() => Encoding.UTF8.GetString(Raw);
    }

    public sealed class TimeTicks : ISnmpData
    {
        readonly uint hundredths;

        internal TimeTicks(uint hundredths) { this.hundredths = hundredths; }

        public SnmpType TypeCode => SnmpType.TimeTicks;

        public TimeSpan ToTimeSpan() => TimeSpan.FromMilliseconds(hundredths * 10.0);

        public override string ToString() => hundredths.ToString();
    }

    /// <summary>Integers, counters, gauges, addresses, null and the v2 exception values.</summary>
    internal sealed class ScalarData : ISnmpData
    {
        readonly byte[] raw;

        public ScalarData(SnmpType type, byte[] raw) { TypeCode = type; this.raw = raw; }

        public SnmpType TypeCode { get; }

        public override string ToString() =>
            TypeCode == SnmpType.IPAddress && raw.Length == 4 ? new IPAddress(raw).ToString()
            : raw.Length == 0 ? TypeCode.ToString()
            : Ber.ToInt(raw).ToString();
    }

    public sealed class Variable
    {
        public Variable(ObjectIdentifier id) : this(id, new ScalarData(SnmpType.Null, new byte[0])) { }

        internal Variable(ObjectIdentifier id, ISnmpData data) { Id = id; Data = data; }

        public ObjectIdentifier Id { get; }

        public ISnmpData Data { get; }

        internal static Variable From(BerVb vb)
        {
            var id = new ObjectIdentifier(vb.Oid);
            switch ((SnmpType)vb.Tag)
            {
                case SnmpType.OctetString: return new Variable(id, new OctetString(vb.Data));
                case SnmpType.ObjectId: return new Variable(id, new ObjectIdentifier(Ber.ToOid(vb.Data)));
                case SnmpType.TimeTicks: return new Variable(id, new TimeTicks((uint)Ber.ToInt(vb.Data)));
                default: return new Variable(id, new ScalarData((SnmpType)vb.Tag, vb.Data));
            }
        }
    }

    /// <summary>Hands out request ids in [min, max], wrapping around.</summary>
    public sealed class NumberGenerator
    {
        readonly int min, max;
        int next;

        public NumberGenerator(int min, int max)
        {
            this.min = min;
            this.max = max;
            next = new Random().Next(min, max);
        }

        public int NextId
        {
            get
            {
                lock (this)
                {
                    var id = next;
                    next = next == max ? min : next + 1;
                    return id;
                }
            }
        }
    }
}

namespace Lextm.SharpSnmpLib.Security
{
    /// <summary>SNMPv3 privacy; v1/v2c requests take none.</summary>
    public interface IPrivacyProvider { }
}

namespace Lextm.SharpSnmpLib.Messaging
{
    using Lextm.SharpSnmpLib.Security;

    public enum WalkMode { Default, WithinSubtree }

    public interface ISnmpPdu
    {
        IList<Variable> Variables { get; }
    }

    public interface ISnmpMessage
    {
        ISnmpPdu Pdu();
    }

    internal sealed class ResponseMessage : ISnmpMessage, ISnmpPdu
    {
        public int ErrorStatus { get; set; }

        public IList<Variable> Variables { get; set; }

        public ISnmpPdu Pdu() => this;
    }

    /// <summary>
    /// When nothing answers in time, GetResponse returns null in this stub, whereas the library
    /// throws its own Messaging.TimeoutException.
    /// </summary>
    public sealed class GetNextRequestMessage
    {
        readonly BerMessage request;

        public GetNextRequestMessage(int requestId, VersionCode version, OctetString community, IList<Variable> variables)
        {
            request = Messenger.Build(Ber.GetNext, requestId, version, community, 0, 0, variables);
        }

        /// <summary>The answer, or null when none comes within timeout ms.</summary>
        public ISnmpMessage GetResponse(int timeout, IPEndPoint receiver) => Messenger.Send(request, timeout, receiver);
    }

    /// <summary>
    /// GetResponse returns null on silence here, as in GetNextRequestMessage, whereas the library
    /// throws Messaging.TimeoutException.
    /// </summary>
    public sealed class GetBulkRequestMessage
    {
        readonly BerMessage request;

        public GetBulkRequestMessage(int requestId, VersionCode version, OctetString community, int nonRepeaters, int maxRepetitions, IList<Variable> variables)
        {
            request = Messenger.Build(Ber.GetBulk, requestId, version, community, nonRepeaters, maxRepetitions, variables);
        }

        /// <summary>The answer, or null when none comes within timeout ms.</summary>
        public ISnmpMessage GetResponse(int timeout, IPEndPoint receiver) => Messenger.Send(request, timeout, receiver);
    }

    public static class Messenger
    {
        static int requestId = Environment.TickCount;

        internal static BerMessage Build(byte type, int id, VersionCode version, OctetString community, int errorStatusOrNonRepeaters, int errorIndexOrMaxRepetitions, IEnumerable<Variable> variables) =>
            new BerMessage
            {
                Version = (int)version,
                Community = community.Raw,
                PduType = type,
                RequestId = id,
                ErrorStatus = errorStatusOrNonRepeaters,
                ErrorIndex = errorIndexOrMaxRepetitions,
                Vbs = variables.Select(v => new BerVb { Oid = v.Id.Ids, Tag = (byte)SnmpType.Null }).ToList()
            };

        internal static ResponseMessage Send(BerMessage request, int timeout, IPEndPoint receiver)
        {
            var answer = Ber.Request(receiver, request, timeout, 0);
            return answer == null ? null : new ResponseMessage { ErrorStatus = answer.ErrorStatus, Variables = answer.Vbs.Select(Variable.From).ToList() };
        }

        /// <summary>Walks with GetNext from table; WithinSubtree stops at the first OID outside it, Default at the end of the agent's view.</summary>
        public static int Walk(VersionCode version, IPEndPoint endpoint, OctetString community, ObjectIdentifier table, IList<Variable> list, int timeout, WalkMode mode) =>
            WalkWith(Ber.GetNext, version, endpoint, community, table, list, timeout, 0, mode);

        /// <summary>As Walk, with GetBulk requests of maxRepetitions variables each.</summary>
        public static int BulkWalk(VersionCode version, IPEndPoint endpoint, OctetString community, OctetString contextName, ObjectIdentifier table, IList<Variable> list, int timeout, int maxRepetitions, WalkMode mode, IPrivacyProvider privacy, ISnmpMessage report) =>
            WalkWith(Ber.GetBulk, version, endpoint, community, table, list, timeout, maxRepetitions, mode);

        /// <summary>
        /// BulkWalk reaches this method with its contextName, privacy and report arguments dropped,
        /// whereas the library uses them for SNMPv3 walks, so every walk here is a community-based
        /// v1/v2c exchange.
        /// </summary>
        static int WalkWith(byte type, VersionCode version, IPEndPoint endpoint, OctetString community, ObjectIdentifier table, IList<Variable> list, int timeout, int maxRepetitions, WalkMode mode)
        {
            int count = 0;
            var seed = new Variable(table);
            while (true)
            {
                var answer = Send(Build(type, Interlocked.Increment(ref requestId), version, community, 0, maxRepetitions, new[] { seed }), timeout, endpoint);
                if (answer == null)
                {
                    // A silent agent raises System.TimeoutException in this stub, whereas the
                    // library throws its own Lextm.SharpSnmpLib.Messaging.TimeoutException, so
                    // catch clauses that name one of these types do not match the other.
                    throw new TimeoutException("No SNMP answer from " + endpoint + " within " + timeout + " ms");
                }
                if (answer.ErrorStatus != 0 || answer.Variables.Count == 0)
                {
                    return count;
                }
                foreach (var v in answer.Variables)
                {
                    if (v.Data.TypeCode == SnmpType.EndOfMibView || (mode == WalkMode.WithinSubtree && !Ber.StartsWith(v.Id.Ids, table.Ids)))
                    {
                        return count;
                    }
                    list.Add(v);
                    count++;
                    seed = v;
                }
            }
        }
    }
}
