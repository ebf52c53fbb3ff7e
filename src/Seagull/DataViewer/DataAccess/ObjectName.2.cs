using DevExpress.Xpo;

namespace Seagull.DataViewer.DataAccess
{
	/// <summary>
	/// ObjectName data.
	/// </summary>
	[Persistent("ObjectNameView")]
	public class ObjectName : XPLiteObject
	{
		int			fObjectNameID;

		/// <summary>
		/// ID.
		/// </summary>
		[Key(true)]
		public int ObjectNameID
		{
			get{ return fObjectNameID; }
			set{ fObjectNameID = value; }
		}

		string			fName;

		/// <summary>
		/// Name.
		/// </summary>
		public string Name
		{
			get{ return fName; }
			set{ fName = value; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="session">session</param>
		public ObjectName(Session session)
			: base(session)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public ObjectName()
			: base(DevExpress.Xpo.Session.DefaultSession)
		{
		}

		/// <summary>
		/// How to create an instance of ObjectName.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
}
