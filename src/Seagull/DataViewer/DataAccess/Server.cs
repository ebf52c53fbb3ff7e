/*
 * Maps rows of ServersView to XPO objects that describe a server by ID, name, and domain or
 * workgroup. It also builds display strings from those columns for presentation. Key exposes the
 * same ID field as ServerID for the cache interface.
 */
using System;
using System.Windows.Forms;
using Seagull.XpoDataAccess;
using System.ComponentModel;
using DevExpress.Xpo;
using System.Text;
using Seagull.BtSystem.BtStringResources;

namespace Seagull.DataViewer.DataAccess
{
    [Persistent("ServersView")]
    public class Server : XPLiteObject, ICacheObject<int>
    {
        private int fServerID;
        /// <summary>
        /// Reads the same backing field as ServerID, so the two values always match.
        /// </summary>
        [NonPersistent]
        public Int32 Key { get { return fServerID; } }
        [Key(true)]
        public Int32 ServerID
        {
            get { return fServerID; }
            set { fServerID = value; }
        }
        private string fName;
        public String Name
        {
            get { return fName; }
            set { fName = value; }
        }
        /// <summary>
        /// Queries that sort or filter on this alias use only the Name column, so they ignore the
        /// domain or workgroup suffix that Description adds.
        /// </summary>
        [PersistentAlias("Name")]
        public String ServerDescription { get { return Description; } }
        private string fDomain;
        public String Domain
        {
            get { return fDomain; }
            set { fDomain = value; }
        }
        private string fWorkgroup;
        public String Workgroup
        {
            get { return fWorkgroup; }
            set { fWorkgroup = value; }
        }
        [NonPersistent]
        public string Description
        {
            get
            {
                // String concatenation treats null as empty, so a server with neither a domain nor
                // a workgroup falls back to the bare name. For example, Name SRV1 with Domain corp
                // and an empty Workgroup gives SRV1.corp.
                if (Domain + Workgroup != string.Empty)
                {
                    return Name + "." + Domain + Workgroup;
                }
                else
                {
                    return Name;
                }
            }
        }

        public static string GetServerTooltip(Server server)
        {
            // Any exception, such as one from a null server, yields an empty string instead of a
            // partial tooltip.
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(BtStrings.IDS_NAME);
                sb.Append(": ");
                sb.Append(server.Name);
                sb.Append(Environment.NewLine);

                // Domain takes precedence: a workgroup line is added only when Domain is not the
                // empty string, so at most one of the two lines appears.
                if (server.Domain != "")
                {
                    sb.Append(BtStrings.IDS_DOMAIN);
                    sb.Append(": ");
                    sb.Append(server.Domain);
                    sb.Append(Environment.NewLine);
                }
                else if (server.Workgroup != "")
                {
                    sb.Append(BtStrings.IDS_WORKGROUP);
                    sb.Append(": ");
                    sb.Append(server.Workgroup);
                    sb.Append(Environment.NewLine);
                }

                return sb.ToString();
            }
            catch
            {
                return "";
            }
        }


        public Server(Session session)
            : base(session)
        {
        }

        public Server()
            : base(Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
