using SnmpSharpNet;
using System;
using System.Collections.Generic;
using System.Net;

namespace eXplorer.Core
{
    public static partial class SnmpHelper
    {
        #region SnmpSharpNet Section

        /// <summary>
        /// Gets one value from a device with SnmpSharpNet.
        /// </summary>
        /// <returns>The variable, or null when the device gives no answer, an error or no such object</returns>
        public static Vb Get(IPEndPoint receiver, string oid)
        {
            var pdu = new Pdu(PduType.Get);
            pdu.VbList.Add(new Vb(new Oid(oid)));

            var result = Request(receiver, pdu);
            if (result == null || result.Pdu.ErrorStatus != 0 || result.Pdu.VbList.Count == 0)
            {
                return null;
            }

            var vb = result.Pdu.VbList[0];
            return vb.Value.Type == SnmpConstants.NoSuchObject || vb.Value.Type == SnmpConstants.NoSuchInstance ? null : vb;
        }

        /// <summary>
        /// Walks the subtree under rootOid with GetNext requests.
        /// </summary>
        /// <returns>The variables of the subtree in agent order</returns>
        public static List<Vb> Walk(IPEndPoint receiver, string rootOid)
        {
            var results = new List<Vb>();
            var root = new Oid(rootOid);
            var last = root;

            while (true)
            {
                var pdu = new Pdu(PduType.GetNext);
                pdu.VbList.Add(new Vb(last));

                var result = Request(receiver, pdu);
                if (result == null)
                {
                    throw new TimeoutException("No SNMP answer from " + receiver + " walking " + rootOid);
                }

                // v1 agents end the walk with an error (noSuchName), v2 agents with endOfMibView.
                if (result.Pdu.ErrorStatus != 0 || result.Pdu.VbList.Count == 0)
                {
                    return results;
                }

                var vb = result.Pdu.VbList[0];
                if (vb.Value.Type == SnmpConstants.EndOfMibView || !root.IsRootOf(vb.Oid))
                {
                    return results;
                }

                results.Add(vb);
                last = vb.Oid;
            }
        }

        private static SnmpPacket Request(IPEndPoint receiver, Pdu pdu)
        {
            var target = new UdpTarget(receiver.Address, receiver.Port, Helpers.WalkTimeout, Helpers.Retry);
            var param = new AgentParameters(Helpers.UseV2 ? SnmpVersion.Ver2 : SnmpVersion.Ver1, new OctetString(Helpers.Community));
            return target.Request(pdu, param);
        }

        #endregion SnmpSharpNet Section
    }
}
