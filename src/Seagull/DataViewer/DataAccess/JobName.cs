/*
 * Maps each JobNameView row to an XPO object holding an integer key and a name, bound to a given
 * or default session.
 */
#region

using System.Xml.Serialization;

using DevExpress.Xpo;

#endregion

namespace Seagull.DataViewer.DataAccess
{	
	/// <summary>
	/// Maps JobNameView.
	/// </summary>
	[PersistentAttribute("JobNameView")]
	public class JobName : XPLiteObject
	{
		#region Members

		private int fPrintJobNameID;
		private string fName;

		#endregion

		/// <summary>
		/// The true argument lets XPO generate the key instead of callers setting it.
		/// </summary>
		[Key(true)]
		public int PrintJobNameID
		{
			get { return fPrintJobNameID; }
			set { fPrintJobNameID = value; }
		}

		public string Name
		{
			// Unlike the other text properties, this one can return null.
			get { return fName; }
			set { fName = value; }
		}

		#region Constructors

		public JobName(Session session) : base(session) 
		{ 
		}

		/// <summary>
		/// Binds the object to the shared default session.
		/// </summary>
		public JobName() 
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
