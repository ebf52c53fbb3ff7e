using DevExpress.Xpo;

namespace Seagull.DataViewer.DataAccess
{
    /// <summary>
    /// From Xpo InventoryItemStringView table.
    /// </summary>
    [PersistentAttribute("InventoryItemStringView"), OptimisticLocking(false)]
    public class InventoryItemString : XPLiteObject
    {
        #region Fields
        private int fId;
        private string fText;
        #endregion

        #region Properties
        [KeyAttribute(true)]
        public int Id
        {
            get { return fId; }
            set { fId = value; }
        }
        public string Text
        {
            get
            {
                // A null column value comes back as an empty string, so Text never returns null.
                if (fText == null)
                {
                    return "";
                }
                return fText;
            }
            set { fText = value; }
        }
        #endregion

        #region Construction
        public InventoryItemString(Session session)
            : base(session)
        {
        }
        public InventoryItemString()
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
