/*
 * Maps PrinterStatusView rows to status texts keyed by PrinterStatusID, and offers a static lookup
 * by that key through XpoCollectionUtility. Status is never returned as null.
 */
using DevExpress.Xpo;
using Seagull.XpoDataAccess;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// From Xpo PrinterStatusView table.
    /// </summary>
    [PersistentAttribute("PrinterStatusView"), OptimisticLocking(false)]
    public class PrinterStatus : XPLiteObject
    {
        #region Fields
        private int fPrinterStatusID;
        private string fStatus;
        #endregion

        #region Static Methods
        public static PrinterStatus GetPrinterStatus(int printerStatusID)
        {
            // Each call goes to GetObjectByKey, whose result decides what an unknown ID returns.
            // Nothing is cached here, unlike JobState.GetJobState.
            return XpoCollectionUtility.GetObjectByKey<PrinterStatus>(printerStatusID);
        }
        #endregion

        #region Properties
        [KeyAttribute(true)]
        public int PrinterStatusID
        {
            get { return fPrinterStatusID; }
            set { fPrinterStatusID = value; }
        }
        public string Status
        {
            get
            {
                // A null value yields "", and an empty value is returned as "" too, so callers can
                // compare against "" without a null check.
                if (fStatus == null)
                {
                    return "";
                }
                if (fStatus == "")
                {
                    return "";
                }
                return fStatus;
            }
            set { fStatus = value; }
        }
        #endregion

        #region Construction
        public PrinterStatus(Session session)
            : base(session)
        {
        }
        public PrinterStatus()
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
