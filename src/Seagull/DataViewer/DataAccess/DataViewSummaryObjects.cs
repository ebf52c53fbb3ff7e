/*
 * Maps database views to XPO persistent classes for the data viewer. PrintJobSummary reads one row
 * of PrintJobsSummaryView and builds display text for the job's status and format path.
 * ObjectType, MessageSeverity and StringResourcesSeverity read the lookup views named in their
 * Persistent attributes and expose a Value, a resource name and a fallback text through
 * IPreQueryObject. Each class derives from XPLiteObject and can be created in a given Session or
 * in Session.DefaultSession. The status and localized-text getters catch every exception and fall
 * back to an empty string or the stored text, so they do not throw into the caller.
 */
using System;
using System.Resources;
using System.Text;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.Data;
using System.Data.SqlClient;
using Seagull.BtSystem.BtStringResources;
using Seagull.BtSystem.DevExpressUtil;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// OptimisticLocking(false) keeps XPO from expecting or writing a lock column for rows of this
    /// view.
    /// </summary>
    [Persistent("PrintJobsSummaryView")]
    [OptimisticLocking(false)]
    public class PrintJobSummary : XPLiteObject
    {
        /// <summary>
        /// Picks the first text that applies: the job state's own Description; then the printer
        /// status text; then, for an Error fallback, the error text with the job's last message;
        /// otherwise IDS_UNKNOWN. For example, if Description is empty, the fallback is Error,
        /// there is no printer status and the last message is "Out of paper", the result is
        /// IDS_BARTENDER_ERROR, then ": ", then "Out of paper". Any exception gives an empty
        /// string.
        /// </summary>
        [NonPersistent]
        public string CurrentStatusDescription
        {
            get
            {
                try
                {
                    JobState currentState = JobState.GetJobState(CurrentJobState);
                    string description = currentState.Description;
                    if (string.IsNullOrEmpty(description))
                    {
                        PrinterStatus lastStatus = GetLastStatusPrinterStatus();
                        if (lastStatus != null && !string.Empty.Equals(lastStatus.Status))
                        {
                            // With an Unknown fallback the printer text is shown alone, with no
                            // IDS_PRINTERSTATUS label in front.
                            if (currentState.FallbackResourceValue == JobState.Unknown)
                            {
                                return lastStatus.Status;
                            }
                            else
                            {
                                return BtStrings.IDS_PRINTERSTATUS + ": " + lastStatus.Status;
                            }
                        }
                        if (currentState.FallbackResourceValue == JobState.Error)
                        {
                            // Only reached when no printer status text was found; the message is
                            // looked up by this row's PrintJobID.
                            PrintMessage lastMessage = PrintMessage.GetLastPrintMessage(PrintJobID);
                            if (lastMessage != null && !string.IsNullOrEmpty(lastMessage.Text))
                            {
                                return BtStrings.IDS_BARTENDER_ERROR + ": " + lastMessage.Text;
                            }
                            else
                            {
                                return BtStrings.IDS_BARTENDER_ERROR;
                            }
                        }
                        return BtStrings.IDS_UNKNOWN;
                    }
                    return description;
                }
                catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Caches the printer status for this object so later reads of CurrentStatusDescription
        /// skip the lookup. Once set, it is kept even if CurrentJobStatus changes, and a null
        /// result is not cached, so a missing status is looked up again on every read.
        /// </summary>
        private PrinterStatus fPrinterStatus;
        /// <summary>
        /// Resolves CurrentJobStatus to a JobStatus and then its PrinterStatusID to a
        /// PrinterStatus. Any failure along the way returns null, which the caller treats as having
        /// no printer status.
        /// </summary>
        private PrinterStatus GetLastStatusPrinterStatus()
        {
            try
            {
                if (fPrinterStatus != null)
                {
                    return fPrinterStatus;
                }
                JobStatus status = JobStatus.GetJobStatus(CurrentJobStatus);
                fPrinterStatus = PrinterStatus.GetPrinterStatus(status.PrinterStatusID);
                return fPrinterStatus;
            }
            catch
            {
                return null;
            }
        }

        private int fPrintJobID;
        /// <summary>
        /// Key(true) makes PrintJobID the row key, with its value generated by the database rather
        /// than set in code.
        /// </summary>
        [Key(true)]
        public int PrintJobID
        {
            get { return fPrintJobID; }
            set { fPrintJobID = value; }
        }


        /// <summary>
        /// XPO loads this and the other reference-typed properties as related objects through the
        /// foreign key column of the same name, so FormatID holds a LabelFormat rather than a
        /// number.
        /// </summary>
        private LabelFormat fFormatID;
        public LabelFormat FormatID
        {
            get { return fFormatID; }
            set { fFormatID = value; }
        }


        private JobName fNameID;
        public JobName NameID
        {
            get { return fNameID; }
            set { fNameID = value; }
        }
        
        private Printer fPrinterID;
        public Printer PrinterID
        {
            get { return fPrinterID; }
            set { fPrinterID = value; }
        }


        /// <summary>
        /// Unlike the references around it, the parent job is kept as a plain integer, so no
        /// related object is loaded for it.
        /// </summary>
        private int fPrintJobParentID;
        public int PrintJobParentID
        {
            get { return fPrintJobParentID; }
            set { fPrintJobParentID = value; }
        }


        private Server fServerID;
        public Server ServerID
        {
            get { return fServerID; }
            set { fServerID = value; }
        }


        private int fSpoolerID;
        public int SpoolerID
        {
            get { return fSpoolerID; }
            set { fSpoolerID = value; }
        }


        private User fUserID;
        public User UserID
        {
            get { return fUserID; }
            set { fUserID = value; }
        }


        private FormatName fFormatNameID;
        public FormatName FormatNameID
        {
            get { return fFormatNameID; }
            set { fFormatNameID = value; }
        }

        private FormatName fFormatPathID;
        public FormatName FormatPathID
        {
            get { return fFormatPathID; }
            set { fFormatPathID = value; }
        }

        private int fCurrentJobState;
        public int CurrentJobState
        {
            get { return fCurrentJobState; }
            set { fCurrentJobState = value; }
        }

        private int fCurrentJobStatus;
        public int CurrentJobStatus
        {
            get { return fCurrentJobStatus; }
            set { fCurrentJobStatus = value; }
        }

        private long fSpooledTime;
        public long SpooledTime
        {
            get { return fSpooledTime; }
            set { fSpooledTime = value; }
        }

        private long fSpooledTimeUTC;
        public long SpooledTimeUTC
        {
            get { return fSpooledTimeUTC; }
            set { fSpooledTimeUTC = value; }
        }


        private int fIdenticalCopies;
        public int IdenticalCopies
        {
            get { return fIdenticalCopies; }
            set { fIdenticalCopies = value; }
        }

        private int fSerializedCopies;
        public int SerializedCopies
        {
            get { return fSerializedCopies; }
            set { fSerializedCopies = value; }
        }

        private int fTotalLabels;
        public int TotalLabels
        {
            get { return fTotalLabels; }
            set { fTotalLabels = value; }
        }

        private int fTotalPages;
        public int TotalPages
        {
            get { return fTotalPages; }
            set { fTotalPages = value; }
        }

        private short fLabelRows;
        public short LabelRows
        {
            get { return fLabelRows; }
            set { fLabelRows = value; }
        }

        private short fLabelColumns;
        public short LabelColumns
        {
            get { return fLabelColumns; }
            set { fLabelColumns = value; }
        }

        private bool fFormatBlobUsed;
        public bool FormatBlobUsed
        {
            get { return fFormatBlobUsed; }
            set { fFormatBlobUsed = value; }
        }

        private bool fErrorOccurred;
        public bool ErrorOccurred
        {
            get { return fErrorOccurred; }
            set { fErrorOccurred = value; }
        }

        /// <summary>
        /// PersistentAlias makes criteria and sorting on FormatPathString use the FormatPathID
        /// column. The getter returns IDS_UNKNOWN when there is no path, and the path name when
        /// FormatBlobUsed is false. Otherwise it returns IDS_DATABASE followed by IDS_ORIGINALLY
        /// and the quoted name in parentheses.
        /// </summary>
        [PersistentAlias("FormatPathID")]
        public string FormatPathString
        {
            get
            {
                if (fFormatPathID == null)
                {
                    return BtStrings.IDS_UNKNOWN;
                }
                else if (!fFormatBlobUsed)
                {
                    return fFormatPathID.Name;
                }
                else
                {
                    return BtStrings.IDS_DATABASE + " (" + BtStrings.IDS_ORIGINALLY + " '" + fFormatPathID.Name + "')";
                }
            }
        }

        public PrintJobSummary(Session session) : base(session) { }

        /// <summary>
        /// Binds the object to Session.DefaultSession rather than to a session chosen by the
        /// caller.
        /// </summary>
        public PrintJobSummary() : base(Session.DefaultSession) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    [Persistent("ObjectTypeView")]
    public class ObjectType : XPLiteObject, IPreQueryObject
    {
        #region Properties

        private int fValue;
        [Key(true)]
        public int Value
        {
            get { return fValue; }
            set { fValue = value; }
        }

        private string fResourceName;
        public string ResourceName
        {
            get { return fResourceName; }
            set { fResourceName = value; }
        }        

        private string fFallbackResourceValue;
        public string FallbackResourceValue
        {
            get { return fFallbackResourceValue; }
            set { fFallbackResourceValue = value; }
        }

        /// <summary>
        /// Aliased to ResourceName, so filtering and sorting on this column use the stored resource
        /// name, while the displayed text comes from Description.
        /// </summary>
        [PersistentAlias("ResourceName")]
        public string ObjectTypeDescription
        {
            get { return Description; }
        }

        /// <summary>
        /// Not stored in the database; the text comes from DxGridUtility.GetDescription applied to
        /// this object.
        /// </summary>
        [NonPersistent]
        public string Description
        {
            get { return DxGridUtility.GetDescription(this); }
        }

        [NonPersistent]
        public bool IsLocalized { get { return true; } }
        #endregion

        public ObjectType(Session session) : base(session) { }

        public ObjectType() : base(Session.DefaultSession) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    /// <summary>
    /// Has the same Value, ResourceName and FallbackResourceValue shape as ObjectType; the four
    /// constants hold severity names as strings.
    /// </summary>
    [Persistent("MessageSeverityView")]
    public class MessageSeverity : XPLiteObject, IPreQueryObject
    {
        public const string Error = "Error";
        public const string Warning = "Warning";
        public const string Information = "Information";
        public const string Verbose = "Verbose";

        #region Properties

        private string fResourceName;
        public string ResourceName
        {
            get { return fResourceName; }
            set { fResourceName = value; }
        }

        private int fValue;
        [Key(true)]
        public int Value
        {
            get { return fValue; }
            set { fValue = value; }
        }

        private string fFallbackResourceValue;
        public string FallbackResourceValue
        {
            get { return fFallbackResourceValue; }
            set { fFallbackResourceValue = value; }
        }

        [NonPersistent]
        public bool IsLocalized { get { return true; } }
        #endregion

        public MessageSeverity(Session session) : base(session) { }

        public MessageSeverity() : base(Session.DefaultSession) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    /// <summary>
    /// Unlike the other lookups, the key here is StringID, and IPreQueryObject's Value and
    /// FallbackResourceValue are read-only views of StringID and String.
    /// </summary>
    [Persistent("StringResourcesSeverityView")]
    [OptimisticLocking(false)]
    public class StringResourcesSeverity : XPLiteObject, IPreQueryObject
    {
        #region Properties

        private int fStringID;
        [Key(true)]
        public int StringID
        {
            get { return fStringID; }
            set { fStringID = value; }
        }

        private string fResourceName;
        public string ResourceName
        {
            get { return fResourceName; }
            set { fResourceName = value; }
        }

        private string fString;
        public string String
        {
            get { return fString; }
            set { fString = value; }
        }

        /// <summary>
        /// Looks up ResourceName in BtStrings.ResourceManager for BtStrings.Culture. A null or
        /// empty result, or any exception such as the one raised for a null ResourceName, falls
        /// back to the stored String.
        /// </summary>
        [NonPersistent]
        public string Localized
        {
            get
            {
                try
                {

                    string localizedString = BtStrings.ResourceManager.GetString(ResourceName, BtStrings.Culture);
                    if (string.IsNullOrEmpty(localizedString))
                    {
                        return String;
                    }
                    else
                    {
                        return localizedString;
                    }
                }
                catch
                {
                    return String;
                }
            }
        }
        #endregion

        public StringResourcesSeverity(Session session) : base(session) { }

        public StringResourcesSeverity() : base(Session.DefaultSession) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region IPreQueryObject Members

        /// <summary>
        /// Value returns StringID, so both names refer to the same key.
        /// </summary>
        public int Value
        {
            get { return StringID; }
        }

        public string FallbackResourceValue
        {
            get { return String; }
        }

        /// <summary>
        /// An explicit implementation, so IsLocalized is visible only through an IPreQueryObject
        /// reference; it always returns true.
        /// </summary>
        bool IPreQueryObject.IsLocalized { get { return true; } }

        #endregion
    }
}
