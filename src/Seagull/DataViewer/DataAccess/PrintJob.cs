using System;

using DevExpress.Xpo;

using Seagull.BtSystem.DevExpressUtil;
using Seagull.BtSystem.BtStringResources;
using Seagull.XpoDataAccess;

namespace Seagull.DataViewer.DataAccess
{
	/// <summary>
	/// The PrintJob class is derived from the XPLiteObject XPO class.
	/// </summary>
	/// <remarks>
	/// XPO 'classes' are real C# classes.  All effort should be made to not leave non-glue code
	/// in this class
	/// </remarks>
    [OptimisticLocking(false)]
    [Persistent("PrintJobsDetailsView")]
    public class PrintJob : XPLiteObject
	{
        #region Private Members

        // These variables are used to capture localized resource string data from the database that deal with the 
        // CurrentJobStatus Property.
		private string fCurrentJobStatusResourceName;
		/// <summary>
		/// Read by CurrentJobStatus when the resource lookup yields null or throws. It is returned
		/// without a null guard.
		/// </summary>
		private string fCurrentJobStateFallbackValue;

		/// <summary>
		/// Backs FormatPathOriginal, which is mapped to the FormatPath column. The FormatPath
		/// property itself is display-only.
		/// </summary>
		private string fFormatPath;
        /// <summary>
        /// Holds the raw value behind CreatedTimeNonFormatted. It is the sortable form of the
        /// CreatedTime column.
        /// </summary>
        private long fCreatedTime;
        private int fPrintJobID;
        private int fCurrentJobStatusID;
        /// <summary>
        /// FormatPath reads this field directly to decide between the stored path and the database
        /// text.
        /// </summary>
        private bool fFormatBlobUsed;
        private string fFormatName;
        private int fRevision;
        private int fIdenticalCopies;
        private int fSerializedCopies;
        private int fTotalLabels;
        private int fTotalPages;
        private int fLabelWidth;
        private int fLabelHeight;
        private short fLabelRows;
        private short fLabelColumns;
        private string fJobName;
        private string fCommandLine;
        private string fVersion;
        private int fVersionMajor;
        private int fVersionMinor;
        private int fVersionBuild;
        private long fCreatedTimeUTC;
        private long fCurrentJobStatusTime;
        private long fCurrentJobStatusUTC;
        private int fServerID;
        private string fServerName;
        private string fDomain;
        private string fUserName;
        private int fFormatID;
        private int fFileNameID;
        private int fBaseFileNameID;
        private DateTime fFormatModifiedDateTime;
        private int fPrinterID;
        private string fPrinterName;
        private string fPrinterModel;
        private string fPrinterComment;
        private string fPrinterPort;
        private bool fAllowFormatCaching;
        private bool fAllowGraphicCaching;
        private bool fAllowSerialization;
        private bool fAllowStaticGraphics;
        private bool fAllowStaticObjects;
        private bool fAllowVariableDataOptimization;
        private bool fWarnWhenUsingTrueTypeFonts;
        private string fMediaHandlingItemName;
        private bool fMediaHandlingIgnoreCase;
        private bool fLogPrintJob;
        private bool fAutoPrintAgain;
        private bool fEnablePrinterCodeModifier;
        private bool fPrintToFile;
        private bool fPrintOnBothSides;
        private string fPrintToFileFilename;
        private bool fShowPrinterCode;
        private bool fEnablePrompting;
        private int fSpoolerID;
        private bool fRefreshDatabases;
        private int fMediaHandlingNumberLabels;
        private int fTrueTypeTextID;
        private string fTrueTypeTextResourceName;
        private string fTrueTypeTextFallbackValue;
        private int fUnsupported1DBarCodesID;
        private string fUnsupported1DResourceName;
        private string fUnsupported1DFallbackValue;
        private int fUnsupported2DBarCodesID;
        private string fUnsupported2DResourceName;
        private string fUnsupported2DFallbackValue;
        private int fLinesID;
        private string fLinesResourceName;
        private string fLinesFallbackValue;
        private int fBoxesID;
        private string fBoxesResourceName;
        private string fBoxesFallbackValue;
        private int fEllipsesID;
        private string fEllipsesResourceName;
        private string fEllipsesFallbackValue;
        private int fMediaHandlingAction;
        private string fActionResourceName;
        private string fActionFallbackValue;
        private int fMediaHandlingItemType;
        private string fDataItemTypeResourceName;
        private string fDataItemTypeFallbackValue;
        private int fMediaHandlingOccurrence;
        private string fOccurrenceResourceName;
        private string fOccurrenceFallbackValue;

		#endregion

		/// <summary>
		/// Returns a PrintJob Class based on a PrintJobID (Key Field)
		/// </summary>
		/// <param name="printJobID"></param>
		/// <returns></returns>
		public static PrintJob GetPrintJob(int printJobID, XpoDatabaseConnection connection)
		{
			// Any exception from the key lookup is swallowed and returned as null. Callers must
			// check for null before use, because null can mean the query failed as well as no
			// matching row.
			try
			{
				return XpoCollectionUtility.GetObjectByKey<PrintJob>(printJobID);
			}
			catch
			{
				return null;
			}
		}

        #region Non Persistent Properties

        /// <summary>
		/// A non-persistent member that is used to return the Version + VersionBuild.  The "Version Build" was
		/// selected to be displayed as opposed to just the VersionBuild column because most users
		/// will look at Version Build as being the complete version number.
		/// </summary>
		[NonPersistent]
		public string VersionDescription
		{
			get
			{			
				// Version is null-guarded to "", so the dot is always present. Version "10.1" with
				// VersionBuild 3 gives "10.1.3"; a missing Version with build 3 gives ".3".
				return string.Concat(Version, ".", VersionBuild);
			}
			// The empty setter keeps the property read/write, which XmlSerializer requires before
			// it writes a property out. Any value assigned is dropped. NonPersistent stops XPO
			// from mapping it to a column, which XPO otherwise does for a public read/write
			// property. The same pairing applies to every NonPersistent property with an empty
			// setter in this class.
			set { }
		}

		/// <summary>
		/// Non-Persistent properties used as the Link Name when the user hyperlinks to operator 
		/// screens to run reports against the data.
		/// </summary>
		[NonPersistent]
		public string XslPrintJobOverview
		{
			get { return BtStrings.IDS_XSL_PRINT_JOB_OVERVIEW; }
			set { }
		}

		[NonPersistent]
		public string XslSummary
		{
			get { return BtStrings.IDS_XSL_SUMMARY; }
			set { }
		}

		[NonPersistent]
		public string XslLabelFormatDetails
		{
			get { return BtStrings.IDS_XSL_LABEL_FORMAT_DETAILS; }
			set { }
		}

		[NonPersistent]
		public string XslPrinterDetails
		{
			get { return BtStrings.IDS_XSL_PRINTER_DETAILS; }
			set { }
		}

		[NonPersistent]
		public string XslSelectedPrintJobDetails
		{
			get { return BtStrings.IDS_XSL_SELECTED_PRINT_JOB_DETAILS; }
			set { }
		}


		[NonPersistent]
		public string XslBtAppSettings
		{
            get { return BtStrings.IDS_XSL_BTAPP_SETTINGS; }
			set { }
		}

        [NonPersistent]
        public string XslPerformanceOptions
        {
			get { return BtStrings.IDS_XSL_PERFORMANCE_OPTIONS; }
			set { }
        }

        [NonPersistent]
        public string XslPageSetup
        {
			get { return BtStrings.IDS_XSL_PAGE_SETUP; }
			set { }
        }

        [NonPersistent]
        public string XslObjectPrintMethods
        {
			get { return BtStrings.IDS_XSL_OBJECT_PRINT_METHODS; }
			set { }
        }

        [NonPersistent]
        public string XslMediaHandlingOptions
        {
			get { return BtStrings.IDS_XSL_MEDIA_HANDLING_OPTIONS; }
			set { }
        }

        [NonPersistent]
        public string XslPrintSetupOptions
        {
			get { return BtStrings.IDS_XSL_PRINT_SETUP_OPTIONS; }
			set { }
        }

        [NonPersistent]
        public string CurrentJobStatus
        {
            get
            {
                try
                {
                    // GetString returns null when the name has no resource and throws on a null
                    // name; both cases end in CurrentJobStateFallbackValue. Neither the resource
                    // name nor the fallback is null-guarded here, unlike the lookups below, so
                    // CurrentJobStatus can itself return null.
                    string localizedValue = BtStrings.ResourceManager.GetString(CurrentJobStatusResourceName, BtStrings.Culture);
                    return localizedValue != null ? localizedValue : CurrentJobStateFallbackValue; 
                }
                catch
                {
                    return CurrentJobStateFallbackValue;
                }
            }
			set { }
        }

		/// <summary>
		/// Gets/Sets the CurrentJobStatusResourceName field
		/// </summary>
		public string CurrentJobStatusResourceName
		{
			// This has no Persistent or NonPersistent attribute, so XPO maps it to a column of the
			// same name. It returns the stored value as is, including null.
			get { return fCurrentJobStatusResourceName; }
			set { fCurrentJobStatusResourceName = value; }
		}

		/// <summary>
		/// Gets/Sets the CurrentJobStateFallbackValue field
		/// </summary>
		public string CurrentJobStateFallbackValue
		{
			get { return fCurrentJobStateFallbackValue; }
			set { fCurrentJobStateFallbackValue = value; }
		}

		/// <summary>
		/// Gets/Sets the FormatPath field as it was stored in the database.
		/// </summary>
        [Persistent("FormatPath")]
        public string FormatPathOriginal
        {
			get 
			{
				if (fFormatPath == null)
				{
					return "";
				}
				return fFormatPath; 
			}
			set { fFormatPath = value; }
        }

		/// <summary>
		/// This non-persistent property is used because other programs can save the format to a
		/// temporary path when a blob is used.  This makes it impossible to see where it came from originally.
		/// This property will override the original property if the blob is used.
		/// </summary>
		[NonPersistent]
		public string FormatPath
		{
			get 
			{ 
				if (fFormatBlobUsed == true)
				{
					// Reads the field directly rather than FormatBlobUsed. With the blob flag set
					// and a stored path of C:\Labels\A.btw, the text is IDS_DATABASE + " (" +
					// IDS_ORIGINALLY + " 'C:\Labels\A.btw')". A null stored path shows as ''.
					return BtStrings.IDS_DATABASE + " (" + BtStrings.IDS_ORIGINALLY + " '" + FormatPathOriginal + "')";
				}
				else
				{
					return FormatPathOriginal;
				}
				
			}
			set { }
		}

		[NonPersistent]
		public string FormatModifiedDateTime
		{
			get 
			{ 
				// The raw DateTime is formatted with the pattern from
				// DxGridUtility.GetDateTimeFormat. The result is text, so a sort on this property
				// orders by string, not by time. An unassigned field stays at DateTime.MinValue
				// and that date is shown.
				return (FormatModifiedDateTimeNonLocalized.ToString(DxGridUtility.GetDateTimeFormat()));
			}
			set { }
		}

		[NonPersistent]
		public string Action
		{
            get
            {
                try
                {
                    // ActionResourceName never returns null, so GetString does not throw on a null
                    // name. A name with no resource returns null, and ActionFallbackValue is shown
                    // instead. The fallback is never null either, so Action is never null.
                    string localizedValue = BtStrings.ResourceManager.GetString(ActionResourceName, BtStrings.Culture);
                    return localizedValue != null ? localizedValue : ActionFallbackValue; 
                }
                catch
                {
                    return ActionFallbackValue;
                }
			}
			set { }
		}

		[NonPersistent]
		public string TrueTypeText
		{
            get
            {
                try
                {
                    // Falls back to TrueTypeTextFallbackValue when the name has no resource or the
                    // lookup throws. Both inputs are null-guarded, so the result is never null.
                    string localizedValue = BtStrings.ResourceManager.GetString(TrueTypeTextResourceName, BtStrings.Culture);
                    return localizedValue != null ? localizedValue : TrueTypeTextFallbackValue; 
                }
                catch
                {
                    return TrueTypeTextFallbackValue;
                }
			}
			set { }
		}

		[NonPersistent]
		public string Unsupported1DBarCodes
		{
            get
            {
                try
                {
                    // Same fallback rule as TrueTypeText, using the Unsupported1D name and
                    // fallback; never null.
                    string localizedValue = BtStrings.ResourceManager.GetString(Unsupported1DResourceName, BtStrings.Culture);
                    return localizedValue != null ? localizedValue : Unsupported1DFallbackValue; 
                }
                catch
                {
                    return Unsupported1DFallbackValue;
                }
			}
			set { }
		}

		[NonPersistent]
		public string Unsupported2DBarCodes
		{
            get
            {
                try
                {
                    // Same fallback rule as TrueTypeText, using the Unsupported2D name and
                    // fallback; never null.
                    string localizedValue = BtStrings.ResourceManager.GetString(Unsupported2DResourceName, BtStrings.Culture);
                    return localizedValue != null ? localizedValue : Unsupported2DFallbackValue; 
                }
                catch
                {
                    return Unsupported2DFallbackValue;
                }
			}
			set { }
		}

		[NonPersistent]
		public string Lines
		{
            get
            {
                try
                {
                    // Same fallback rule as TrueTypeText, using the Lines name and fallback; never
                    // null.
                    string localizedValue = BtStrings.ResourceManager.GetString(LinesResourceName, BtStrings.Culture);
                    return localizedValue != null ? localizedValue : LinesFallbackValue; 
                }
                catch
                {
                    return LinesFallbackValue;
                }
			}
			set { }
		}

		[NonPersistent]
		public string Boxes
		{
            get
            {
                try
                {
                    // Same fallback rule as TrueTypeText, using the Boxes name and fallback; never
                    // null.
                    string localizedValue = BtStrings.ResourceManager.GetString(BoxesResourceName, BtStrings.Culture);
                    return localizedValue != null ? localizedValue : BoxesFallbackValue; 
                }
                catch
                {
                    return BoxesFallbackValue;
                }
			}
			set { }
		}

		[NonPersistent]
		public string Ellipses
		{
            get
            {
                try
                {
                    // Same fallback rule as TrueTypeText, using the Ellipses name and fallback;
                    // never null.
                    string localizedValue = BtStrings.ResourceManager.GetString(EllipsesResourceName, BtStrings.Culture);
                    return localizedValue != null ? localizedValue : EllipsesFallbackValue; 
                }
                catch
                {
                    return EllipsesFallbackValue;
                }
			}
			set { }
		}

		[NonPersistent]
		public string DataItemType
		{
            get
            {
                try
                {
                    // Same fallback rule as TrueTypeText, using the DataItemType name and
                    // fallback; never null.
                    string localizedValue = BtStrings.ResourceManager.GetString(DataItemTypeResourceName, BtStrings.Culture);
                    return localizedValue != null ? localizedValue : DataItemTypeFallbackValue; 
                }
                catch
                {
                    return DataItemTypeFallbackValue;
                }
			}
			set { }
		}

		[NonPersistent]
		public string Occurrence
		{
            get
            {
                try
                {
                    // Same fallback rule as TrueTypeText, using the Occurrence name and fallback;
                    // never null.
                    string localizedValue = BtStrings.ResourceManager.GetString(OccurrenceResourceName, BtStrings.Culture);
                    return localizedValue != null ? localizedValue : OccurrenceFallbackValue; 
                }
                catch
                {
                    return OccurrenceFallbackValue;
                }
			}
			set { }
		}
        #endregion 
        #region New Grid Columns - Persistent Properties
        /// <summary>
		/// Non-Persistent version of CreatedTime.  Used to format the full date time output for the grid.
		/// </summary>
		[NonPersistent]
		public string CreatedTime
		{
			get 
			{
				// The ticks-to-text conversion runs on every read. The CreatedTime column is bound
				// to CreatedTimeNonFormatted through that property's Persistent attribute, so this
				// property only shares the name.
				return (DxGridUtility.ConvertTicksToDateTime(CreatedTimeNonFormatted));
			}
			set { }
		}

		/// <summary>
		/// Persistent property associated to the non-persistent property.  This property will supply
		/// the "sortable" long value to the non-persistent property.
		/// </summary>
		[Persistent("CreatedTime")]
		[System.Xml.Serialization.XmlIgnore]
		public long CreatedTimeNonFormatted
		{
			get { return fCreatedTime; }
			set { fCreatedTime = value; }
		}

	    #endregion
        /// <summary>
		/// Gets/Sets the PrintJobID field
		/// </summary>
		[Key(true)]
		[System.Xml.Serialization.XmlIgnore]
        public int PrintJobID
		{
			get { return fPrintJobID; }
			set { fPrintJobID = value; }
		}

		/// <summary>
		/// Gets/Sets the CurrentJobStatusID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
        public int CurrentJobStatusID
		{
			get { return fCurrentJobStatusID; }
			set { fCurrentJobStatusID = value; }
		}

        /// <summary>
		/// Gets/Sets the FormatBlobUsed field
		/// </summary>
		[Persistent("FormatBlobUsed")]
		[System.Xml.Serialization.XmlIgnore]
        public bool FormatBlobUsedNonLocalized
		{
			// Persistent maps the FormatBlobUsed column to this bool, which leaves the name
			// FormatBlobUsed free for the yes/no text property. SetPropertyValue raises its change
			// notice under "FormatBlobUsed", the display property's name, not this property's. The
			// other raw flags that call SetPropertyValue follow the same naming.
			get { return fFormatBlobUsed; }
			set { SetPropertyValue<bool>("FormatBlobUsed", ref fFormatBlobUsed, value); }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of FormatBlobUsed.
		/// </summary>
		[NonPersistent]
		public string FormatBlobUsed
		{
			get 
			{ 
				if (FormatBlobUsedNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
				
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the FormatName field
		/// </summary>
		public string FormatName
		{
			get 
			{
				// Null becomes "" so grid cells and string concatenation never receive null. The
				// same guard recurs on the other plain string columns.
				if (fFormatName == null)
				{
					return "";
				}
				else
				{
					return fFormatName;
				}
			}
			set { fFormatName = value; }
		}

		/// <summary>
		/// Gets/Sets the Revision field
		/// </summary>
		public int Revision
		{
			get { return fRevision; }
			set { fRevision = value; }
		}

		/// <summary>
		/// Gets/Sets the IdenticalCopies field
		/// </summary>
		public int IdenticalCopies
		{
			get { return fIdenticalCopies; }
			set { fIdenticalCopies = value; }
		}

		/// <summary>
		/// Gets/Sets the SerializedCopies field
		/// </summary>
		public int SerializedCopies
		{
			get { return fSerializedCopies; }
			set { fSerializedCopies = value; }
		}

		/// <summary>
		/// Gets/Sets the TotalLabels field
		/// </summary>
		public int TotalLabels
		{
			get { return fTotalLabels; }
			set { fTotalLabels = value; }
		}

		/// <summary>
		/// Gets/Sets the TotalPages field
		/// </summary>
		public int TotalPages
		{
			get { return fTotalPages; }
			set { fTotalPages = value; }
		}

		/// <summary>
		/// Gets/Sets the LabelWidth field
		/// </summary>
		public int LabelWidth
		{
			get { return fLabelWidth; }
			set { fLabelWidth = value; }
		}

		/// <summary>
		/// Gets/Sets the LabelHeight field
		/// </summary>
		public int LabelHeight
		{
			get { return fLabelHeight; }
			set { fLabelHeight = value; }
		}

		/// <summary>
		/// Gets/Sets the LabelRows field
		/// </summary>
		public short LabelRows
		{
			get { return fLabelRows; }
			set { fLabelRows = value; }
		}

		/// <summary>
		/// Gets/Sets the LabelColumns field
		/// </summary>
		public short LabelColumns
		{
			get { return fLabelColumns; }
			set { fLabelColumns = value; }
		}

		/// <summary>
		/// Gets/Sets the JobName field
		/// </summary>
		public string JobName
		{
			get 
			{
				if (fJobName == null)
				{
					return "";
				}
				else
				{
					return fJobName;
				}
			}
			set { fJobName = value; }
		}

		/// <summary>
		/// Gets/Sets the CommandLine field
		/// </summary>
		public string CommandLine
		{
			get 
			{
				// Both null and empty map to IDS_NONE, so the getter never hands back an empty
				// stored value. The setter still stores exactly what it is given.
				if (fCommandLine == null)
				{
					return BtStrings.IDS_NONE; 
				}
				else if (fCommandLine == "")
				{
					return BtStrings.IDS_NONE; 
				}
				else
				{
					return fCommandLine; 
				}
			}
			set { fCommandLine = value; }
		}

		/// <summary>
		/// Gets/Sets the Version field
		/// </summary>
		public string Version
		{
			get 
			{
				if (fVersion == null)
				{
					return "";
				}
				else
				{
					return fVersion;
				}
			}
			set { fVersion = value; }
		}

		/// <summary>
		/// Gets/Sets the VersionMajor field
		/// </summary>
		public int VersionMajor
		{
			get { return fVersionMajor; }
			set { fVersionMajor = value; }
		}

		/// <summary>
		/// Gets/Sets the VersionMinor field
		/// </summary>
		public int VersionMinor
		{
			get { return fVersionMinor; }
			set { fVersionMinor = value; }
		}

		/// <summary>
		/// Gets/Sets the VersionBuild field
		/// </summary>
		public int VersionBuild
		{
			get { return fVersionBuild; }
			set { fVersionBuild = value; }
		}

		/// <summary>
		/// Gets/Sets the CreatedTimeUTC field
		/// </summary>
		public long CreatedTimeUTC
		{
			get { return fCreatedTimeUTC; }
			set { fCreatedTimeUTC = value; }
		}

        /// <summary>
		/// Gets/Sets the CurrentJobStatusTime field
		/// </summary>
		public long CurrentJobStatusTime
		{
			get { return fCurrentJobStatusTime; }
			set { fCurrentJobStatusTime = value; }
		}

        /// <summary>
		/// Gets/Sets the CurrentJobStatusUTC field
		/// </summary>
		public long CurrentJobStatusUTC
		{
			get { return fCurrentJobStatusUTC; }
			set { fCurrentJobStatusUTC = value; }
		}

        /// <summary>
		/// Gets/Sets the ServerID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int ServerID
		{
			get { return fServerID; }
			set { fServerID = value; }
		}

		/// <summary>
		/// Gets/Sets the ServerName field
		/// </summary>
		public string ServerName
		{
			get 
			{
				if (fServerName == null)
				{
					return "";
				}
				else
				{
					return fServerName;
				}
			}
			set { fServerName = value; }
		}

		/// <summary>
		/// Gets/Sets the Domain field
		/// </summary>
		public string Domain
		{
			get 
			{
				if (fDomain == null)
				{
					return "";
				}
				else
				{
					return fDomain;
				}
			}
			set { fDomain = value; }
		}

		/// <summary>
		/// Gets/Sets the UserName field
		/// </summary>
		public string UserName
		{
			get 
			{
				if (fUserName == null)
				{
					return "";
				}
				else
				{
					return fUserName;
				}
			}
			set { fUserName = value; }
		}

		/// <summary>
		/// Gets/Sets the FormatID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
        public int FormatID
		{
			get { return fFormatID; }
			set { fFormatID = value; }
		}

		/// <summary>
		/// Gets/Sets the FileNameID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
        public int FileNameID
		{
			get { return fFileNameID; }
			set { fFileNameID = value; }
		}

		/// <summary>
		/// Gets/Sets the BaseFileNameID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
        public int BaseFileNameID
		{
			get { return fBaseFileNameID; }
			set { fBaseFileNameID = value; }
		}

        /// <summary>
		/// Gets/Sets the FormatModifiedDateTimeNonLocalized field
		/// </summary>
		[Persistent("FormatModifiedDateTime")]
		[System.Xml.Serialization.XmlIgnore]
        public DateTime FormatModifiedDateTimeNonLocalized
		{
			get { return fFormatModifiedDateTime; }
            set { fFormatModifiedDateTime = value; }
		}

		/// <summary>
		/// Gets/Sets the PrinterID field
		/// </summary>
        public int PrinterID
		{
			get { return fPrinterID; }
			set { fPrinterID = value; }
		}

		/// <summary>
		/// Gets/Sets the PrinterName field
		/// </summary>
		public string PrinterName
		{
			get 
			{
				if (fPrinterName == null)
				{
					return "";
				}
				else
				{
					return fPrinterName;
				}
			}
			set { fPrinterName = value; }
		}

		/// <summary>
		/// Gets/Sets the PrinterModel field
		/// </summary>
		public string PrinterModel
		{
			get 
			{
				if (fPrinterModel == null)
				{
					return "";
				}
				else
				{
					return fPrinterModel;
				}
			}
			set { fPrinterModel = value; }
		}

		/// <summary>
		/// Gets/Sets the PrinterComment field
		/// </summary>
		public string PrinterComment
		{
			get 
			{
				// Null and empty both show as IDS_NONE, as with CommandLine.
				if (fPrinterComment == null)
				{
					return BtStrings.IDS_NONE;
				}
				else if (fPrinterComment == "")
				{
					return BtStrings.IDS_NONE;
				}
				else
				{
					return fPrinterComment;
				}
			}
			set { fPrinterComment = value; }
		}

		/// <summary>
		/// Gets/Sets the PrinterPort field
		/// </summary>
		public string PrinterPort
		{
			get 
			{
				if (fPrinterPort == null)
				{
					return "";
				}
				else
				{
					return fPrinterPort;
				}
			}
			set { fPrinterPort = value; }
		}

		/// <summary>
		/// Gets/Sets the AllowFormatCachingNonLocalized field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
        [Persistent("AllowFormatCaching")]
        public bool AllowFormatCachingNonLocalized
		{
			get { return fAllowFormatCaching; }
			// Plain assignment raises no change notice, unlike the setters that go through
			// SetPropertyValue.
			set { fAllowFormatCaching = value; }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of AllowFormatCachingNonLocalized.
		/// </summary>
		[NonPersistent]
		public string AllowFormatCaching
		{
			get 
			{ 
				if (AllowFormatCachingNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
				
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the AllowGraphicCachingNonLocalized field
		/// </summary>
		[Persistent("AllowGraphicCaching")]
		[System.Xml.Serialization.XmlIgnore]
        public bool AllowGraphicCachingNonLocalized
		{
			get { return fAllowGraphicCaching; }
			set { fAllowGraphicCaching = value; }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of AllowGraphicCachingNonLocalized.
		/// </summary>
		[NonPersistent]
		public string AllowGraphicCaching
		{
			get 
			{ 
				if (AllowGraphicCachingNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
				
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the AllowSerializationNonLocalized field
		/// </summary>
		[Persistent("AllowSerialization")]
		[System.Xml.Serialization.XmlIgnore]
        public bool AllowSerializationNonLocalized
		{
			get { return fAllowSerialization; }
			set { fAllowSerialization = value; }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of AllowSerializationNonLocalized.
		/// </summary>
		[NonPersistent]
		public string AllowSerialization
		{
			get 
			{ 
				if (AllowSerializationNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
				
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the AllowStaticGraphicsNonLocalized field
		/// </summary>
		[Persistent("AllowStaticGraphics")]
		[System.Xml.Serialization.XmlIgnore]
        public bool AllowStaticGraphicsNonLocalized
		{
			get { return fAllowStaticGraphics; }
			set { fAllowStaticGraphics = value; }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of AllowStaticGraphicsNonLocalized.
		/// </summary>
		[NonPersistent]
		public string AllowStaticGraphics
		{
			get 
			{ 
				if (AllowStaticGraphicsNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
				
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the AllowStaticObjectsNonLocalized field
		/// </summary>
		[Persistent("AllowStaticObjects")]
		[System.Xml.Serialization.XmlIgnore]
        public bool AllowStaticObjectsNonLocalized
		{
			get { return fAllowStaticObjects; }
			set { fAllowStaticObjects = value; }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of AllowStaticObjectsNonLocalized.
		/// </summary>
		[NonPersistent]
		public string AllowStaticObjects
		{
			get 
			{ 
				if (AllowStaticObjectsNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
				
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the AllowVariableDataOptimizationNonLocalized field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Persistent("AllowVariableDataOptimization")]
        public bool AllowVariableDataOptimizationNonLocalized
		{
			get { return fAllowVariableDataOptimization; }
			set  {SetPropertyValue<bool>("AllowVariableDataOptimization", ref fAllowVariableDataOptimization, value);}
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of AllowVariableDataOptimizationNonLocalized.
		/// </summary>
		[NonPersistent]
		public string AllowVariableDataOptimization
		{
			get { 
				if (AllowVariableDataOptimizationNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}		
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the WarnWhenUsingTrueTypeFontsNonLocalized field
		/// </summary>
        [Persistent("WarnWhenUsingTrueTypeFonts")]
		[System.Xml.Serialization.XmlIgnore]
        public bool WarnWhenUsingTrueTypeFontsNonLocalized
		{
			get { return fWarnWhenUsingTrueTypeFonts; }
			set { SetPropertyValue<bool>("WarnWhenUsingTrueTypeFonts", ref fWarnWhenUsingTrueTypeFonts, value); }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of WarnWhenUsingTrueTypeFontsNonLocalized.
		/// </summary>
		[NonPersistent]
		public string WarnWhenUsingTrueTypeFonts
		{
			get 
			{ 
				if (WarnWhenUsingTrueTypeFontsNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the MediaHandlingItemName field
		/// </summary>
		public string MediaHandlingItemName
		{
			get 
			{
				// Null and empty both show as IDS_NONE, as with CommandLine.
				if (fMediaHandlingItemName == null)
				{
					return BtStrings.IDS_NONE; 
				}
				else if (fMediaHandlingItemName == "")
				{
					return BtStrings.IDS_NONE; 
				}
				else
				{
					return fMediaHandlingItemName; 
				}
			}
			set { fMediaHandlingItemName = value; }
		}

        /// <summary>
		/// Gets/Sets the MediaHandlingIgnoreCaseNonLocalized field
		/// </summary>
		[Persistent("MediaHandlingIgnoreCase")]
		[System.Xml.Serialization.XmlIgnore]
        public bool MediaHandlingIgnoreCaseNonLocalized
		{
			get { return fMediaHandlingIgnoreCase; }
			set { SetPropertyValue<bool>("MediaHandlingIgnoreCase", ref fMediaHandlingIgnoreCase, value); }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of MediaHandlingIgnoreCaseNonLocalized.
		/// </summary>
		[NonPersistent]
		public string MediaHandlingIgnoreCase
		{
			get 
			{ 
				if (MediaHandlingIgnoreCaseNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the LogPrintJobNonLocalized field
		/// </summary>
        [Persistent("LogPrintJob")]
		[System.Xml.Serialization.XmlIgnore]
        public bool LogPrintJobNonLocalized
		{
			get { return fLogPrintJob; }
			set { SetPropertyValue<bool>("LogPrintJob", ref fLogPrintJob, value); }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of LogPrintJobNonLocalized.
		/// </summary>
		[NonPersistent]
		public string LogPrintJob
		{
			get 
			{ 
				if (LogPrintJobNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the AutoPrintAgainNonLocalized field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Persistent("AutoPrintAgain")]
        public bool AutoPrintAgainNonLocalized
		{
			get { return fAutoPrintAgain; }
			set { SetPropertyValue<bool>("AutoPrintAgain", ref fAutoPrintAgain, value); }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of AutoPrintAgainNonLocalized.
		/// </summary>
		[NonPersistent]
		public string AutoPrintAgain
		{
			get 
			{
				if (AutoPrintAgainNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the EnablePrinterCodeModifierNonLocalized field
		/// </summary>
        [Persistent("EnablePrinterCodeModifier")]
		[System.Xml.Serialization.XmlIgnore]
        public bool EnablePrinterCodeModifierNonLocalized
		{
			get { return fEnablePrinterCodeModifier; }
			set { SetPropertyValue<bool>("EnablePrinterCodeModifier", ref fEnablePrinterCodeModifier, value); }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of EnablePrinterCodeModifierNonLocalized.
		/// </summary>
		[NonPersistent]
		public string EnablePrinterCodeModifier
		{
			get 
			{ 
				if (EnablePrinterCodeModifierNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
			}
			set {}
		}

        /// <summary>
		/// Gets/Sets the PrintToFileNonLocalized field
		/// </summary>
        [Persistent("PrintToFile")]
		[System.Xml.Serialization.XmlIgnore]
        public bool PrintToFileNonLocalized
		{
			get { return fPrintToFile; }
			set { SetPropertyValue<bool>("PrintToFile", ref fPrintToFile, value); }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of PrintToFileNonLocalized.
		/// </summary>
		[NonPersistent]
		public string PrintToFile
		{
			get 
			{ 
				if (PrintToFileNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
			}
			set {}
		}

        /// <summary>
		/// Gets/Sets the PrintOnBothSidesNonLocalized field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Persistent("PrintOnBothSides")]
        public bool PrintOnBothSidesNonLocalized
		{
			get { return fPrintOnBothSides; }
			set { SetPropertyValue<bool>("PrintOnBothSides", ref fPrintOnBothSides, value); }
        }

		/// <summary>
		/// Non-Persistent Property used to return the Description version of PrintOnBothSidesNonLocalized.
		/// </summary>
		[NonPersistent]
		public string PrintOnBothSides
		{
			get 
			{ 
				if (PrintOnBothSidesNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the PrintToFileFilename field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Persistent("PrintToFileFilename")]
		public string PrintToFileFilenameDb
		{
			// Raw stored filename, null included. XmlIgnore keeps it out of XML output, where only
			// the display form appears.
			get { return fPrintToFileFilename; }
			// The change notice is raised under "PrintToFileFilename", the display property's
			// name.
			set { SetPropertyValue<string>("PrintToFileFilename", ref fPrintToFileFilename, value); }
		}

        /// <summary>
		/// PrintToFileFilename - Non-Persistent but accesses a persistent property)
		/// </summary>
		[NonPersistent]
		public string PrintToFileFilename
		{
			get 
			{
				// The None substitution happens here, not in the persistent getter, so
				// PrintToFileFilenameDb still returns the stored value unchanged.
				if (String.IsNullOrEmpty(PrintToFileFilenameDb))
				{
					return BtStrings.IDS_NONE;
				}
				else
				{
					return PrintToFileFilenameDb;
				}
			}
			set { }
		}

		/// <summary>
		/// Gets/Sets the ShowPrinterCodeNonLocalized field
		/// </summary>
        [Persistent("ShowPrinterCode")]
		[System.Xml.Serialization.XmlIgnore]
        public bool ShowPrinterCodeNonLocalized
		{
			get { return fShowPrinterCode; }
			set { SetPropertyValue<bool>("ShowPrinterCode", ref fShowPrinterCode, value); }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of ShowPrinterCodeNonLocalized.
		/// </summary>
		[NonPersistent]
		public string ShowPrinterCode
		{
			get 
			{ 
				if (ShowPrinterCodeNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the EnablePromptingNonLocalized field
		/// </summary>
        [Persistent("EnablePrompting")]
		[System.Xml.Serialization.XmlIgnore]
        public bool EnablePromptingNonLocalized
		{
			get { return fEnablePrompting; }
			set { SetPropertyValue<bool>("EnablePrompting", ref fEnablePrompting, value); }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of EnablePromptingNonLocalized.
		/// </summary>
		[NonPersistent]
		public string EnablePrompting
		{
			get 
			{ 
				if (EnablePromptingNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
			}
			set {}
		}

        /// <summary>
		/// Gets/Sets the SpoolerID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
        public int SpoolerID
		{
			get { return fSpoolerID; }
			set { fSpoolerID = value; }
		}

        /// <summary>
		/// Gets/Sets the RefreshDatabasesNonLocalized field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Persistent("RefreshDatabases")]
        public bool RefreshDatabasesNonLocalized
		{
			get { return fRefreshDatabases; }
			set { SetPropertyValue<bool>("RefreshDatabases", ref fRefreshDatabases, value); }
		}

		/// <summary>
		/// Non-Persistent Property used to return the Description version of RefreshDatabasesNonLocalized.
		/// </summary>
		[NonPersistent]
		public string RefreshDatabases
		{
			get 
			{ 
				if (RefreshDatabasesNonLocalized == true)
				{
					return BtStrings.IDS_YES;
				}
				else
				{
					return BtStrings.IDS_NO;
				}
			}
			set {}
		}

		/// <summary>
		/// Gets/Sets the MediaHandlingNumberLabels field
		/// </summary>
        public int MediaHandlingNumberLabels
		{
			get { return fMediaHandlingNumberLabels; }
			set { fMediaHandlingNumberLabels = value; }
		}

		/// <summary>
		/// Gets/Sets the TrueTypeTextID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
        public int TrueTypeTextID
		{
			// XmlIgnore keeps the numeric ID out of XML output; only the localized text from
			// TrueTypeText is written. The other ID columns marked XmlIgnore follow the same
			// split.
			get { return fTrueTypeTextID; }
			set { fTrueTypeTextID = value; }
		}

		/// <summary>
		/// Gets/Sets the TrueTypeTextResourceName field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string TrueTypeTextResourceName
		{
			get 
			{
				// Null becomes "" so the lookup in TrueTypeText never hands GetString a null name,
				// which it would reject. The other resource-name getters below follow the same
				// rule.
				if (fTrueTypeTextResourceName == null)
				{
					return "";
				}
				else
				{
					return fTrueTypeTextResourceName;
				}
			}
			set { fTrueTypeTextResourceName = value; }
		}

		/// <summary>
		/// Gets/Sets the TrueTypeTextFallbackValue field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string TrueTypeTextFallbackValue
		{
			get 
			{
				// Returning "" for null keeps TrueTypeText non-null even when the lookup fails.
				// The other fallback getters below follow the same rule.
				if (fTrueTypeTextFallbackValue == null)
				{
					return "";
				}
				else
				{
					return fTrueTypeTextFallbackValue;
				}
			}
			set { fTrueTypeTextFallbackValue = value; }
		}

		/// <summary>
		/// Gets/Sets the Unsupported1DBarCodesID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
        public int Unsupported1DBarCodesID
		{
			get { return fUnsupported1DBarCodesID; }
			set { fUnsupported1DBarCodesID = value; }
		}

		/// <summary>
		/// Gets/Sets the Unsupported1DResourceName field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string Unsupported1DResourceName
		{
			get 
			{
				if (fUnsupported1DResourceName == null)
				{
					return "";
				}
				else
				{
					return fUnsupported1DResourceName;
				}
			}
			set { fUnsupported1DResourceName = value; }
		}

		/// <summary>
		/// Gets/Sets the Unsupported1DFallbackValue field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string Unsupported1DFallbackValue
		{
			get 
			{
				if (fUnsupported1DFallbackValue == null)
				{
					return "";
				}
				else
				{
					return fUnsupported1DFallbackValue;
				}
			}
			set { fUnsupported1DFallbackValue = value; }
		}

		/// <summary>
		/// Gets/Sets the Unsupported2DBarCodesID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
        public int Unsupported2DBarCodesID
		{
			get { return fUnsupported2DBarCodesID; }
			set { fUnsupported2DBarCodesID = value; }
		}

		/// <summary>
		/// Gets/Sets the Unsupported2DResourceName field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string Unsupported2DResourceName
		{
			get 
			{
				if (fUnsupported2DResourceName == null)
				{
					return "";
				}
				else
				{
					return fUnsupported2DResourceName;
				}
			}
			set { fUnsupported2DResourceName = value; }
		}

		/// <summary>
		/// Gets/Sets the Unsupported2DFallbackValue field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string Unsupported2DFallbackValue
		{
			get 
			{
				if (fUnsupported2DFallbackValue == null)
				{
					return "";
				}
				else
				{
					return fUnsupported2DFallbackValue;
				}
			}
			set { fUnsupported2DFallbackValue = value; }
		}

		/// <summary>
		/// Gets/Sets the LinesID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int LinesID
		{
			get { return fLinesID; }
			set { fLinesID = value; }
		}

		/// <summary>
		/// Gets/Sets the LinesResourceName field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string LinesResourceName
		{
			get 
			{
				if (fLinesResourceName == null)
				{
					return "";
				}
				else
				{
					return fLinesResourceName;
				}
			}
			set { fLinesResourceName = value; }
		}

		/// <summary>
		/// Gets/Sets the LinesFallbackValue field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string LinesFallbackValue
		{
			get 
			{
				if (fLinesFallbackValue == null)
				{
					return "";
				}
				else
				{
					return fLinesFallbackValue;
				}
			}
			set { fLinesFallbackValue = value; }
		}

		/// <summary>
		/// Gets/Sets the BoxesID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int BoxesID
		{
			get { return fBoxesID; }
			set { fBoxesID = value; }
		}

		/// <summary>
		/// Gets/Sets the BoxesResourceName field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string BoxesResourceName
		{
			get 
			{
				if (fBoxesResourceName == null)
				{
					return "";
				}
				else
				{
					return fBoxesResourceName;
				}
			}
			set { fBoxesResourceName = value; }
		}

		/// <summary>
		/// Gets/Sets the BoxesFallbackValue field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string BoxesFallbackValue
		{
			get 
			{
				if (fBoxesFallbackValue == null)
				{
					return "";
				}
				else
				{
					return fBoxesFallbackValue;
				}
			}
			set { fBoxesFallbackValue = value; }
		}

		/// <summary>
		/// Gets/Sets the EllipsesID field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int EllipsesID
		{
			get { return fEllipsesID; }
			set { fEllipsesID = value; }
		}

		/// <summary>
		/// Gets/Sets the EllipsesResourceName field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string EllipsesResourceName
		{
			get 
			{
				if (fEllipsesResourceName == null)
				{
					return "";
				}
				else
				{
					return fEllipsesResourceName;
				}
			}
			set { fEllipsesResourceName = value; }
		}

		/// <summary>
		/// Gets/Sets the EllipsesFallbackValue field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string EllipsesFallbackValue
		{
			get 
			{
				if (fEllipsesFallbackValue == null)
				{
					return "";
				}
				else
				{
					return fEllipsesFallbackValue;
				}
			}
			set { fEllipsesFallbackValue = value; }
		}

		/// <summary>
		/// Gets/Sets the MediaHandlingAction field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int MediaHandlingAction
		{
			// Numeric code only. Its text for display comes from Action through the resource name
			// and fallback.
			get { return fMediaHandlingAction; }
			set { fMediaHandlingAction = value; }
		}

		/// <summary>
		/// Gets/Sets the ActionResourceName field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ActionResourceName
		{
			get 
			{
				if (fActionResourceName == null)
				{
					return "";
				}
				else
				{
					return fActionResourceName;
				}
			}
			set { fActionResourceName = value; }
		}

		/// <summary>
		/// Gets/Sets the ActionFallbackValue field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ActionFallbackValue
		{
			get 
			{
				if (fActionFallbackValue == null)
				{
					return "";
				}
				else
				{
					return fActionFallbackValue;
				}
			}
			set { fActionFallbackValue = value; }
		}

		/// <summary>
		/// Gets/Sets the MediaHandlingItemType field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int MediaHandlingItemType
		{
			get { return fMediaHandlingItemType; }
			set { fMediaHandlingItemType = value; }
		}

		/// <summary>
		/// Gets/Sets the DataItemTypeResourceName field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string DataItemTypeResourceName
		{
			get 
			{
				if (fDataItemTypeResourceName == null)
				{
					return "";
				}
				else
				{
					return fDataItemTypeResourceName;
				}
			}
			set { fDataItemTypeResourceName = value; }
		}

		/// <summary>
		/// Gets/Sets the DataItemTypeFallbackValue field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string DataItemTypeFallbackValue
		{
			get 
			{
				if (fDataItemTypeFallbackValue == null)
				{
					return "";
				}
				else
				{
					return fDataItemTypeFallbackValue;
				}
			}
			set { fDataItemTypeFallbackValue = value; }
		}

		/// <summary>
		/// Gets/Sets the MediaHandlingOccurrence field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int MediaHandlingOccurrence
		{
			get { return fMediaHandlingOccurrence; }
			set { fMediaHandlingOccurrence = value; }
		}

		/// <summary>
		/// Gets/Sets the OccurrenceResourceName field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string OccurrenceResourceName
		{
			get 
			{
				if (fOccurrenceResourceName == null)
				{
					return "";
				}
				else
				{
					return fOccurrenceResourceName;
				}
			}
			set { fOccurrenceResourceName = value; }
		}

		/// <summary>
		/// Gets/Sets the OccurrenceFallbackValue field
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string OccurrenceFallbackValue
		{
			get 
			{
				if (fOccurrenceFallbackValue == null)
				{
					return "";
				}
				else
				{
					return fOccurrenceFallbackValue;
				}
			}
			set { fOccurrenceFallbackValue = value; }
		}
        #region Constructors
        /// <summary>
        /// XPO uses this constructor when it materializes rows in a given session.
        /// </summary>
        public PrintJob( Session session ) : base( session ) { }
		/// <summary>
		/// Binds new objects to Session.DefaultSession, so they do not belong to any other session.
		/// XmlSerializer needs a public parameterless constructor to rebuild objects.
		/// </summary>
		public PrintJob() : base( Session.DefaultSession ) { }

		/// <summary>
		/// AfterConstruction runs only for newly created objects, not for rows loaded from the
		/// database. This override adds nothing beyond the base call.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
        #endregion
	}
}
