using System;
using System.Text;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;

using Seagull.BtSystem.BtStringResources;

namespace Seagull.DataViewer.DataAccess
{
    [PersistentAttribute("FormatsView")]
    public class LabelFormat : XPLiteObject
    {
        #region Members

        private int fFormatID;
        private Guid fFormatGUID;
        private string fFileName;
        private string fBaseFileName;
        private DateTime fModifiedDateTime;
        private int fChecksumAll;
        private int fChecksumPrintMethod;
        private int fChecksumPageSetup;
        private int fChecksumPCMActions;
        private int fChecksumPCMScript;
        private int fChecksumRegionalSettings;
        private int fBTVersion;
        private int fRevision;
        private bool fHasBlob;

        #endregion

        /// <summary>
        /// Builds lines of the form caption, colon, value; for Revision 3 it yields four lines:
        /// name, path, revision, last modified.
        /// </summary>
        public static string GetFormatTooltip(LabelFormat format)
        {
            // Any exception, for example a null format failing at format.BaseFileName, makes the
            // method return an empty string instead of propagating.
            try
            {
                StringBuilder tooltip = new StringBuilder();

                tooltip.Append(BtStrings.IDS_FORMATNAME);
                tooltip.Append(": ");
                tooltip.Append(format.BaseFileName);
                tooltip.Append("\r\n");
                tooltip.Append(BtStrings.IDS_FORMATPATH);
                tooltip.Append(": ");
                tooltip.Append(format.FileName);
                tooltip.Append("\r\n");
                // Only revision 0 omits the line; a negative revision such as -1 is still printed,
                // unlike RevisionString.
                if (format.Revision != 0)
                {
                    tooltip.Append(BtStrings.IDS_DOCUMENT_REVISION);
                    tooltip.Append(": ");
                    tooltip.Append(format.Revision.ToString());
                    tooltip.Append("\r\n");
                }
                tooltip.Append(BtStrings.IDS_LAST_MODIFIED);
                tooltip.Append(": ");
                // The "g" format gives the short date and short time in the current culture.
                tooltip.Append(format.ModifiedDateTime.ToString("g"));
                tooltip.Append("\r\n");

                return tooltip.ToString();
            }
            catch
            {
                return "";
            }
        }

        #region Properties

        [Key(true)]
        public int FormatID
        {
            get { return fFormatID; }
            set { fFormatID = value; }
        }

        public Guid FormatGUID
        {
            get { return fFormatGUID; }
            set { fFormatGUID = value; }
        }

        public string FileName
        {
            // A null file name is reported as an empty string; BaseFileName below does the same.
            get { if (fFileName == null) return "";
                return fFileName; }
            set { fFileName = value; }
        }

        public string BaseFileName
        {
            get { if (fBaseFileName == null) return "";
                return fBaseFileName; }
            set { fBaseFileName = value; }
        }

        public DateTime ModifiedDateTime
        {
            get { return fModifiedDateTime; }
            set { fModifiedDateTime = value; }
        }

        public int ChecksumAll
        {
            get { return fChecksumAll; }
            set { fChecksumAll = value; }
        }

        public int ChecksumPrintMethod
        {
            get { return fChecksumPrintMethod; }
            set { fChecksumPrintMethod = value; }
        }

        public int ChecksumPageSetup
        {
            get { return fChecksumPageSetup; }
            set { fChecksumPageSetup = value; }
        }

        public int ChecksumPCMActions
        {
            get { return fChecksumPCMActions; }
            set { fChecksumPCMActions = value; }
        }

        public int ChecksumPCMScript
        {
            get { return fChecksumPCMScript; }
            set { fChecksumPCMScript = value; }
        }

        public int ChecksumRegionalSettings
        {
            get { return fChecksumRegionalSettings; }
            set { fChecksumRegionalSettings = value; }
        }

        public int BTVersion
        {
            get { return fBTVersion; }
            set { fBTVersion = value; }
        }

        public int Revision
        {
            get { return fRevision; }
            set { fRevision = value; }
        }
        
        /// <summary>
        /// The alias lets XPO evaluate criteria and sorting on the Revision column, while the
        /// getter returns display text.
        /// </summary>
        [PersistentAlias("Revision")]
        public string RevisionString
        {
            get
            {
                // For example, 0 or -2 give Unknown and 7 gives "7".
                if (fRevision <= 0)
                {
                    return BtStrings.IDS_UNKNOWN;
                }

                return fRevision.ToString();
            }
        }

        public bool HasBlob
        {
            get { return fHasBlob; }
            set { fHasBlob = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Used by XPO when loading rows into a given session.
        /// </summary>
        public LabelFormat(Session session) : base(session) 
		{ 
		}

        /// <summary>
        /// Binds the object to XPO's default session.
        /// </summary>
        public LabelFormat() 
            : base(Session.DefaultSession) 
		{ 
		}

		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}

		#endregion
	}
}
