/*
 * Maps rows of the mapped view to print job records, with optimistic locking off. Most properties
 * are plain column values. PrinterId holds a Printer object rather than a raw ID, and UserId and
 * ServerID are likewise typed as classes. Client and Document never return null.
 */
using DevExpress.Xpo;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// From Xpo MaestroJobsView table.
    /// </summary>
    [PersistentAttribute("MaestroJobsView"), OptimisticLocking(false)]
    public class MaestroJob : XPLiteObject
    {
        #region Fields
        private int fId;
        private int fCurrentStatusId;
        private int fCurrentStateId;
        private User fUserId;
        private string fClient;
        private Server fServerId;
        private string fDocument;
        private int fSize;
        private int fTotalPages;
        private int fPrintedPages;
        private Printer fPrinterId;
        private long fCreatedDateTime;
        private long fCreatedUTC;
        private int fNumberOfErrors;
        private int fNumberOfWarnings;
        #endregion

        #region Properties
        [KeyAttribute(true)]
        public int PrintJobID
        {
            get { return fId; }
            set { fId = value; }
        }
        /// <summary>
        /// CurrentStatusId and CurrentStateId are kept as plain integers, not references. A state
        /// ID can be resolved through JobState.GetJobState, which returns null for an ID it cannot
        /// find.
        /// </summary>
        public int CurrentStatusId
        {
            get { return fCurrentStatusId; }
            set { fCurrentStatusId = value; }
        }
        public int CurrentStateId
        {
            get { return fCurrentStateId; }
            set { fCurrentStateId = value; }
        }
        public User UserId
        {
            get { return fUserId; }
            set { fUserId = value; }            
        }
        public string Client
        {
            get
            {
                // Null columns come back as "" here and in Document, so string operations on them
                // need no null check.
                if (fClient == null)
                {
                    return "";
                }
                return fClient;
            }
            set { fClient = value; }
        }
        public Server ServerID
        {
            get { return fServerId; }
            set { fServerId = value; }            
        }
        public string Document
        {
            get
            {
                if (fDocument == null)
                {
                    return "";
                }
                return fDocument;
            }
            set { fDocument = value; }
        }
        public int Size
        {
            get { return fSize; }
            set { fSize = value; }
        }
        public int TotalPages
        {
            get { return fTotalPages; }
            set { fTotalPages = value; }
        }
        public int PrintedPages
        {
            get { return fPrintedPages; }
            set { fPrintedPages = value; }
        }
        /// <summary>
        /// Printer is itself an XPO class, so this column is loaded as a reference to a Printer
        /// object. Printer.GetPrinterTooltip can build tooltip text from that object.
        /// </summary>
        public Printer PrinterId
        {
            get { return fPrinterId; }
            set { fPrinterId = value; }
        }
        /// <summary>
        /// Both creation times are kept as raw 64-bit values, and nothing in this class converts
        /// them to DateTime.
        /// </summary>
        public long CreatedDateTime
        {
            get { return fCreatedDateTime; }
            set { fCreatedDateTime = value; }
        }
        public long CreatedUTC
        {
            get { return fCreatedUTC; }
            set { fCreatedUTC = value; }
        }
        public int NumberOfErrors
        {
            get { return fNumberOfErrors; }
            set { fNumberOfErrors = value; }
        }
        public int NumberOfWarnings
        {
            get { return fNumberOfWarnings; }
            set { fNumberOfWarnings = value; }
        }
        #endregion

        #region Construction
        public MaestroJob(Session session)
            : base(session)
        {
        }
        public MaestroJob()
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
