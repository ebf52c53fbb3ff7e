/*
 * Maps PrintMessagesView rows to messages attached to print jobs, keyed by MessageEventID.
 * GetLastPrintMessage finds the newest message for one job. It filters on PrintJobID, sorts
 * descending by UTC in server mode and takes the first row. Text never returns null.
 */
using DevExpress.Xpo;
using Seagull.XpoDataAccess;
using DevExpress.Data;
using DevExpress.Data.Filtering;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// From Xpo PrintMessagesView table.
    /// </summary>
    [PersistentAttribute("PrintMessagesView"), OptimisticLocking(false)]
    public class PrintMessage : XPLiteObject
    {
        #region Static methods
        public static PrintMessage GetLastPrintMessage(int printJobId)
        {
            try
            {
                // The job ID is bound to the ? placeholder as a criteria parameter instead of
                // being formatted into the string.
                CriteriaOperator crit = CriteriaOperator.Parse("[PrintJobID] = ?", printJobId);
                XPServerCollectionSource collection = XpoCollectionUtility.CreateServerCollection(
                    typeof(PrintMessage), crit);
                IListServer server = XpoCollectionUtility.GetIListServer(collection);

                CriteriaOperator key = CriteriaOperator.Parse("UTC");
                // The true argument requests descending order, so row 0 is the message with the
                // largest UTC value.
                ServerModeOrderDescriptor descriptor = new ServerModeOrderDescriptor(key, true);
                ServerModeOrderDescriptor[] descriptors = new ServerModeOrderDescriptor[] { descriptor };
                // The sort must be applied before indexing; without it, row 0 would not be tied to
                // the UTC order.
                server.Apply(null, descriptors, 0, null, null);

                // The as cast gives null rather than an exception when the row is not a
                // PrintMessage. Any exception raised while building, sorting or reading the
                // collection is swallowed, and null is returned.
                return server[0] as PrintMessage;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region Fields
        private int fPrintJobID;
        private int fMessageEventID;
        private int fNumber;
        private string fText;
        private long fEventDateTime;
        private long fUTC;
        private int fInstanceId;
        private int fSeverityID;
        private MessageType fMessageTypeID;
        private MessagesResponse fResponseID;
        private Application fApplicationID;
        private Server fServerID;
        #endregion

        #region Properties
        public int PrintJobID
        {
            get { return fPrintJobID; }
            set { fPrintJobID = value; }
        }
        /// <summary>
        /// The key is the message event rather than the job, so one PrintJobID can appear on many
        /// rows.
        /// </summary>
        [KeyAttribute(true)]
        public int MessageEventID
        {
            get { return fMessageEventID; }
            set { fMessageEventID = value; }
        }
        public int Number
        {
            get { return fNumber; }
            set { fNumber = value; }
        }
        public string Text
        {
            get
            {
                // A null column is returned as "".
                if (fText == null)
                {
                    return "";
                }
                return fText;
            }
            set { fText = value; }
        }
        public long EventDateTime
        {
            get { return fEventDateTime; }
            set { fEventDateTime = value; }
        }
        public long UTC
        {
            get { return fUTC; }
            set { fUTC = value; }
        }
        public int InstanceId
        {
            get { return fInstanceId; }
            set { fInstanceId = value; }
        }
        public int SeverityID
        {
            get { return fSeverityID; }
            set { fSeverityID = value; }
        }
        /// <summary>
        /// These four properties are typed as classes rather than integers, so each yields an
        /// object, not an ID.
        /// </summary>
        public MessageType MessageTypeID
        {
            get { return fMessageTypeID; }
            set { fMessageTypeID = value; }
        }
        public MessagesResponse ResponseID
        {
            get { return fResponseID; }
            set { fResponseID = value; }
        }
        public Application ApplicationID
        {
            get { return fApplicationID; }
            set { fApplicationID = value; }
        }
        public Server ServerID
        {
            get { return fServerID; }
            set { fServerID = value; }
        }
        #endregion

        #region Construction
        public PrintMessage(Session session)
            : base(session)
        {
        }
        public PrintMessage()
            : base(DevExpress.Xpo.Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion

    }
}
