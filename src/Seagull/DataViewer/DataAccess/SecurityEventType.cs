/*
 * Maps rows of SecurityEventTypeView to XPO objects that pair an integer event-type key with a
 * resource name and fallback text. Display text comes from DxGridUtility.GetDescription.
 * Database-side queries on EventTypeDescription resolve to the ResourceName column instead.
 */
using DevExpress.Xpo;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.BtSystem.BtStringResources;

namespace Seagull.DataViewer.DataAccess
{
    [Persistent("SecurityEventTypeView")]
    public class SecurityEventType : XPLiteObject, IPreQueryObject
    {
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
        /// Because of the persistent alias, sorting or filtering on this property in an XPO query
        /// uses the ResourceName column, not the text the getter returns in memory.
        /// </summary>
        [PersistentAlias("ResourceName")]
        public string EventTypeDescription { get { return Description; } }
        [NonPersistent]
        public string Description
        {
            get
            {
                return DxGridUtility.GetDescription(this);
            }
        }

        [NonPersistent]
        public bool IsLocalized
        {
            get
            {
                return true;
            }
        }

        public SecurityEventType(Session session)
            : base(session)
        {
        }
        public SecurityEventType()
            : base(Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
