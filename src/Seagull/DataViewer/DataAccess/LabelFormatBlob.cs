using System;
using DevExpress.Xpo;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// Maps stored label format data by FormatID from FormatBlobsView.
    /// </summary>
    [Persistent("FormatBlobsView")]
    public class LabelFormatBlob : XPLiteObject
    {
        private int fFormatID;
        [Key(true)]
        public Int32 FormatID
        {
            get { return fFormatID; }
            set { fFormatID = value; }
        }
        /// <summary>
        /// Holds the raw format bytes as read from the view; this class does not interpret them.
        /// </summary>
        private byte[] fBlob;
        public byte[] Blob
        {
            get { return fBlob; }
            set { fBlob = value; }
        }

        public LabelFormatBlob(Session session)
            : base(session)
        {
        }

        public LabelFormatBlob()
            : base(Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
