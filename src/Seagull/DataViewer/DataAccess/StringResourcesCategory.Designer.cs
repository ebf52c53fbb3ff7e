using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Seagull.BtSystem;
using Seagull.BtSystem.BtStringResources;

namespace Seagull.DataViewer.DataAccess
{
    //************************************************************
    #region StringResourcesCategory
    //************************************************************

    [OptimisticLocking(false)]
    [Persistent("StringResourcesCategoryView")]
    public class StringResourcesCategory : XPLiteObject
    {
        #region Fields

        int fStringID;
        [Key(true)]
        public int StringID
        {
            get
            {
                return fStringID;
            }
            set
            {
                fStringID = value;
            }
        }

        string fResourceName;
        public string ResourceName
        {
            get
            {
                return fResourceName;
            }
            set
            {
                fResourceName = value;
            }
        }

        string fString;
        public string String
        {
            get
            {
                return GetLocalizedString();
            }
            set
            {
                fString = value;
            }
        }

        [PersistentAlias("String")]
        public string Localized
        {
            get
            {
                return GetLocalizedString();
            }
        }

        #endregion

        #region AfterConstruction & Constructors

        public StringResourcesCategory(Session session)
            : base(session)
        {
        }

        public StringResourcesCategory()
            : base(Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #endregion

        private string GetLocalizedString()
        {
            try
            {
                if (string.IsNullOrEmpty(ResourceName))
                    return fString;

                String localized = BtStrings.ResourceManager.GetString(ResourceName, BtStrings.Culture);

                if (string.IsNullOrEmpty(localized))
                    return fString;

                return localized;
            }
            catch
            {
                return fString;
            }
        }
    }

    #endregion
}
