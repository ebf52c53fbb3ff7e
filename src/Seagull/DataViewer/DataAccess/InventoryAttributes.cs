#region

using System.Xml.Serialization;

using DevExpress.Xpo;

#endregion

namespace Seagull.DataViewer.DataAccess
{
	[PersistentAttribute("InventoryAttributesView")]
	[OptimisticLocking(false)]
	public class InventoryAttributes : XPLiteObject
	{
		#region Members

		private int fItemId;
		private string fName;
		private string fValue;
		private int fId;

		#endregion

		[XmlIgnore]
		public int ItemId
		{
			get { return fItemId; }
			set { fItemId = value; }
		}

		public string Name
		{
			get { if (fName == null) return "";
			return fName; }
			set { fName = value; }
		}

		public string Value
		{
			get { if (fValue == null) return "";
			return fValue; }
			set { fValue = value; }
		}

		[XmlIgnore]
		[Key(true)]
		public int Id
		{
			get { return fId; }
			set { fId = value; }
		}

		#region Constructors

		public InventoryAttributes(Session session) : base(session) 
		{ 
		}

		/// <summary>
		/// Binds the object to XPO's default session.
		/// </summary>
		public InventoryAttributes() 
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
