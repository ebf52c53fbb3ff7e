/*
 * Maps LabelDetailsView rows to per-label detail objects, which can also fill themselves from a
 * grid row through AbsorbRow. AbsorbRow reads the row's values as strings in a fixed column order
 * and parses them straight into the backing fields. Reprint is not persisted and AbsorbRow leaves
 * it alone, so it keeps whatever value a caller set.
 */
using Seagull.BtSystem.Support;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.BtSystem.UI;
using DevExpress.Xpo;
using Seagull.XpoDataAccess;
using Seagull.BtSystem;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// From Xpo LabelDetailsView table. 
    /// </summary>
    [PersistentAttribute("LabelDetailsView"), OptimisticLocking(false)]
    public class LabelDetails: XPLiteObject, ILabelDetails, IAbsorbGridRow
    {
        #region Fields
        private int fPrintedLabelID;
        private int fPrintJobID;
        private int fPageNumber;
        private int fPageLabelNumber;
        private int fJobLabelNumber;
        private bool fBack;
        private bool reprint;
        #endregion

        #region Properties
        [KeyAttribute(true)]
        public int PrintedLabelID
        {
            get { return fPrintedLabelID; }
            set { fPrintedLabelID = value; }
        }

        public int PrintJobID
        {
            get { return fPrintJobID; }
            set { fPrintJobID = value; }
        }

        public int PageNumber
        {
            get { return fPageNumber; }
            set { fPageNumber = value; }
        }

        public int PageLabelNumber
        {
            get { return fPageLabelNumber; }
            set { fPageLabelNumber = value; }
        }

        public int JobLabelNumber
        {
            get { return fJobLabelNumber; }
            set { fJobLabelNumber = value; }
        }

        public bool Back
        {
            get { return fBack; }
            set { fBack = value; }
        }

        /// <summary>
        /// Not mapped to any column, so XPO neither loads nor saves this flag.
        /// </summary>
        [NonPersistent]
        public bool Reprint
        {
            get { return reprint; }
            set { reprint = value; }
        }

        #endregion

        #region IAbsorbGridRow Members

        /// <summary>
        /// Expected order: PrintedLabelID, PrintJobID, PageNumber, PageLabelNumber, JobLabelNumber,
        /// Back. Each length check guards the next index, and fields parsed before a short row ends
        /// stay assigned. For example, four strings set the first four fields and then return false
        /// at index 4.
        /// </summary>
        public bool AbsorbRow(object theRow)
        {
            string[] strings;
            if (!DxGridUtility.ObjectToStrings(theRow, out strings))
            {
                return false;
            }

            int i = 0; // Not Blob field
            if (strings.Length <= i)
            {
                return false;
            }
            // A value that does not parse sets the field to 0, or to false for Back, without
            // failing the row.
            int.TryParse(strings[i++], out fPrintedLabelID);

            if (strings.Length <= i)
            {
                return false;
            }
            int.TryParse(strings[i++], out fPrintJobID);

            if (strings.Length <= i)
            {
                return false;
            }
            int.TryParse(strings[i++], out fPageNumber);

            if (strings.Length <= i)
            {
                return false;
            }
            int.TryParse(strings[i++], out fPageLabelNumber);

            if (strings.Length <= i)
            {
                return false;
            }
            int.TryParse(strings[i++], out fJobLabelNumber);

            if (strings.Length <= i)
            {
                return false;
            }
            // bool.TryParse accepts only "True" or "False" in any letter case, ignoring
            // surrounding white space, so "1" or "yes" yields false.
            bool.TryParse(strings[i++], out fBack);

            return true;
        }

        #endregion

        #region Construction
        public LabelDetails(Session session)
            : base(session)
        {
        }
        public LabelDetails()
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
