/*
 * Defines the DevExpress XPO classes that the data viewer loads from database views, each bound to
 * a view name by its Persistent attribute and derived from XPLiteObject. PrinterEvent, Application
 * and User mostly hold columns as they are, and PrinterEvent links to other mapped classes through
 * reference-typed properties. JobStatus builds a display description by combining its job state
 * with a PrinterStatus that it fetches lazily and caches. MaestroJobDetails pairs each stored
 * column with a localized title property and adds computed, non-persistent text such as file
 * sizes, tick-based times and schedules. Parameterless constructors bind objects to XPO's
 * Session.DefaultSession, and the Session overloads let callers choose the session.
 */
using System;
using System.Data;
using System.Text;
using System.Xml.Serialization;

using DevExpress.Xpo;

using Seagull.BtSystem.DevExpressUtil;        // for DxGridUtility
using Seagull.XpoDataAccess;                  // for XpoCollectionUtility

namespace Seagull.DataViewer.DataAccess
{
    /////////////////////////////////////////////////////////////
    /// <summary>String modifier delegate.</summary>
    ///
    /// <param name="input">The original string.</param>
    ///
    /// <returns>The modified string.</returns>
    /////////////////////////////////////////////////////////////
    public delegate string DelegateStringModifier(string input);

    //---------------------------------------------------
    #region PrinterEvent Model

	[Persistent("PrinterEventsView")]
	public class PrinterEvent : XPLiteObject
	{
        #region Private Data Fields

		/// <summary>
		/// Backing fields for the PrinterEvent view columns; each public property below reads or
		/// writes its field with no conversion or checks.
		/// </summary>
		int fId;
        Guid fGuid;
        /// <summary>
        /// ApplicationId, ComputerId, PrinterId and CategoryStringID are typed as persistent
        /// classes rather than numbers, so XPO treats those columns as references and the
        /// properties yield the related object.
        /// </summary>
        Application fApplicationId;
        int fInstanceId;
        Guid fInstanceGuid;
        int fSeverityStringID;
        StringResourcesCategory fCategoryStringID;
        Server fComputerId;
        Printer fPrinterId;
        int fPrinterStateId;
        int fMessageId;
        /// <summary>
        /// DateTime and UTC stay raw long values; this class never turns them into System.DateTime.
        /// </summary>
        long fDateTime;
        long fUTC;
        int fPrintJobId;
        int fPrintJobStateId;
        string fText;
        #endregion
		
        #region Public Properties

		/// <summary>
		/// Key(true) makes Id the XPO primary key with the auto-generate flag set.
		/// </summary>
		[Key(true)]
		public int Id
		{
			get { return this.fId; }
			set { this.fId = value; }
		}

		public Guid Guid
		{
			get { return this.fGuid; }
            set { this.fGuid = value; }
        }

        public Application ApplicationId
        {
            get { return this.fApplicationId; }
            set { this.fApplicationId = value; }
        }

		public int InstanceId
		{
			get { return this.fInstanceId; }
			set { this.fInstanceId = value; }
		}

		public Guid InstanceGuid
		{
			get { return this.fInstanceGuid; }
			set { this.fInstanceGuid = value; }
		}

		public int SeverityStringID
		{
			get { return this.fSeverityStringID; }
			set { this.fSeverityStringID = value; }
		}

		public StringResourcesCategory CategoryStringID
		{
			get { return this.fCategoryStringID; }
            set { this.fCategoryStringID = value; }
        }

        public Server ComputerId
        {
            get { return this.fComputerId; }
            set { this.fComputerId = value; }
        }

        public Printer PrinterId
        {
            get { return this.fPrinterId; }
            set { this.fPrinterId = value; }
        }

		public int PrinterStateId
		{
			get { return this.fPrinterStateId; }
            set { this.fPrinterStateId = value; }
        }

		public int MessageId
		{
			get { return this.fMessageId; }
			set { this.fMessageId = value; }
		}

		public long DateTime
		{
			get { return this.fDateTime; }
			set { this.fDateTime = value; }
		}

		public long UTC
		{
			get { return this.fUTC; }
			set { this.fUTC = value; }
		}

		public int PrintJobID
		{
			get { return this.fPrintJobId; }
			set { this.fPrintJobId = value; }
		}

		public int PrintJobStateId
		{
			get { return this.fPrintJobStateId; }
			set { this.fPrintJobStateId = value; }
		}

		public string Text
		{
			get { return this.fText; }
			set { this.fText = value; }
		}
        #endregion
        #region Constructors

        /// <summary>
        /// Ties the object to the given session, so it loads and is tracked there rather than in
        /// the default session.
        /// </summary>
        public PrinterEvent(Session session) : base(session) { }

        /// <summary>
        /// Session.DefaultSession is static, so every object built with this constructor shares
        /// that one session.
        /// </summary>
        public PrinterEvent() : base(Session.DefaultSession) { }

        // This constructor is called after a new instance is created
        public override void AfterConstruction()
        {
            // Only forwards to the base, so new instances get no extra defaults here.
            base.AfterConstruction();
        }
        #endregion
	}
	#endregion
	//---------------------------------------------------
	#region ApplicationView Model

    [Persistent("ApplicationView")]
    public class Application : XPLiteObject
    {
        #region Private Data Fields

        /// <summary>
        /// ApplicationID is a long, unlike the int keys of the other classes in this file.
        /// </summary>
        long fApplicationID;
        string fName;
        string fVersion;
        #endregion

        #region Public Properties

		[Key(true)]
        public long ApplicationID
        {
            get { return this.fApplicationID; }
            set { this.fApplicationID = value; }
        }

        public string Name
        {
            get { return this.fName; }
            set { this.fName = value; }
        }

        public string Version
        {
            get { return this.fVersion; }
            set { this.fVersion = value; }
        }
        #endregion
        #region Constructors

        public Application(Session session) : base(session) { }
        public Application() : base(Session.DefaultSession) { }

        // This constructor is called after a new instance is created
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion
    }
    #endregion
	//---------------------------------------------------
	#region UsersView Model

    [Persistent("UsersView")]
    public class User : XPLiteObject
    {
        #region Private Data Fields

        /// <summary>
        /// Only the id and name columns of UsersView are mapped.
        /// </summary>
        int fUserID;
        string fName;
        #endregion

        #region Public Properties

		[Key(true)]
        public int UserID
        {
            get { return this.fUserID; }
            set { this.fUserID = value; }
        }

        public string Name
        {
            get { return this.fName; }
            set { this.fName = value; }
        }
        #endregion
        #region Constructors

        public User(Session session) : base(session) { }
        public User() : base(Session.DefaultSession) { }

        // This constructor is called after a new instance is created
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion
    }
    #endregion
    //---------------------------------------------------
    #region JobStatusView Model

    [OptimisticLocking(false), Persistent("JobStatusView")]
    public class JobStatus : XPLiteObject
    {
        #region Private Data Fields

        /// <summary>
        /// OptimisticLocking(false) on the class turns XPO's optimistic-lock check off for
        /// JobStatus objects.
        /// </summary>
        int fJobStatusID;
        int fPrintJobID;
        /// <summary>
        /// ChangeDateTime and UTC are raw long values, not converted anywhere in this class.
        /// </summary>
        long fChangeDateTime;
        long fUTC;
        int fJobStateID;
        /// <summary>
        /// PrinterStatusID is the key that GetPrinterStatus passes to
        /// PrinterStatus.GetPrinterStatus.
        /// </summary>
        int fPrinterStatusID;

        PrinterStatus fPrinterStatus;        // cached printer status
        #endregion

        #region Public Properties

        [Key(true)]
        public int JobStatusID
        {
            get { return this.fJobStatusID; }
            set { this.fJobStatusID = value; }
        }

        public int PrintJobID
        {
            get { return this.fPrintJobID; }
            set { this.fPrintJobID = value; }
        }

        public long ChangeDateTime
        {
            get { return this.fChangeDateTime; }
            set { this.fChangeDateTime = value; }
        }

        public long UTC
        {
            get { return this.fUTC; }
            set { this.fUTC = value; }
        }

        public int JobStateID
        {
            get { return this.fJobStateID; }
            set { this.fJobStateID = value; }
        }

        public int PrinterStatusID
        {
            get { return this.fPrinterStatusID; }
            set { this.fPrinterStatusID = value; }
        }

        /// <summary>
        /// PersistentAlias maps Description to the JobStateID expression. XPO criteria and
        /// server-side sorting that name Description therefore work on the numeric state id, while
        /// reading the property in code returns the text built below.
        /// </summary>
        [PersistentAlias("JobStateID")]
        public string Description
        {
            get
            {
                try
                {
                    // A null result here is treated as an "Unknown" job state when a printer
                    // status exists; otherwise the catch turns the failure into the unknown text.
                    JobState jobState = JobState.GetJobState(this.JobStateID);
                    // First choice is the job state's own description, used when the state exists
                    // and its description is non-empty.
                    if (jobState != null && !String.IsNullOrEmpty(jobState.Description))
                    {
                        return jobState.Description;
                    }
                    else
                    {
                        // Second choice draws on the printer status, which is fetched once and
                        // then reused by GetPrinterStatus.
                        PrinterStatus printerStatus = GetPrinterStatus();
                        if (printerStatus != null && !String.IsNullOrEmpty(printerStatus.Status))
                        {
                            // Without a job state, or with an Unknown fallback, the raw printer
                            // status is shown. Any other state gets the printer-status label in
                            // front: a status of Paper out becomes the IDS_PRINTERSTATUS text,
                            // then ": ", then Paper out.
                            if (jobState == null || jobState.FallbackResourceValue == JobState.Unknown)
                            {
                                return printerStatus.Status;
                            }
                            else
                            {
                                return Seagull.BtSystem.BtStringResources.BtStrings.IDS_PRINTERSTATUS + ": " + printerStatus.Status;
                            }
                        }
                        else
                        {
                            // When neither text is available, an Error fallback yields the error
                            // text joined to the see-print-messages text, and any other state
                            // yields the unknown text.
                            if (jobState.FallbackResourceValue == JobState.Error)
                            {
                                return Seagull.BtSystem.BtStringResources.BtStrings.IDS_BARTENDER_ERROR + ": " + Seagull.BtSystem.BtStringResources.BtStrings.IDS_SEE_PRINT_MESSAGES;
                            }
                            else
                            {
                                return Seagull.BtSystem.BtStringResources.BtStrings.IDS_UNKNOWN;
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception from the job-state or printer-status lookups yields the
                    // unknown text instead of reaching whoever reads the property.
                    return Seagull.BtSystem.BtStringResources.BtStrings.IDS_UNKNOWN;
                }
            }
        }
        #endregion
        #region Static Methods
        //---------------------------------------------------
        /// <summary>
        /// Static method for retrieving a JobStatus object based on its ID.
        /// </summary>
        /// <param name="jobStatusID">The ID of the desired object.</param>
        /// <returns>The JobStatus indicated, or null if not found.</returns>
        //---------------------------------------------------
        public static JobStatus GetJobStatus(int jobStatusID)
        {
            // No session is passed here, unlike GetDetails, so the session used is decided inside
            // XpoCollectionUtility.
            return XpoCollectionUtility.GetObjectByKey<JobStatus>(jobStatusID);
        }
        #endregion
        #region Public Methods
        //---------------------------------------------------
        /// <summary>
        /// Gets the printer status associated with this object
        /// from the PrinterStatus table.
        /// </summary>
        //---------------------------------------------------
        public PrinterStatus GetPrinterStatus()
        {
            // just keep track in each object
            if (fPrinterStatus != null)
            {
                // A cached status is returned without a query, and a later change to
                // PrinterStatusID does not refresh it.
                return fPrinterStatus;
            }
            // A null result leaves the cache empty, so every later call repeats the lookup until
            // one returns an object.
            fPrinterStatus = PrinterStatus.GetPrinterStatus(this.PrinterStatusID);
            return fPrinterStatus;
        }
        #endregion
        #region Constructors

        public JobStatus(Session session) : base(session) { }

        public JobStatus() : base(Session.DefaultSession) { }

        // This constructor is called after a new instance is created
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion
    }
    #endregion
    //---------------------------------------------------
    #region PrinterJobDetailsView Model

    [OptimisticLocking(false)]
    [Persistent("MaestroJobDetailsView")]
    public class MaestroJobDetails : XPLiteObject
    {
        #region Static Methods
        /////////////////////////////////////////////////////////////
        /// <summary>Static method for retrieving a MaestroJobDetails object based on its ID.
        ///
        /// Returns the desired object, or null if not present.
        /// </summary>
        ///
        /// <param name="session">  The XPO session where the object will live.</param>
        /// <param name="maestroJobID">  The unique primary key.</param>
        ///
        /// <returns>MaestroJobDetails object found or null on failure.</returns>
        /////////////////////////////////////////////////////////////
        public static MaestroJobDetails GetDetails(Session session, int maestroJobID)
        {
            // Looks the object up by its Id key in the caller's session; the session is
            // dereferenced directly, so it must not be null.
            return session.GetObjectByKey<MaestroJobDetails>(maestroJobID);
        }

        /// <summary>
        /// Sets the file size text field according to the size given.
        /// </summary>
        /// <param name="fileSize">Size of the file.</param>
        /// <returns>Returns the size string with its units.</returns>
        public static string FileSize(UInt32 fileSize)
        {
            // The size is held in double so that the divisions below keep their fractions; each
            // unit step is a factor of 1024.
            double originalSize = fileSize;
            string fmt;
            if (originalSize < 1024)
            {
                // Formatting happens in two stages. The resource string's own placeholder is first
                // filled with a number pattern such as {0:N0}, and the result then serves as the
                // format for the size. The resource strings must therefore hold a {0} placeholder
                // and no other braces. Below 1024 bytes the count has no decimals, so 512 shows as
                // 512 inside the bytes text.
                fmt = String.Format(Properties.Resources.IDS_FILE_SIZE_BYTES, "{0:N0}");
            }
            else if (originalSize < 1024 * 1024)
            {
                originalSize /= 1024;
                // Values under 10 units get two decimals and others one. For example, 5000 bytes
                // is 4.8828 KB and shows as 4.88, while 20480 bytes is exactly 20 KB and shows as
                // 20.0.
                if (originalSize < 10)
                {
                    fmt = String.Format(Properties.Resources.IDS_FILE_SIZE_KB, "{0:N2}");
                }
                else
                {
                    fmt = String.Format(Properties.Resources.IDS_FILE_SIZE_KB, "{0:N1}");
                }
            }
            else if (originalSize < 1024 * 1024 * 1024)
            {
                // 1024 * 1024 and 1024 * 1024 * 1024 are int constant products; the larger one is
                // 1,073,741,824, which still fits in int.
                originalSize /= (1024 * 1024);
                if (originalSize < 10)
                {
                    fmt = String.Format(Properties.Resources.IDS_FILE_SIZE_MB, "{0:N2}");
                }
                else
                {
                    fmt = String.Format(Properties.Resources.IDS_FILE_SIZE_MB, "{0:N1}");
                }
            }
            else
            {
                // A UInt32 is at most 4,294,967,295 bytes, so values in this branch come out below
                // 4 GB.
                originalSize /= (1024 * 1024 * 1024);
                if (originalSize < 10)
                {
                    fmt = String.Format(Properties.Resources.IDS_FILE_SIZE_GB, "{0:N2}");
                }
                else
                {
                    fmt = String.Format(Properties.Resources.IDS_FILE_SIZE_GB, "{0:N1}");
                }
            }
            // String.Format without a provider uses the current thread culture for digit grouping
            // and the decimal separator.
            return String.Format(fmt, originalSize);
        }
        #endregion
        #region Public Properties
        #region Section Titles

        /// <summary>
        /// NonPersistent keeps XPO from mapping this property to a column. The title properties
        /// only return localized resource text, and their empty setters drop any assigned value.
        /// Because XmlSerializer writes only public read/write properties, the empty setter also
        /// lets these computed values appear in XML output.
        /// </summary>
        [NonPersistent]
        public string OverviewSectionTitle
        {
            get { return Properties.Resources.IDS_PRINT_JOB_OVERVIEW; }
            set { }
        }

        [NonPersistent]
        public string JobSectionTitle
        {
            get { return Seagull.BtSystem.BtStringResources.BtStrings.IDS_XSL_SUMMARY; }
            set { }
        }

        [NonPersistent]
        public string StatusSectionTitle
        {
            get { return Properties.Resources.IDS_STATUS_DETAILS; }
            set { }
        }

        [NonPersistent]
        public string UserSectionTitle
        {
            get { return Properties.Resources.IDS_USER_DETAILS; }
            set { }
        }

        [NonPersistent]
        public string PrinterSectionTitle
        {
            get { return Properties.Resources.IDS_PRINTER_DETAILS; }
            set { }
        }

        [NonPersistent]
        public string SpoolerSectionTitle
        {
            get { return Properties.Resources.IDS_SPOOLER_DETAILS; }
            set { }
        }
        #endregion
        #region Schedule

        // CreatedDateTime, (long)
        [NonPersistent]
        public string CreatedDateTimeLocalizedTitle
        {
            get { return Seagull.BtSystem.BtStringResources.BtStrings.IDS_CREATED_TIME; }
            set { }
        }

        [NonPersistent]
        public string CreatedDateTimeLocalized
        {
            get
            {
                // The stored long is read as DateTime ticks, in 100-nanosecond units counted from
                // DateTime.MinValue. Values outside DateTime's range throw
                // ArgumentOutOfRangeException here, and the result has Kind Unspecified with no
                // conversion to local time.
                DateTime dateTime = new DateTime(CreatedDateTime);
                return dateTime.ToString(DxGridUtility.GetDateTimeFormat());
            }
            set { }
        }

        // CreatedUTC, (long)
        [NonPersistent]
        public string CreatedUtcLocalizedTitle
        {
            get { return Properties.Resources.IDS_CREATED_TIME_UTC; }
            set { }
        }

        [NonPersistent]
        public string CreatedUtcLocalized
        {
            get
            {
                // Uses the same tick reading as CreatedDateTimeLocalized; the UTC value is
                // formatted as it is, with no time-zone conversion.
                DateTime dateTime = new DateTime(CreatedUTC);
                return dateTime.ToString(DxGridUtility.GetDateTimeFormat());
            }
            set { }
        }

        // ComputerName, (string)
        // ComputerDomain, (string)
        [NonPersistent]
        public string ComputerDescriptionTitle
        {
            get { return Properties.Resources.IDS_COMPUTER; }
            set { }
        }

        [NonPersistent]
        public string ComputerDescription
        {
            get
            {
                // Both getters return "" instead of null, so the sum is empty only when both are
                // empty. A name of PC1 with domain corp and no workgroup gives PC1.corp. When both
                // are set they are joined with no separator, as in PC1.corpWG.
                if (this.ComputerDomain + this.ComputerWorkgroup != "")
                {
                    return this.ComputerName + "." + this.ComputerDomain + this.ComputerWorkgroup;
                }
                else
                {
                    return this.ComputerName;
                }
            }
            set { }
        }

        // ScheduleStartTime, (long)
        // ScheduleUntilTime, (long)
        [NonPersistent]
        public string ScheduleTitle
        {
            get { return Properties.Resources.IDS_SCHEDULE; }
            set { }
        }

        [NonPersistent]
        public string ScheduleLocalized
        {
            get
            {
                // Equal start and until ticks, including both being zero, are shown as no time
                // restriction.
                if (ScheduleStartTime == ScheduleUntilTime)
                {
                    return Properties.Resources.IDS_NO_TIME_RESTRICTION;
                }
                DateTime startTime = new DateTime(ScheduleStartTime);
                DateTime endTime = new DateTime(ScheduleUntilTime);
                // Both values are passed as DateTime, so the resource string's placeholders and
                // the current culture decide their format; out-of-range ticks throw before any
                // formatting happens.
                return String.Format(Properties.Resources.IDS_ONLY_FROM_TIME_TO_TIME, startTime, endTime);
            }
            set { }
        }

        #endregion
        #region Details

        // ComputerName, (string)
        private string fComputerName;

        public string ComputerName
        {
            // Most string getters in this class turn a null column into "", so display code and
            // the concatenations above never see null.
            get { return fComputerName == null ? "" : fComputerName; }
            set { this.fComputerName = value; }
        }

        // PrinterName, (string)
        private string fPrinterName;
        [NonPersistent]
        public string PrinterNameTitle
        {
            get { return Seagull.BtSystem.BtStringResources.BtStrings.IDS_PRINTER_NAME; }
            set { }
        }

        public string PrinterName
        {
            get { return fPrinterName == null ? "" : fPrinterName; }
            set { this.fPrinterName = value; }
        }

        // PrinterModel, (string)
        private string fPrinterModel;
        [NonPersistent]
        public string PrinterModelTitle
        {
            get { return Properties.Resources.IDS_PRINTER_MODEL; }
            set { }
        }

        public string PrinterModel
        {
            get { return fPrinterModel == null ? "" : fPrinterModel; }
            set { this.fPrinterModel = value; }
        }

        // Client, (string) - Client name
        private string fClient;
        [NonPersistent]
        public string ClientTitle
        {
            get { return Properties.Resources.IDS_CLIENT; }
            set { }
        }

        public string Client
        {
            get { return fClient == null ? "" : fClient; }
            set { this.fClient = value; }
        }

        // PrinterPort, (string)
        private string fPrinterPort;
        [NonPersistent]
        public string PrinterPortTitle
        {
            get { return Properties.Resources.IDS_PRINTER_PORT; }
            set { }
        }

        public string PrinterPort
        {
            get { return fPrinterPort == null ? "" : fPrinterPort; }
            set { this.fPrinterPort = value; }
        }

        // CreatedUTC, (long)
        // This is "hidden"
        private long fCreatedUTC;
        /// <summary>
        /// XmlIgnore leaves the raw tick value out of XML serialization, and the localized text
        /// property above is written in its place.
        /// </summary>
        [XmlIgnore]
        public long CreatedUTC
        {
            get { return fCreatedUTC; }
            set { this.fCreatedUTC = value; }
        }

        // CreatedDateTime, (long)
        // This is "hidden"
        private long fCreatedDateTime;
        [XmlIgnore]
        public long CreatedDateTime
        {
            get { return fCreatedDateTime; }
            set { this.fCreatedDateTime = value; }
        }

        // NumberOfWarnings, (int)
        private int fNumberOfWarnings;
        [NonPersistent]
        public string NumberOfWarningsTitle
        {
            get { return Properties.Resources.IDS_NUMBER_OF_WARNINGS; }
            set { }
        }

        public int NumberOfWarnings
        {
            get { return fNumberOfWarnings; }
            set { this.fNumberOfWarnings = value; }
        }

        // NumberOfErrors, (int)
        private int fNumberOfErrors;
        [NonPersistent]
        public string NumberOfErrorsTitle
        {
            get { return Properties.Resources.IDS_NUMBER_OF_ERRORS; }
            set { }
        }

        public int NumberOfErrors
        {
            get { return fNumberOfErrors; }
            set { this.fNumberOfErrors = value; }
        }

        // PrintedPages, (int)
        private int fPrintedPages;
        [NonPersistent]
        public string PrintedPagesTitle
        {
            get { return Properties.Resources.IDS_PRINTED_PAGES; }
            set { }
        }

        public int PrintedPages
        {
            get { return fPrintedPages; }
            set { this.fPrintedPages = value; }
        }

        // TotalPages, (int)
        private int fTotalPages;
        [NonPersistent]
        public string TotalPagesTitle
        {
            get { return Properties.Resources.IDS_TOTAL_PAGES; }
            set { }
        }

        public int TotalPages
        {
            get { return fTotalPages; }
            set { this.fTotalPages = value; }
        }

        // ScheduleStartTime, (long)
        // This is "hidden"
        private long fScheduleStartTime;
        [XmlIgnore]
        public long ScheduleStartTime
        {
            get { return fScheduleStartTime; }
            set { this.fScheduleStartTime = value; }
        }

        // ScheduleUntilTime, (long)
        // This is "hidden"
        private long fScheduleUntilTime;
        [XmlIgnore]
        public long ScheduleUntilTime
        {
            get { return fScheduleUntilTime; }
            set { this.fScheduleUntilTime = value; }
        }

        #endregion
        #region Spooler

        // DataType, (string)
        private string fDataType;
        [NonPersistent]
        public string DataTypeTitle
        {
            get { return Properties.Resources.IDS_DATA_TYPE; }
            set { }
        }

        public string DataType
        {
            // A null or empty spooler value shows the localized none text instead of a blank.
            get { return String.IsNullOrEmpty(fDataType) ? Seagull.BtSystem.BtStringResources.BtStrings.IDS_NONE : fDataType; }
            set { this.fDataType = value; }
        }

        // NotifyUser, (string)
        private string fNotifyUser;
        [NonPersistent]
        public string NotifyUserTitle
        {
            get { return Properties.Resources.IDS_NOTIFY_USER; }
            set { }
        }

        public string NotifyUser
        {
            // Unlike most string getters here, NotifyUser returns the stored value unchanged, null
            // included.
            get { return fNotifyUser; }
            set { this.fNotifyUser = value; }
        }

        // PrintProcessor, (string)
        private string fPrintProcessor;
        [NonPersistent]
        public string PrintProcessorTitle
        {
            get { return Properties.Resources.IDS_PRINT_PROCESSOR; }
            set { }
        }

        public string PrintProcessor
        {
            get { return String.IsNullOrEmpty(fPrintProcessor) ? Seagull.BtSystem.BtStringResources.BtStrings.IDS_NONE : fPrintProcessor; }
            set { this.fPrintProcessor = value; }
        }

        // Priority, (int)
        private int fSchedulePriority;
        [NonPersistent]
        public string SchedulePriorityTitle
        {
            get { return Properties.Resources.IDS_SCHEDULED_PRIORITY; }
            set { }
        }

        public int SchedulePriority
        {
            get { return fSchedulePriority; }
            set { this.fSchedulePriority = value; }
        }
        #endregion
        #region Job

        // Document, (string)
        private string fDocument;
        [NonPersistent]
        public string DocumentTitle
        {
            get { return Seagull.BtSystem.BtStringResources.BtStrings.IDS_JOB_NAME; }
            set { }
        }

        public string Document
        {
            get { return fDocument == null ? "" : fDocument; }
            set { this.fDocument = value; }
        }

        // Size, (int)
        private int fSize;
        [NonPersistent]
        public string SizeTitle
        {
            get { return Properties.Resources.IDS_SIZE; }
            set { }
        }

        [NonPersistent]
        public string SizeText
        {
            // In the default unchecked context, a negative Size wraps when cast to UInt32: -1
            // becomes 4,294,967,295 and shows as about 4 GB.
            get { return FileSize((uint)this.Size); }
            set { }
        }

        public int Size
        {
            get { return fSize; }
            set { this.fSize = value; }
        }

        // User, (string)
        private string fUser;
        [NonPersistent]
        public string UserTitle
        {
            get { return Properties.Resources.IDS_USER; }
            set { }
        }

        public string User
        {
            get { return fUser == null ? "" : fUser; }
            set { this.fUser = value; }
        }

        // CurrentJobStatus, (string)
        [NonPersistent]
        public string CurrentJobStatusTitle
        {
            get { return Seagull.BtSystem.BtStringResources.BtStrings.IDS_LAST_STATUS; }
            set { }
        }

        [NonPersistent]
        public string CurrentJobStatus
        {
            get
            {
                // Looks up the resource named by CurrentJobStateResourceName in the BtStrings
                // culture. That getter never returns null, which GetString would reject. A missing
                // resource or empty text falls back to the stored description.
                string s = Seagull.BtSystem.BtStringResources.BtStrings.ResourceManager.GetString(CurrentJobStateResourceName, Seagull.BtSystem.BtStringResources.BtStrings.Culture);
                if (String.IsNullOrEmpty(s))
                {
                    return CurrentJobStateDescription;
                }
                else
                {
                    return s;
                }
            }
            set { }
        }

        private string fCurrentJobStateResourceName;
        public string CurrentJobStateResourceName
        {
            get { return fCurrentJobStateResourceName == null ? "" : fCurrentJobStateResourceName; }
            set { this.fCurrentJobStateResourceName = value; }
        }

        private string fCurrentJobStateDescription;
        public string CurrentJobStateDescription
        {
            get { return fCurrentJobStateDescription == null ? "" : fCurrentJobStateDescription; }
            set { this.fCurrentJobStateDescription = value; }
        }
        #endregion
        #region Other
        // ComputerDomain, (string)
        private string fComputerDomain;
        [NonPersistent]
        public string ComputerDomainTitle
        {
            // The domain, IP address and workgroup titles all return empty text.
            get { return ""; }
            set { }
        }

        public string ComputerDomain
        {
            get { return fComputerDomain == null ? "" : fComputerDomain; }
            set { this.fComputerDomain = value; }
        }

        // Not exposed yet, (string)
        [NonPersistent]
        public string ComputerIpAddressTitle
        {
            get { return ""; }
            set { }
        }

        // ComputerWorkgroup, (string)
        private string fComputerWorkgroup;
        [NonPersistent]
        public string ComputerWorkgroupTitle
        {
            get { return ""; }
            set { }
        }

        public string ComputerWorkgroup
        {
            get { return fComputerWorkgroup == null ? "" : fComputerWorkgroup; }
            set { this.fComputerWorkgroup = value; }
        }

        // This is "hidden"
        private int fId;
        /// <summary>
        /// Key(true) marks Id as the XPO key with auto-generation set, and GetDetails finds objects
        /// by it; XmlIgnore keeps it out of XML output.
        /// </summary>
        [Key(true), XmlIgnore]
        public int Id
        {
            get { return fId; }
            set { this.fId = value; }
        }

        #endregion
        #endregion
        #region Constructors

        public MaestroJobDetails(Session session) : base(session) { }

        public MaestroJobDetails() : base(Session.DefaultSession) { }

        // This constructor is called after a new instance is created
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion
    }
    #endregion
    //---------------------------------------------------
    #region PrintJobPreviewView Model

    [Persistent("PreviewInfoView")]
    public class PreviewInfo : XPLiteObject
    {
        #region Private Data Fields

        /// <summary>
        /// PreviewInfo is keyed by PrintJobID rather than a separate id, so key lookups take a
        /// print job id.
        /// </summary>
        int fPrintJobID;
        int fServerID;
        string fServerName;
        string fServerDomain;
        string fFormatPath;
        #endregion

        #region Public Properties

        [Key(true)]
        public int PrintJobID
        {
            get { return this.fPrintJobID; }
            set { this.fPrintJobID = value; }
        }

        public int ServerID
        {
            get { return this.fServerID; }
            set { this.fServerID = value; }
        }

        public string ServerName
        {
            // A null server name, domain or format path reads as "".
            get { return this.fServerName == null ? "" : this.fServerName; }
            set { this.fServerName = value; }
        }

        public string ServerDomain
        {
            get { return this.fServerDomain == null ? "" : this.fServerDomain; }
            set { this.fServerDomain = value; }
        }

        public string FormatPath
        {
            get { return this.fFormatPath == null ? "" : this.fFormatPath; }
            set { this.fFormatPath = value; }
        }

        #endregion
        #region Constructors

        public PreviewInfo(Session session) : base(session) { }

        public PreviewInfo() : base(Session.DefaultSession) { }

        // This constructor is called after a new instance is created
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion
    }
    #endregion
}
