/*
 * Maps PrintersView rows to printer objects and exposes them through ICacheObject<int>, with the
 * printer ID as the key and the name as the description. GetPrinterTooltip builds a multi-line
 * summary from localized field labels and the printer's values. PrinterDescription is an alias of
 * Name, so queries can filter or sort on it as if it were the Name column.
 */
using System.Text;
using DevExpress.Xpo;
using Seagull.BtSystem.BtStringResources;
using Seagull.XpoDataAccess;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// From Xpo PrintersView table.
    /// </summary>
    [PersistentAttribute("PrintersView"), OptimisticLocking(false)]
    public class Printer : XPLiteObject, ICacheObject<int>
    {
        #region Fields
        private int fPrinterID;
        private string fName;
        private string fModel;
        private string fComment;
        private string fPort;
        private string fHost;
        private long fComputerId;
        #endregion

        #region Static Methods
        /// <summary>
        /// Example: Name "P1", Model "M", Host "H", Port "LPT1" and Comment "" give four lines,
        /// each made of a label, a colon, a space and the value, ended by CRLF. The comment line is
        /// skipped only when Comment equals "", so a null Comment is written with an empty value. A
        /// null printer throws inside the try and yields "".
        /// </summary>
        public static string GetPrinterTooltip(Printer printer)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                sb.Append(BtStrings.IDS_NAME);
                sb.Append(": ");
                sb.Append(printer.Name);
                sb.Append("\r\n");

                sb.Append(BtStrings.IDS_MODEL);
                sb.Append(": ");
                sb.Append(printer.Model);
                sb.Append("\r\n");

                sb.Append(BtStrings.IDS_SERVER);
                sb.Append(": ");
                sb.Append(printer.Host);
                sb.Append("\r\n");

                sb.Append(BtStrings.IDS_PORT);
                sb.Append(": ");
                sb.Append(printer.Port);
                sb.Append("\r\n");

                if (printer.Comment != "")
                {
                    sb.Append(BtStrings.IDS_COMMENT);
                    sb.Append(": ");
                    sb.Append(printer.Comment);
                    sb.Append("\r\n");
                }

                return sb.ToString();
            }
            catch
            {
                return "";
            }
        }
        #endregion

        #region ICacheObject implementation
        [NonPersistent]
        public int Key
        {
            // Returns the same value as PrinterID, so cache lookups by key match the primary key.
            get { return fPrinterID; }
        }

        [NonPersistent]
        public string Description
        {
            get { return Name; }
        }
        #endregion

        #region PrinterDescription property
        /// <summary>
        /// Printer description in viewer plugin queries.
        /// </summary>
        [PersistentAlias("Name")]		
        public string PrinterDescription
        {
            // In memory the getter goes through Description to Name, which matches what the alias
            // evaluates in queries, so both paths give the same text.
            get { return Description; }
        }
        #endregion

        #region Properties
        [KeyAttribute(true)]
        public int PrinterID
        {
            get { return fPrinterID; }
            set { fPrinterID = value; }
        }
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }
        public string Model
        {
            get { return fModel; }
            set { fModel = value; }
        }
        public string Comment
        {
            get { return fComment; }
            set { fComment = value; }
        }
        public string Port
        {
            get { return fPort; }
            set { fPort = value; }
        }
        public string Host
        {
            get { return fHost; }
            set { fHost = value; }
        }
        public long ComputerId
        {
            get { return fComputerId; }
            set { fComputerId = value; }
        }
        #endregion

        #region Construction
        public Printer(Session session)
            : base(session)
        {
        }
        public Printer()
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
