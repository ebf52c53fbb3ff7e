/*
 * Maps one row of PrintJobsDetailsView to an XPO object and presents it in two layers: raw column
 * values (IDs, flags, resource keys, numeric timestamps) that XPO fills, and string properties
 * shaped for display and XML output. Where a display value reuses a column's name, a Persistent
 * attribute binds the column to a differently named raw property, for example the
 * AllowFormatCaching column to AllowFormatCachingNonLocalized, while AllowFormatCaching returns
 * localized yes/no text. Lookup values arrive as an ID, a resource key and fallback text; each
 * display getter resolves the key through BtStrings.ResourceManager and returns the fallback when
 * the result is null or an exception is thrown. Raw members carry XmlIgnore and display members
 * have empty setters, so an XmlSerializer writes the readable strings and the XSL resource texts
 * and discards anything read back. GetPrintJob is the static entry point and returns null rather
 * than throwing.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Data;

using Seagull.XpoDataAccess;

using Seagull.DataViewer.DataAccess;
using System.Xml.Serialization;
using Seagull.BtSystem.BtStringResources;
using Seagull.BtSystem.DevExpressUtil;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// The management of conforming jobs.
    /// </summary>
    [OptimisticLocking(false), Persistent("PrintJobsDetailsView")]
    public class PrintJob : XPLiteObject
    {
        #region Public Properties

        #region Lookup Tables

        #region Current Job Status

        /// <summary>
        /// Backing fields for the status lookup; unlike every other lookup pair, their properties
        /// hand these values back unchanged, nulls included, which CurrentJobStatus has to cope
        /// with.
        /// </summary>
        private string fCurrentJobStatusResourceName;
        private string fCurrentJobStateFallbackValue;

        #endregion // Current Job Status

        #region Format Path

        /// <summary>
        /// Raw format path from the FormatPath column; FormatPathOriginal turns null into empty,
        /// and FormatPath wraps it in database wording when the format was loaded from a blob.
        /// </summary>
        private string fFormatPath;

        #endregion // Format Path

        #region Created Time

        /// <summary>
        /// Raw numeric creation time; the public CreatedTime property is the formatted string
        /// derived from this value, so the long itself lives behind CreatedTimeNonFormatted.
        /// </summary>
        private long fCreatedTime;

        #endregion // Created Time

        #endregion // Lookup Tables

        #region PrintJob Table

        #region Primary Keys

        /// <summary>
        /// Key value; GetPrintJob looks rows up by it, and Key(true) on PrintJobID makes XPO treat
        /// it as generated by the store.
        /// </summary>
        private int fPrintJobID;

        #endregion // Primary Keys

        #region Foreign Keys

        /// <summary>
        /// Status ID from the row; it plays no part in the status text, which comes from the
        /// resource key and fallback alone.
        /// </summary>
        private int fCurrentJobStatusID;

        #endregion // Foreign Keys

        #region Format Information

        /// <summary>
        /// Read by two members: FormatBlobUsedNonLocalized, which also writes it, and FormatPath,
        /// which reads the field directly to choose its wording.
        /// </summary>
        private bool fFormatBlobUsed;

        #endregion // Format Information

        #region Database Format Information

        /// <summary>
        /// Format name and revision; the name getter maps null to empty, the revision is returned
        /// as stored.
        /// </summary>
        private string fFormatName;
        private int fRevision;

        #endregion // Database Format Information

        #region PrintJob Information

        /// <summary>
        /// Copy, label and page counts plus label geometry, all stored and returned as read with no
        /// range checks and no relation enforced between them.
        /// </summary>
        private int fIdenticalCopies;
        private int fSerializedCopies;
        private int fTotalLabels;
        private int fTotalPages;
        private int fLabelWidth;
        private int fLabelHeight;
        /// <summary>
        /// Rows and columns are held as short, so the accepted range is -32768 to 32767, narrower
        /// than the int counts around them.
        /// </summary>
        private short fLabelRows;
        private short fLabelColumns;
        /// <summary>
        /// Text fields whose getters never return null: JobName and Version give empty, CommandLine
        /// gives the none text.
        /// </summary>
        private string fJobName;
        private string fCommandLine;
        private string fVersion;
        /// <summary>
        /// Numeric version parts; only VersionBuild feeds VersionDescription, while major and minor
        /// are exposed as they are.
        /// </summary>
        private int fVersionMajor;
        private int fVersionMinor;
        private int fVersionBuild;
        /// <summary>
        /// Timestamps kept as longs and exposed raw, unlike fCreatedTime, which also has a
        /// formatted display property.
        /// </summary>
        private long fCreatedTimeUTC;
        private long fCurrentJobStatusTime;
        private long fCurrentJobStatusUTC;

        #endregion // PrintJob Information

        #region User Information

        /// <summary>
        /// Server, format and file name identifiers are hidden from XML by XmlIgnore on their
        /// properties, while the names beside them are serialized with null mapped to empty.
        /// </summary>
        private int fServerID;
        private string fServerName;
        private string fDomain;
        private string fUserName;
        private int fFormatID;
        private int fFileNameID;
        private int fBaseFileNameID;
        /// <summary>
        /// Held as DateTime; the string property FormatModifiedDateTime formats it, and an unset
        /// value is DateTime.MinValue.
        /// </summary>
        private DateTime fFormatModifiedDateTime;

        #endregion // User Information

        #region Printer Information

        /// <summary>
        /// Printer details; the ID is an int and the text fields read as empty when null, except
        /// the comment, which reads as the none text.
        /// </summary>
        private int fPrinterID;
        private string fPrinterName;
        private string fPrinterModel;
        private string fPrinterComment;
        private string fPrinterPort;

        #endregion // Printer Information

        #region Printer Settings

        /// <summary>
        /// Printer setting flags; each one has a bool NonLocalized property bound to its column and
        /// a string property of the column's name that reads as yes or no.
        /// </summary>
        private bool fAllowFormatCaching;
        private bool fAllowGraphicCaching;
        private bool fAllowSerialization;
        private bool fAllowStaticGraphics;
        private bool fAllowStaticObjects;
        private bool fAllowVariableDataOptimization;
        private bool fWarnWhenUsingTrueTypeFonts;

        #endregion // Printer Settings

        #region Media Handling Settings

        /// <summary>
        /// Item name read as the none text when null or empty; the ignore-case flag follows the
        /// same bool plus yes/no pattern as the printer settings.
        /// </summary>
        private string fMediaHandlingItemName;
        private bool fMediaHandlingIgnoreCase;

        #endregion // Media Handling Settings

        #region Print Setup

        /// <summary>
        /// Print setup flags plus the print-to-file name and spooler ID; the flags are all written
        /// through SetPropertyValue, the ID by plain assignment.
        /// </summary>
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

        #endregion // Print Setup

        #region Statistics

        /// <summary>
        /// Label count column, exposed as a plain int.
        /// </summary>
        private int fMediaHandlingNumberLabels;

        #endregion // Statistics

        #region Show all, from lookup table

        #region True Type Text

        /// <summary>
        /// Lookup fields: an ID from the row, a resource key for BtStrings and fallback text shown
        /// when the key resolves to nothing; each region below repeats this set of three fields.
        /// </summary>
        private int fTrueTypeTextID;
        private string fTrueTypeTextResourceName;
        private string fTrueTypeTextFallbackValue;

        #endregion // True Type Text

        #region Unsupported 1D BarCodes

        private int fUnsupported1DBarCodesID;
        private string fUnsupported1DResourceName;
        private string fUnsupported1DFallbackValue;

        #endregion // Unsupported 1D BarCodes

        #region Unsupported 2D BarCodes

        private int fUnsupported2DBarCodesID;
        private string fUnsupported2DResourceName;
        private string fUnsupported2DFallbackValue;

        #endregion // Unsupported 2D BarCodes

        #region Lines

        private int fLinesID;
        private string fLinesResourceName;
        private string fLinesFallbackValue;

        #endregion // Lines

        #region Boxes

        private int fBoxesID;
        private string fBoxesResourceName;
        private string fBoxesFallbackValue;

        #endregion // Boxes

        #region Ellipsis

        private int fEllipsesID;
        private string fEllipsesResourceName;
        private string fEllipsesFallbackValue;

        #endregion // Ellipsis

        #region Action

        /// <summary>
        /// The ID of this set is named MediaHandlingAction and its display property is Action,
        /// while the key and fallback carry the Action prefix.
        /// </summary>
        private int fMediaHandlingAction;
        private string fActionResourceName;
        private string fActionFallbackValue;

        #endregion // Action

        #region People

        #region Item Type

        /// <summary>
        /// Item type set; the ID is MediaHandlingItemType while the key, fallback and display
        /// property use the DataItemType name.
        /// </summary>
        private int fMediaHandlingItemType;
        private string fDataItemTypeResourceName;
        private string fDataItemTypeFallbackValue;

        #endregion // Item Type

        #region Occurrence

        /// <summary>
        /// Occurrence set; the ID is MediaHandlingOccurrence and the text comes out of Occurrence.
        /// </summary>
        private int fMediaHandlingOccurrence;
        private string fOccurrenceResourceName;
        private string fOccurrenceFallbackValue;

        #endregion // Occurrence

        #endregion // People

        #endregion // Show all, from lookup table

        #endregion // PrintJob Table

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Get a <see cref="PrintJob"/>.
        /// </summary>
        /// <param name="printJobID">The ID of the <see cref="PrintJob"/>.</param>
        /// <param name="connection">The <see cref="XpoDatabaseConnection"/> to use.</param>
        /// <returns>The <see cref="PrintJob"/>. Null if it was not found.</returns>
        public static PrintJob GetPrintJob(int printJobID, XpoDatabaseConnection connection)
        {
            // Every exception from the lookup is swallowed, so null covers both a missing row and
            // a failed query and callers can't tell the two apart.
            try
            {
                // The key is matched against PrintJobID; the helper decides which session is used
                // to load the object.
                return XpoCollectionUtility.GetObjectByKey<PrintJob>(printJobID);
            }
            catch
            {
                // Exception details are dropped here; nothing is logged or rethrown.
                return null;
            }
        }

        #region Version

        /// <summary>
        /// Not a column; the empty setter makes the property read-write so XmlSerializer includes
        /// the computed text, and any assigned value is ignored.
        /// </summary>
        [NonPersistent]
        public string VersionDescription
        {
            // Joins Version and the build number, e.g. Version "10.1" with VersionBuild 2834 gives
            // "10.1.2834"; a null Version reads as empty, so the result would be ".2834".
            get { return Version + "." + VersionBuild; }
            set { }
        }

        #endregion // Version

        #region Xsl constants

        /// <summary>
        /// The XSL format for the overview page of a conforming job.
        /// </summary>
        [NonPersistent]
        public string XslPrintJobOverview
        {
            // Each Xsl property returns a fixed BtStrings resource regardless of the row, so every
            // serialized job carries the same stylesheet texts next to its own data.
            get { return BtStrings.IDS_XSL_PRINT_JOB_OVERVIEW; }
            set { }
        }

        /// <summary>
        /// The XSL format for the summary page of a conforming job.
        /// </summary>
        [NonPersistent]
        public string XslSummary
        {
            // Same pattern as the other Xsl properties: constant resource text, not persisted,
            // with an empty setter so serialization picks it up.
            get { return BtStrings.IDS_XSL_SUMMARY; }
            set { }
        }

        /// <summary>
        /// The XSL format for the label format details.
        /// </summary>
        [NonPersistent]
        public string XslLabelFormatDetails
        {
            get { return BtStrings.IDS_XSL_LABEL_FORMAT_DETAILS; }
            set { }
        }

        /// <summary>
        /// The XSL format for the printer details.
        /// </summary>
        [NonPersistent]
        public string XslPrinterDetails
        {
            get { return BtStrings.IDS_XSL_PRINTER_DETAILS; }
            set { }
        }

        /// <summary>
        /// The XSL format for the selected print job details.
        /// </summary>
        [NonPersistent]
        public string XslSelectedPrintJobDetails
        {
            get { return BtStrings.IDS_XSL_SELECTED_PRINT_JOB_DETAILS; }
            set { }
        }

        /// <summary>
        /// The XSL format for the BtApp settings.
        /// </summary>
        [NonPersistent]
        public string XslBtAppSettings
        {
            get { return BtStrings.IDS_XSL_BTAPP_SETTINGS; }
            set { }
        }

        /// <summary>
        /// The XSL format for the performance options page of a conforming job.
        /// </summary>
        [NonPersistent]
        public string XslPerformanceOptions
        {
            get { return BtStrings.IDS_XSL_PERFORMANCE_OPTIONS; }
            set { }
        }

        /// <summary>
        /// The XSL format for the page setup page of a conforming job.
        /// </summary>
        [NonPersistent]
        public string XslPageSetup
        {
            get { return BtStrings.IDS_XSL_PAGE_SETUP; }
            set { }
        }

        /// <summary>
        /// The XSL format for the object print methods page of a conforming job.
        /// </summary>
        [NonPersistent]
        public string XslObjectPrintMethods
        {
            get { return BtStrings.IDS_XSL_OBJECT_PRINT_METHODS; }
            set { }
        }

        /// <summary>
        /// The XSL format for the media handling options page of a conforming job.
        /// </summary>
        [NonPersistent]
        public string XslMediaHandlingOptions
        {
            get { return BtStrings.IDS_XSL_MEDIA_HANDLING_OPTIONS; }
            set { }
        }

        /// <summary>
        /// The XSL format for the print setup options page of a conforming job.
        /// </summary>
        [NonPersistent]
        public string XslPrintSetupOptions
        {
            get { return BtStrings.IDS_XSL_PRINT_SETUP_OPTIONS; }
            // Last of the Xsl properties; like the others it follows BtStrings' current culture
            // and ignores assignment.
            set { }
        }

        #endregion // Xsl constants

        #region Current Job Status

        /// <summary>
        /// The current state of the <see cref="PrintJob"/>.
        /// </summary>
        [NonPersistent]
        public string CurrentJobStatus
        {
            get
            {
                // The try is needed because CurrentJobStatusResourceName returns its field
                // unchanged, so a null key makes GetString throw ArgumentNullException, which the
                // catch turns into the fallback.
                try
                {
                    // Looks the key up under BtStrings.Culture; when that culture is null,
                    // ResourceManager uses the current UI culture.
                    string text = BtStrings.ResourceManager.GetString(CurrentJobStatusResourceName,
                        BtStrings.Culture);
                    // A key with no matching resource returns null and selects the fallback, e.g.
                    // an unknown key with fallback "Done" yields "Done".
                    return text == null ? CurrentJobStateFallbackValue : text;
                }
                catch
                {
                    // The fallback getter also returns its raw field, so this property returns
                    // null when the key lookup fails and no fallback text was stored.
                    return CurrentJobStateFallbackValue;
                }
            }
            // Assignments are discarded; the displayed status changes only through the resource
            // name or fallback properties.
            set { }
        }

        /// <summary>
        /// Plain wrapper with no null substitution, unlike the other ResourceName properties, which
        /// read null as empty.
        /// </summary>
        public string CurrentJobStatusResourceName
        {
            get
            {
                return fCurrentJobStatusResourceName;
            }
            set
            {
                fCurrentJobStatusResourceName = value;
            }
        }

        /// <summary>
        /// Returned as stored, so null passes straight through to CurrentJobStatus.
        /// </summary>
        public string CurrentJobStateFallbackValue
        {
            get
            {
                return fCurrentJobStateFallbackValue;
            }
            set
            {
                fCurrentJobStateFallbackValue = value;
            }
        }

        #endregion // Current Job Status

        #region Format Path

        /// <summary>
        /// Takes the FormatPath column so the name FormatPath is free for the display string; null
        /// reads back as empty.
        /// </summary>
        [Persistent("FormatPath")]
        public string FormatPathOriginal
        {
            get { return fFormatPath == null ? "" : fFormatPath; }
            set { fFormatPath = value; }
        }

        /// <summary>
        /// The <see cref="FormatBlobUsed"/> information.
        /// </summary>
        [NonPersistent]
        public string FormatPath
        {
            get
            {
                // Uses the backing field rather than FormatBlobUsedNonLocalized; both see the same
                // value.
                if(fFormatBlobUsed)
                {
                    // Wraps the stored path, e.g. C:\Labels\Ship.btw becomes the database text, a
                    // space, then the originally text and 'C:\Labels\Ship.btw' in parentheses; an
                    // empty path still produces the wrapper with ''.
                    return BtStrings.IDS_DATABASE + " (" + BtStrings.IDS_ORIGINALLY + @" '" + FormatPathOriginal + @"')";
                }
                else
                    return FormatPathOriginal;
            }
            // Ignores assignment; the path is changed through FormatPathOriginal.
            set { }
        }

        #endregion // Format Path

        #region Format Modified Date & Time

        [NonPersistent]
        public string FormatModifiedDateTime
        {
            // Formats the stored DateTime with the pattern returned by
            // DxGridUtility.GetDateTimeFormat; an unset value formats as DateTime.MinValue.
            get { return FormatModifiedDateTimeNonLocalized.ToString(DxGridUtility.GetDateTimeFormat()); }
            set { }
        }

        #endregion // Format Modified Date & Time

        #region Action

        [NonPersistent]
        public string Action
        {
            get
            {
                try
                {
                    // Same lookup and fallback as CurrentJobStatus, but ActionResourceName and
                    // ActionFallbackValue never return null, so the worst result is an empty
                    // string.
                    string text = BtStrings.ResourceManager.GetString(ActionResourceName,
                        BtStrings.Culture);
                    return text == null ? ActionFallbackValue : text;
                }
                catch
                {
                    // Covers failures of the resource lookup itself, such as a
                    // MissingManifestResourceException, as well as bad keys.
                    return ActionFallbackValue;
                }
            }
            set { }
        }

        #endregion // Action

        #region True Type Text

        [NonPersistent]
        public string TrueTypeText
        {
            get
            {
                try
                {
                    // Only the resource key and fallback decide the text; TrueTypeTextID is not
                    // consulted.
                    string text = BtStrings.ResourceManager.GetString(TrueTypeTextResourceName,
                        BtStrings.Culture);
                    return text == null ? TrueTypeTextFallbackValue : text;
                }
                catch
                {
                    // Fallback is returned on any exception, so a broken resource set still shows
                    // the stored text.
                    return TrueTypeTextFallbackValue;
                }
            }
            set { }
        }

        #endregion // True Type Text

        #region Unsupported 1D BarCodes

        [NonPersistent]
        public string Unsupported1DBarCodes
        {
            get
            {
                try
                {
                    // Resolves the key from Unsupported1DResourceName; the ID lives in
                    // Unsupported1DBarCodesID and is not used for the text.
                    string text = BtStrings.ResourceManager.GetString(Unsupported1DResourceName,
                        BtStrings.Culture);
                    return text == null ? Unsupported1DFallbackValue : text;
                }
                catch
                {
                    return Unsupported1DFallbackValue;
                }
            }
            set { }
        }

        #endregion // Unsupported 1D BarCodes

        #region Unsupported 2D BarCodes

        [NonPersistent]
        public string Unsupported2DBarCodes
        {
            get
            {
                try
                {
                    // Mirrors the 1D property using the 2D key and fallback.
                    string text = BtStrings.ResourceManager.GetString(Unsupported2DResourceName,
                        BtStrings.Culture);
                    return text == null ? Unsupported2DFallbackValue : text;
                }
                catch
                {
                    return Unsupported2DFallbackValue;
                }
            }
            set { }
        }

        #endregion // Unsupported 2D BarCodes
        
        #region Lines

        [NonPersistent]
        public string Lines
        {
            get
            {
                try
                {
                    // Key and fallback both read empty when null, so GetString is never handed a
                    // null key here.
                    string text = BtStrings.ResourceManager.GetString(LinesResourceName,
                        BtStrings.Culture);
                    return text == null ? LinesFallbackValue : text;
                }
                catch
                {
                    return LinesFallbackValue;
                }
            }
            set { }
        }

        #endregion // Lines

        #region Boxes

        [NonPersistent]
        public string Boxes
        {
            get
            {
                try
                {
                    // Boxes text follows the same rule: resource text when the key resolves,
                    // otherwise the stored fallback.
                    string text = BtStrings.ResourceManager.GetString(BoxesResourceName,
                        BtStrings.Culture);
                    return text == null ? BoxesFallbackValue : text;
                }
                catch
                {
                    return BoxesFallbackValue;
                }
            }
            set { }
        }

        #endregion // Boxes

        #region Ellipses

        [NonPersistent]
        public string Ellipses
        {
            get
            {
                try
                {
                    // Uses the Ellipses key and fallback, exposed under the region named Ellipsis.
                    string text = BtStrings.ResourceManager.GetString(EllipsesResourceName,
                        BtStrings.Culture);
                    return text == null ? EllipsesFallbackValue : text;
                }
                catch
                {
                    return EllipsesFallbackValue;
                }
            }
            set { }
        }

        #endregion // Ellipses

        #region Item Type

        [NonPersistent]
        public string DataItemType
        {
            get
            {
                try
                {
                    // Resolves DataItemTypeResourceName; the numeric item type in
                    // MediaHandlingItemType is not used.
                    string text = BtStrings.ResourceManager.GetString(DataItemTypeResourceName,
                        BtStrings.Culture);
                    return text == null ? DataItemTypeFallbackValue : text;
                }
                catch
                {
                    return DataItemTypeFallbackValue;
                }
            }
            set { }
        }

        #endregion // Item Type

        #region Occurrence

        [NonPersistent]
        public string Occurrence
        {
            get
            {
                try
                {
                    // Last of the lookup display properties; like the others, it ignores
                    // assignment.
                    string text = BtStrings.ResourceManager.GetString(OccurrenceResourceName,
                        BtStrings.Culture);
                    return text == null ? OccurrenceFallbackValue : text;
                }
                catch
                {
                    return OccurrenceFallbackValue;
                }
            }
            set { }
        }

        #endregion // Occurrence
        
        #region Timestamps

        #region CreatedTime

        [NonPersistent]
        public string CreatedTime
        {
            // Hands the raw long to DxGridUtility.ConvertTicksToDateTime, which produces the
            // display string, so formatting rules live in that helper.
            get { return DxGridUtility.ConvertTicksToDateTime(CreatedTimeNonFormatted); }
            set { }
        }

        /// <summary>
        /// <see cref="CreatedTime"/> non formatted.
        /// </summary>
        [XmlIgnore]
        [Persistent("CreatedTime")]
        public long CreatedTimeNonFormatted
        {
            get
            {
                // Takes the CreatedTime column so the display property can reuse the name;
                // XmlIgnore keeps the raw number out of serialized output.
                return fCreatedTime;
            }
            set
            {
                fCreatedTime = value;
            }
        }

        #endregion // CreatedTime

        #region CreatedTimeUTC

        /// <summary>
        /// <see cref="CreatedTimeUTC"/> non formatted.
        /// </summary>
        public long CreatedTimeUTC
        {
            get
            {
                // Serialized as a plain number, since it has no XmlIgnore and no formatted
                // counterpart.
                return fCreatedTimeUTC;
            }
            set
            {
                fCreatedTimeUTC = value;
            }
        }

        #endregion // CreatedTimeUTC

        #region CurrentJobStatusTime

        /// <summary>
        /// <see cref="CurrentJobStatusTime"/> non formatted.
        /// </summary>
        public long CurrentJobStatusTime
        {
            get
            {
                // Raw status time, serialized as is; no display conversion exists for it.
                return fCurrentJobStatusTime;
            }
            set
            {
                fCurrentJobStatusTime = value;
            }
        }

        #endregion // CurrentJobStatusTime

        #region CurrentJobStatusUTC

        /// <summary>
        /// <see cref="CurrentJobStatusUTC"/> non formatted.
        /// </summary>
        public long CurrentJobStatusUTC
        {
            get
            {
                // Raw UTC status time, paired with CurrentJobStatusTime and likewise unformatted.
                return fCurrentJobStatusUTC;
            }
            set
            {
                fCurrentJobStatusUTC = value;
            }
        }

        #endregion // CurrentJobStatusUTC

        #endregion // Timestamps

        #region Primary Key
        
        /// <summary>
        /// The ID of the <see cref="PrintJob"/>.
        /// </summary>
        [Key(true)]
        [XmlIgnore]
        public int PrintJobID
        {
            get
            {
                // Key(true) marks this as the generated key; XmlIgnore keeps it out of XML output.
                return fPrintJobID;
            }
            set
            {
                fPrintJobID = value;
            }
        }

        #endregion // Primary Key

        #region Foreign Keys

        [XmlIgnore]
        public int CurrentJobStatusID
        {
            get
            {
                // Raw status ID hidden from XML; readers see the resolved CurrentJobStatus text
                // instead.
                return fCurrentJobStatusID;
            }
            set
            {
                fCurrentJobStatusID = value;
            }
        }
        
        #endregion // Foreign Keys

        #region PrintJob format

        [Persistent("FormatBlobUsed")]
        [XmlIgnore]
        public bool FormatBlobUsedNonLocalized
        {
            // Takes the FormatBlobUsed column so FormatBlobUsed can hold yes/no text.
            get { return fFormatBlobUsed; }
            // SetPropertyValue stores the value and reports the change to XPO under the name
            // "FormatBlobUsed"; setters that assign fields directly raise no such notification.
            set { SetPropertyValue<bool>("FormatBlobUsed", ref fFormatBlobUsed, value); }
        }

        /// <summary>
        /// Indicates whether the format information came from a file or the database.
        /// </summary>
        [NonPersistent]
        public string FormatBlobUsed
        {
            // True gives IDS_YES and false gives IDS_NO, both read from BtStrings in its current
            // culture.
            get { return (FormatBlobUsedNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        #endregion // PrintJob format

        #region Format information (used by database)

        public string FormatName
        {
            get
            {
                // Null reads as empty, so the name shown and serialized is never null.
                return fFormatName == null ? "" : fFormatName;
            }
            set
            {
                fFormatName = value;
            }
        }

        public int Revision
        {
            get
            {
                // Revision is returned as stored; it has no XmlIgnore, so it is serialized.
                return fRevision;
            }
            set
            {
                fRevision = value;
            }
        }

        #endregion // Format information (used by database)

        #region PrintJob information

        public int IdenticalCopies
        {
            get
            {
                // Counts are returned unchanged; nothing here checks that identical copies,
                // serialized copies, labels and pages agree.
                return fIdenticalCopies;
            }
            set
            {
                fIdenticalCopies = value;
            }
        }

        public int SerializedCopies
        {
            get
            {
                return fSerializedCopies;
            }
            set
            {
                fSerializedCopies = value;
            }
        }

        public int TotalLabels
        {
            get
            {
                return fTotalLabels;
            }
            set
            {
                fTotalLabels = value;
            }
        }

        public int TotalPages
        {
            get
            {
                return fTotalPages;
            }
            set
            {
                fTotalPages = value;
            }
        }

        public int LabelWidth
        {
            get
            {
                return fLabelWidth;
            }
            set
            {
                fLabelWidth = value;
            }
        }

        public int LabelHeight
        {
            get
            {
                return fLabelHeight;
            }
            set
            {
                fLabelHeight = value;
            }
        }

        public short LabelRows
        {
            get
            {
                // Short values come back as stored; conversions to int elsewhere widen them
                // without loss.
                return fLabelRows;
            }
            set
            {
                fLabelRows = value;
            }
        }

        public short LabelColumns
        {
            get
            {
                return fLabelColumns;
            }
            set
            {
                fLabelColumns = value;
            }
        }

        public string JobName
        {
            // Null becomes empty, like the other plain name strings.
            get { return fJobName == null ? "" : fJobName; }
            set { fJobName = value; }
        }

        public string CommandLine
        {
            // Null and empty both read as the none text; copying this value back through the
            // setter would store that text in place of the empty value.
            get { return fCommandLine == null ? BtStrings.IDS_NONE : fCommandLine == "" ? BtStrings.IDS_NONE : fCommandLine; }
            set { fCommandLine = value; }
        }

        public string Version
        {
            // Null becomes empty, which also feeds VersionDescription.
            get { return fVersion == null ? "" : fVersion; }
            set { fVersion = value; }
        }

        public int VersionMajor
        {
            get { return fVersionMajor; }
            set { fVersionMajor = value; }
        }

        public int VersionMinor
        {
            get { return fVersionMinor; }
            set { fVersionMinor = value; }
        }

        public int VersionBuild
        {
            get { return fVersionBuild; }
            set { fVersionBuild = value; }
        }

        #endregion // PrintJob information

        #region User information

        [XmlIgnore]
        public int ServerID
        {
            // Identifier fields in this region carry XmlIgnore; the readable server, domain and
            // user names are serialized.
            get { return fServerID; }
            set { fServerID = value; }
        }

        public string ServerName
        {
            // Null maps to empty, as for Domain and UserName below.
            get { return fServerName == null ? "" : fServerName; }
            set { fServerName = value; }
        }

        public string Domain
        {
            get { return fDomain == null ? "" : fDomain; }
            set { fDomain = value; }
        }

        public string UserName
        {
            get { return fUserName == null ? "" : fUserName; }
            set { fUserName = value; }
        }

        [XmlIgnore]
        public int FormatID
        {
            get { return fFormatID; }
            set { fFormatID = value; }
        }

        [XmlIgnore]
        public int FileNameID
        {
            get { return fFileNameID; }
            set { fFileNameID = value; }
        }

        [XmlIgnore]
        public int BaseFileNameID
        {
            get { return fBaseFileNameID; }
            set { fBaseFileNameID = value; }
        }

        /// <summary>
        /// The ModifiedDateTime of the format file when the PrintJob was completed.
        /// </summary>
        [Persistent("FormatModifiedDateTime")]
        [XmlIgnore]
        public DateTime FormatModifiedDateTimeNonLocalized
        {
            get
            {
                // Takes the FormatModifiedDateTime column so the string property of that name can
                // format it.
                return fFormatModifiedDateTime;
            }
            set
            {
                fFormatModifiedDateTime = value;
            }
        }

        #endregion // User information

        #region Printer information
        
        public int PrinterID
        {
            get
            {
                // Unlike the other IDs, PrinterID has no XmlIgnore, so it appears in serialized
                // output.
                return fPrinterID;
            }
            set
            {
                fPrinterID = value;
            }
        }

        public string PrinterName
        {
            get
            {
                // Null reads as empty, as does PrinterModel below.
                return fPrinterName == null ? "" : fPrinterName;
            }
            set
            {
                fPrinterName = value;
            }
        }

        public string PrinterModel
        {
            get
            {
                return fPrinterModel == null ? "" : fPrinterModel;
            }
            set
            {
                fPrinterModel = value;
            }
        }

        public string PrinterComment
        {
            // Same none substitution as CommandLine: null or empty comments read as IDS_NONE.
            get { return fPrinterComment == null ? BtStrings.IDS_NONE : fPrinterComment == "" ? BtStrings.IDS_NONE : fPrinterComment; }
            set { fPrinterComment = value; }
        }

        public string PrinterPort
        {
            // Null reads as empty rather than the none text.
            get { return fPrinterPort == null ? "" : fPrinterPort; }
            set { fPrinterPort = value; }
        }

        #endregion // Printer information

        #region Printer Settings

        [Persistent("AllowFormatCaching")]
        [XmlIgnore]
        public bool AllowFormatCachingNonLocalized
        {
            get
            {
                // The NonLocalized suffix marks the bool XPO fills; the matching string property
                // turns it into yes/no text.
                return fAllowFormatCaching;
            }
            set
            {
                // Plain assignment: changes here do not go through SetPropertyValue, unlike
                // AllowVariableDataOptimization and the print setup flags.
                fAllowFormatCaching = value;
            }
        }

        [NonPersistent]
        public string AllowFormatCaching
        {
            // Text follows BtStrings' current culture each time it is read.
            get { return (AllowFormatCachingNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        [Persistent("AllowGraphicCaching")]
        [XmlIgnore]
        public bool AllowGraphicCachingNonLocalized
        {
            get
            {
                return fAllowGraphicCaching;
            }
            set
            {
                // Direct assignment, like the other caching and static-object flags.
                fAllowGraphicCaching = value;
            }
        }

        [NonPersistent]
        public string AllowGraphicCaching
        {
            get { return (AllowGraphicCachingNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }


        [Persistent("AllowSerialization")]
        [XmlIgnore]
        public bool AllowSerializationNonLocalized
        {
            get
            {
                return fAllowSerialization;
            }
            set
            {
                // Same column-to-bool pairing as the caching flags.
                fAllowSerialization = value;
            }
        }

        [NonPersistent]
        public string AllowSerialization
        {
            get { return (AllowSerializationNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }


        [Persistent("AllowStaticGraphics")]
        [XmlIgnore]
        public bool AllowStaticGraphicsNonLocalized
        {
            // Raw bool for AllowStaticGraphics, assigned directly.
            get { return fAllowStaticGraphics; }
            set { fAllowStaticGraphics = value; }
        }

        [NonPersistent]
        public string AllowStaticGraphics
        {
            get { return (AllowStaticGraphicsNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }


        [Persistent("AllowStaticObjects")]
        [XmlIgnore]
        public bool AllowStaticObjectsNonLocalized
        {
            // Raw bool for AllowStaticObjects, assigned directly.
            get { return fAllowStaticObjects; }
            set { fAllowStaticObjects = value; }
        }

        [NonPersistent]
        public string AllowStaticObjects
        {
            get { return (AllowStaticObjectsNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        [Persistent("AllowVariableDataOptimization")]
        [XmlIgnore]
        public bool AllowVariableDataOptimizationNonLocalized
        {
            get { return fAllowVariableDataOptimization; }
            // From here on the flag setters report changes through SetPropertyValue, using the
            // column name.
            set { SetPropertyValue<bool>("AllowVariableDataOptimization", ref fAllowVariableDataOptimization, value); }
        }

        [NonPersistent]
        public string AllowVariableDataOptimization
        {
            get { return (AllowVariableDataOptimizationNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        [Persistent("WarnWhenUsingTrueTypeFonts")]
        [XmlIgnore]
        public bool WarnWhenUsingTrueTypeFontsNonLocalized
        {
            get { return fWarnWhenUsingTrueTypeFonts; }
            // Reported under "WarnWhenUsingTrueTypeFonts", the same name as its column and display
            // property.
            set { SetPropertyValue<bool>("WarnWhenUsingTrueTypeFonts", ref fWarnWhenUsingTrueTypeFonts, value); }
        }

        [NonPersistent]
        public string WarnWhenUsingTrueTypeFonts
        {
            get { return (WarnWhenUsingTrueTypeFontsNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        #endregion // Printer Settings

        #region Media Handling Settings

        public string MediaHandlingItemName
        {
            // Null or empty item name reads as the none text.
            get { return fMediaHandlingItemName == null ? BtStrings.IDS_NONE : fMediaHandlingItemName == "" ? BtStrings.IDS_NONE : fMediaHandlingItemName; }
            set { fMediaHandlingItemName = value; }
        }

        [Persistent("MediaHandlingIgnoreCase")]
        [XmlIgnore]
        public bool MediaHandlingIgnoreCaseNonLocalized
        {
            get { return fMediaHandlingIgnoreCase; }
            // Change reported to XPO under the column name.
            set { SetPropertyValue<bool>("MediaHandlingIgnoreCase", ref fMediaHandlingIgnoreCase, value); }
        }

        [NonPersistent]
        public string MediaHandlingIgnoreCase
        {
            get { return (MediaHandlingIgnoreCaseNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        #endregion // Media Handling Settings

        #region Print Setup

        [Persistent("LogPrintJob")]
        [XmlIgnore]
        public bool LogPrintJobNonLocalized
        {
            get
            {
                return fLogPrintJob;
            }
            set
            {
                // Change reported to XPO under "LogPrintJob".
                SetPropertyValue<bool>("LogPrintJob", ref fLogPrintJob, value);
            }
        }

        [NonPersistent]
        public string LogPrintJob
        {
            get { return (LogPrintJobNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        [Persistent("AutoPrintAgain")]
        [XmlIgnore]
        public bool AutoPrintAgainNonLocalized
        {
            get { return fAutoPrintAgain; }
            // Each print setup flag pairs a change-reporting bool setter with a yes/no display
            // property.
            set { SetPropertyValue<bool>("AutoPrintAgain", ref fAutoPrintAgain, value); }
        }

        [NonPersistent]
        public string AutoPrintAgain
        {
            get { return (AutoPrintAgainNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        [Persistent("EnablePrinterCodeModifier")]
        [XmlIgnore]
        public bool EnablePrinterCodeModifierNonLocalized
        {
            get { return fEnablePrinterCodeModifier; }
            set { SetPropertyValue<bool>("EnablePrinterCodeModifier", ref fEnablePrinterCodeModifier, value); }
        }

        [NonPersistent]
        public string EnablePrinterCodeModifier
        {
            get { return (EnablePrinterCodeModifierNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        [Persistent("PrintToFile")]
        [XmlIgnore]
        public bool PrintToFileNonLocalized
        {
            get { return fPrintToFile; }
            set { SetPropertyValue<bool>("PrintToFile", ref fPrintToFile, value); }
        }

        [NonPersistent]
        public string PrintToFile
        {
            get { return (PrintToFileNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        [Persistent("PrintOnBothSides")]
        [XmlIgnore]
        public bool PrintOnBothSidesNonLocalized
        {
            get { return fPrintOnBothSides; }
            set { SetPropertyValue<bool>("PrintOnBothSides", ref fPrintOnBothSides, value); }
        }

        [NonPersistent]
        public string PrintOnBothSides
        {
            get { return (PrintOnBothSidesNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        [Persistent("PrintToFileFilename")]
        [XmlIgnore]
        public string PrintToFileFilenameDb
        {
            get
            {
                // Returns the raw column value, null included; PrintToFileFilename handles the
                // display substitution.
                return fPrintToFileFilename;
            }
            set
            {
                // Change reported under the column name "PrintToFileFilename".
                SetPropertyValue<string>("PrintToFileFilename", ref fPrintToFileFilename, value);
            }
        }

        [NonPersistent]
        public string PrintToFileFilename
        {
            // IsNullOrEmpty covers both cases, e.g. "" gives IDS_NONE while "out.prn" is returned
            // as is.
            get { return (String.IsNullOrEmpty(PrintToFileFilenameDb) ? BtStrings.IDS_NONE : PrintToFileFilenameDb); }
            set { }
        }

        [Persistent("ShowPrinterCode")]
        [XmlIgnore]
        public bool ShowPrinterCodeNonLocalized
        {
            get { return fShowPrinterCode; }
            set { SetPropertyValue<bool>("ShowPrinterCode", ref fShowPrinterCode, value); }
        }

        [NonPersistent]
        public string ShowPrinterCode
        {
            get { return (ShowPrinterCodeNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        [Persistent("EnablePrompting")]
        [XmlIgnore]
        public bool EnablePromptingNonLocalized
        {
            get { return fEnablePrompting; }
            set { SetPropertyValue<bool>("EnablePrompting", ref fEnablePrompting, value); }
        }

        [NonPersistent]
        public string EnablePrompting
        {
            get { return (EnablePromptingNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        [XmlIgnore]
        public int SpoolerID
        {
            get
            {
                // Spooler ID is hidden from XML by its XmlIgnore.
                return fSpoolerID;
            }
            set
            {
                fSpoolerID = value;
            }
        }

        [Persistent("RefreshDatabases")]
        [XmlIgnore]
        public bool RefreshDatabasesNonLocalized
        {
            get { return fRefreshDatabases; }
            // Change reported to XPO under "RefreshDatabases".
            set { SetPropertyValue<bool>("RefreshDatabases", ref fRefreshDatabases, value); }
        }

        [NonPersistent]
        public string RefreshDatabases
        {
            get { return (RefreshDatabasesNonLocalized ? BtStrings.IDS_YES : BtStrings.IDS_NO); }
            set { }
        }

        #endregion // Print Setup

        #region Statistics

        public int MediaHandlingNumberLabels
        {
            get
            {
                // Count column, serialized as a plain number.
                return fMediaHandlingNumberLabels;
            }
            set
            {
                fMediaHandlingNumberLabels = value;
            }
        }

        #endregion // Statistics

        #region Show all, from lookup table

        #region True Type Text

        [XmlIgnore]
        public int TrueTypeTextID
        {
            get
            {
                // Lookup IDs and keys carry XmlIgnore; only the resolved TrueTypeText reaches XML.
                return fTrueTypeTextID;
            }
            set
            {
                fTrueTypeTextID = value;
            }
        }

        [XmlIgnore]
        public string TrueTypeTextResourceName
        {
            // Null becomes empty before TrueTypeText passes it to GetString, so the lookup never
            // sees a null key.
            get { return fTrueTypeTextResourceName == null ? "" : fTrueTypeTextResourceName; }
            set { fTrueTypeTextResourceName = value; }
        }

        [XmlIgnore]
        public string TrueTypeTextFallbackValue
        {
            // Empty rather than null when unset, so TrueTypeText yields empty text if neither
            // resource nor fallback exists.
            get { return fTrueTypeTextFallbackValue == null ? "" : fTrueTypeTextFallbackValue; }
            set { fTrueTypeTextFallbackValue = value; }
        }

        #endregion // True Type Text

        #region Unsupported 1D BarCodes

        [XmlIgnore]
        public int Unsupported1DBarCodesID
        {
            get
            {
                return fUnsupported1DBarCodesID;
            }
            set
            {
                fUnsupported1DBarCodesID = value;
            }
        }

        [XmlIgnore]
        public string Unsupported1DResourceName
        {
            // Key for Unsupported1DBarCodes; null reads as empty.
            get { return fUnsupported1DResourceName == null ? "" : fUnsupported1DResourceName; }
            set { fUnsupported1DResourceName = value; }
        }
        
        [XmlIgnore]
        public string Unsupported1DFallbackValue
        {
            // Fallback for Unsupported1DBarCodes; null reads as empty.
            get { return fUnsupported1DFallbackValue == null ? "" : fUnsupported1DFallbackValue; }
            set { fUnsupported1DFallbackValue = value; }
        }

        #endregion // Unsupported 1D BarCodes

        #region Unsupported 2D BarCodes

        [XmlIgnore]
        public int Unsupported2DBarCodesID
        {
            get
            {
                return fUnsupported2DBarCodesID;
            }
            set
            {
                fUnsupported2DBarCodesID = value;
            }
        }

        [XmlIgnore]
        public string Unsupported2DResourceName
        {
            // Key for Unsupported2DBarCodes with the same null handling.
            get { return fUnsupported2DResourceName == null ? "" : fUnsupported2DResourceName; }
            set { fUnsupported2DResourceName = value; }
        }

        [XmlIgnore]
        public string Unsupported2DFallbackValue
        {
            get { return fUnsupported2DFallbackValue == null ? "" : fUnsupported2DFallbackValue; }
            set { fUnsupported2DFallbackValue = value; }
        }

        #endregion // Unsupported 2D BarCodes
        
        #region Lines

        [XmlIgnore]
        public int LinesID
        {
            get
            {
                return fLinesID;
            }
            set
            {
                fLinesID = value;
            }
        }

        [XmlIgnore]
        public string LinesResourceName
        {
            // Key for Lines; null reads as empty.
            get { return fLinesResourceName == null ? "" : fLinesResourceName; }
            set { fLinesResourceName = value; }
        }

        [XmlIgnore]
        public string LinesFallbackValue
        {
            get { return fLinesFallbackValue == null ? "" : fLinesFallbackValue; }
            set { fLinesFallbackValue = value; }
        }

        #endregion // Lines

        #region Boxes

        [XmlIgnore]
        public int BoxesID
        {
            get
            {
                return fBoxesID;
            }
            set
            {
                fBoxesID = value;
            }
        }

        [XmlIgnore]
        public string BoxesResourceName
        {
            // Key for Boxes; null reads as empty.
            get { return fBoxesResourceName == null ? "" : fBoxesResourceName; }
            set { fBoxesResourceName = value; }
        }

        [XmlIgnore]
        public string BoxesFallbackValue
        {
            get { return fBoxesFallbackValue == null ? "" : fBoxesFallbackValue; }
            set { fBoxesFallbackValue = value; }
        }

        #endregion // Boxes

        #region Ellipsis

        [XmlIgnore]
        public int EllipsesID
        {
            get
            {
                return fEllipsesID;
            }
            set
            {
                fEllipsesID = value;
            }
        }

        [XmlIgnore]
        public string EllipsesResourceName
        {
            // Key for Ellipses; null reads as empty.
            get { return fEllipsesResourceName == null ? "" : fEllipsesResourceName; }
            set { fEllipsesResourceName = value; }
        }

        [XmlIgnore]
        public string EllipsesFallbackValue
        {
            get { return fEllipsesFallbackValue == null ? "" : fEllipsesFallbackValue; }
            set { fEllipsesFallbackValue = value; }
        }

        #endregion // Ellipsis

        #region Action

        [XmlIgnore]
        public int MediaHandlingAction
        {
            get
            {
                // Action ID, named after media handling; the text comes from ActionResourceName
                // and ActionFallbackValue.
                return fMediaHandlingAction;
            }
            set
            {
                fMediaHandlingAction = value;
            }
        }

        [XmlIgnore]
        public string ActionResourceName
        {
            get { return fActionResourceName == null ? "" : fActionResourceName; }
            set { fActionResourceName = value; }
        }

        [XmlIgnore]
        public string ActionFallbackValue
        {
            get { return fActionFallbackValue == null ? "" : fActionFallbackValue; }
            set { fActionFallbackValue = value; }
        }

        #endregion // Action

        #region People

        #region Item Type

        /// <summary>
        /// The type type of data item in the print job that caused the event.
        /// </summary>
        [XmlIgnore]
        public int MediaHandlingItemType
        {
            get
            {
                return fMediaHandlingItemType;
            }
            set
            {
                fMediaHandlingItemType = value;
            }
        }

        /// <summary>
        /// The type type of data item in the print job that caused the event.
        /// </summary>
        [XmlIgnore]
        public string DataItemTypeResourceName
        {
            // Key used by DataItemType; null maps to empty.
            get { return fDataItemTypeResourceName == null ? "" : fDataItemTypeResourceName; }
            set { fDataItemTypeResourceName = value; }
        }

        /// <summary>
        /// The type type of data item in the print job that caused the event.
        /// </summary>
        [XmlIgnore]
        public string DataItemTypeFallbackValue
        {
            // Fallback used by DataItemType when the key has no resource or the lookup throws.
            get { return fDataItemTypeFallbackValue == null ? "" : fDataItemTypeFallbackValue; }
            set { fDataItemTypeFallbackValue = value; }
        }

        #endregion // Item Type

        #region Occurrence

        [XmlIgnore]
        public int MediaHandlingOccurrence
        {
            get
            {
                return fMediaHandlingOccurrence;
            }
            set
            {
                fMediaHandlingOccurrence = value;
            }
        }

        [XmlIgnore]
        public string OccurrenceResourceName
        {
            // Key used by Occurrence; null maps to empty.
            get { return fOccurrenceResourceName == null ? "" : fOccurrenceResourceName; }
            set { fOccurrenceResourceName = value; }
        }

        [XmlIgnore]
        public string OccurrenceFallbackValue
        {
            get { return fOccurrenceFallbackValue == null ? "" : fOccurrenceFallbackValue; }
            set { fOccurrenceFallbackValue = value; }
        }

        #endregion // Occurrence

        #endregion // People

        #endregion // Show all, from lookup table

        #endregion // Public Methods

        #region constructors

        /// <summary>
        /// Constructor XPO uses when it creates or loads objects in a given session; passing a
        /// session keeps the object in that unit of work.
        /// </summary>
        public PrintJob(Session session) : base(session)
        {
        }

        /// <summary>
        /// Binds to Session.DefaultSession, so objects made this way share the default session and
        /// its data layer.
        /// </summary>
        public PrintJob() : base(Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            // XPO calls this for newly created objects, not ones loaded from the store; defaults
            // for new jobs would go after this base call.
            base.AfterConstruction();
        }

        #endregion // constructors
    }
}
