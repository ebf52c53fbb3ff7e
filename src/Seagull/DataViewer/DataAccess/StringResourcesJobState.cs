/*
 * Maps rows of StringResourcesJobStatesView to XPO objects that pair a string ID with a resource
 * name and a stored text. The Localized property resolves a display string for the current
 * resource culture. It prefers the resource-manager entry and falls back to the stored column
 * text.
 */
using System;
using System.Text;
using DevExpress.Xpo;
using Seagull.BtSystem.BtStringResources;

namespace Seagull.DataViewer.DataAccess
{
    [Persistent("StringResourcesJobStatesView")]
    [OptimisticLocking(false)]
    public class StringResourcesJobState :XPLiteObject
    {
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

        [NonPersistent]
        public string Localized
        {
            get
            {
                try
                {
                    // The lookup uses BtStrings.Culture. An empty or missing entry, or any
                    // exception such as the one ResourceManager throws for a null ResourceName,
                    // returns the stored String value instead.
                    string localizedString = BtStrings.ResourceManager.GetString(this.ResourceName, BtStrings.Culture);
                    if (string.IsNullOrEmpty(localizedString))
                    {
                        return this.String;
                    }
                    else
                    {
                        return localizedString;
                    }
                }
                catch
                {
                    return this.String;
                }
            }
        }

        public StringResourcesJobState(Session session)
            : base(session)
        {

        }

        public StringResourcesJobState()
            : base(Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
