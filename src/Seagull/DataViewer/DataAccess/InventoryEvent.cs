/*
 * Maps one row of InventoryEventsView, a stock change for an inventory item, and adds read-only
 * display properties in pairs: a ...Title property returns a fixed localized caption and a ...Text
 * property turns a stored id or reference into readable text. Some lookups go through
 * XpoCollectionUtility by integer key on each read (application, severity, notes). Others read
 * reference properties such as TypeId or ComputerId. CustomAttributes queries the
 * InventoryAttributes rows that share this event's ItemId every time it is read. The display
 * properties are NonPersistent, and where they have a setter it discards the value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;

using Seagull.XpoDataAccess;
using Seagull.BtSystem.BtStringResources;
using Seagull.BtSystem.DevExpressUtil;

namespace Seagull.DataViewer.DataAccess
{
	[PersistentAttribute("InventoryEventsView")]
	[OptimisticLocking(false)]
	public class InventoryEvent : XPLiteObject
	{
		#region Members

		/// <summary>
		/// Integer key into StringResourcesSeverity; SeverityText resolves it on each read.
		/// </summary>
		private int fSeverityStringID;
		/// <summary>
		/// Reference to a category resource; CategoryText shows its Localized text.
		/// </summary>
		private StringResourcesCategory fCategoryStringID;
		private Server fComputerId;
		/// <summary>
		/// Stored as a long and shown through DxGridUtility.ConvertTicksToDateTime in DateTimeText;
		/// UTC below is handled the same way by UtcText.
		/// </summary>
		private long fDateTime;
		private long fUTC;
		private int fApplicationId;
		private string fText;
		private int fTotalQuantity;
		/// <summary>
		/// Signed change in stock: its sign picks the received or used caption, and
		/// QuantityDeltaAbs gives the magnitude.
		/// </summary>
		private int fQuantityDelta;
		/// <summary>
		/// Integer key into InventoryItemString, looked up by NotesText on every read.
		/// </summary>
		private int fNotesId;
		private int fCategoryId;
		private InventoryItemString fDescriptionId;
		private InventoryItemString fPartNumberId;
		private int fId;
		private InventoryItemString fTypeId;
		/// <summary>
		/// Shared with InventoryAttributes.ItemId and used as the filter in CustomAttributes.
		/// </summary>
		private int fItemId;
		private User fUserId;

		#endregion

		[XmlIgnore]
		public int SeverityStringID
		{
			get { return fSeverityStringID; }
			set { fSeverityStringID = value; }
		}

		[XmlIgnore]
		public StringResourcesCategory CategoryStringID
		{
			get { return fCategoryStringID; }
			set { fCategoryStringID = value; }
		}

		[XmlIgnore]
		public Server ComputerId
		{
			get { return fComputerId; }
			set { fComputerId = value; }
		}

		[XmlIgnore]
		public long DateTime
		{
			get { return fDateTime; }
			set { fDateTime = value; }
		}

		[XmlIgnore]
		public long UTC
		{
			get { return fUTC; }
			set { fUTC = value; }
		}

		[XmlIgnore]
		public int ApplicationId
		{
			get { return fApplicationId; }
			set { fApplicationId = value; }
		}

		public string Text
		{
			get { if (fText == null) return "";
			return fText; }
			set { fText = value; }
		}

		public int TotalQuantity
		{
			get { return fTotalQuantity; }
			set { fTotalQuantity = value; }
		}

		public int QuantityDelta
		{
			get { return fQuantityDelta; }
			set { fQuantityDelta = value; }
		}

		[XmlIgnore]
		public int NotesId
		{
			get { return fNotesId; }
			set { fNotesId = value; }
		}

		[XmlIgnore]
		public int CategoryId
		{
			get { return fCategoryId; }
			set { fCategoryId = value; }
		}

		[XmlIgnore]
		public InventoryItemString DescriptionId
		{
			get { return fDescriptionId; }
			set { fDescriptionId = value; }
		}

		[XmlIgnore]
		public InventoryItemString PartNumberId
		{
			get { return fPartNumberId; }
			set { fPartNumberId = value; }
		}

		[XmlIgnore]
		[Key(true)]
		public int Id
		{
			get { return fId; }
			set { fId = value; }
		}

		[XmlIgnore]
		public InventoryItemString TypeId
		{
			get { return fTypeId; }
			set { fTypeId = value; }
		}

		[XmlIgnore]
		public int ItemId
		{
			get { return fItemId; }
			set { fItemId = value; }
		}
		
		[XmlIgnore]
		public User UserId
		{
			get { return fUserId; }
			set { fUserId = value; }
		}

		[NonPersistent] 
		public string OverviewSectionTitle
		{
			get { return BtStrings.IDS_INVENTORY_EVENT_OVERVIEW; }
			// The setter is empty, so assigning the caption has no effect.
			set { ; }
		}

		[NonPersistent] 
		public string EventSectionTitle
		{
			get { {
				return BtStrings.IDS_XSL_SUMMARY;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string MessageTitle
		{
			get { {
				return BtStrings.IDS_MESSAGE;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string ItemPropertiesTitle
		{
			get { {
				return BtStrings.IDS_ITEM_PROPERTIES;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string CustomAttribtuesTitle
		{
			get { {
				return BtStrings.IDS_USER_DEFINED_ATTRIBUTES;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string ApplicationText
		{
			get { {
				// Missing application gives Unknown, and an application with an empty name gives
				// None, so the two cases stay distinguishable.
				Application application = XpoCollectionUtility.GetObjectByKey<Application>(this.ApplicationId);

				if (application == null)
				{
					return BtStrings.IDS_UNKNOWN;
				}

				if (string.IsNullOrEmpty(application.Name))
				{
					return BtStrings.IDS_NONE;
				}
				else
				{
					return application.Name;
				}
			} }
			set { ; }
		}

		[NonPersistent] 
		public string SeverityText
		{
			get { {
				// Looked up by key on each read; a missing severity gives Unknown, otherwise the
				// localized name as stored, even if empty.
				StringResourcesSeverity severity = XpoCollectionUtility.GetObjectByKey<StringResourcesSeverity>(SeverityStringID);

				if (severity == null)
				{
					return BtStrings.IDS_UNKNOWN;
				}

				return severity.Localized;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string SeverityTitle
		{
			get { {
				return BtStrings.IDS_SEVERITY;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string CategoryText
		{
			get { {
				// A null reference gives Unknown, while a category with empty Localized text gives
				// None.
				if (CategoryStringID == null)
				{
					return BtStrings.IDS_UNKNOWN;
				}
				else
				{
					if (string.IsNullOrEmpty(CategoryStringID.Localized))
					{
						return BtStrings.IDS_NONE;
					}
					else
					{
						return CategoryStringID.Localized;
					}
				}
			} }
			set { ; }
		}

		[NonPersistent] 
		public string CategoryTitle
		{
			get { {
				return BtStrings.IDS_CATEGORY;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string PartNumberText
		{
			get { {
				// Unlike TypeText, a null reference gives None, and an empty Text is returned as
				// is; the property has no setter.
				if (PartNumberId == null)
				{
					return BtStrings.IDS_NONE;
				}
				else
				{
					return PartNumberId.Text;
				}
			} }
		}

		[NonPersistent] 
		public string PartNumberTitle
		{
			get { {
				return BtStrings.IDS_PART_NUMBER;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string DescriptionText
		{
			get { {
				if (DescriptionId == null)
				{
					return BtStrings.IDS_NONE;
				}
				else
				{ 
					return DescriptionId.Text;
				}
			} }
		}

		[NonPersistent] 
		public string DescriptionTitle
		{
			get { {
				return BtStrings.IDS_DESCRIPTION;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string TypeText
		{
			get { {
				// Null type gives Unknown, empty text gives None, otherwise the item string's
				// text.
				InventoryItemString type = this.TypeId;

				if (type == null)
				{
					return BtStrings.IDS_UNKNOWN;
				}

				if (string.IsNullOrEmpty(type.Text))
				{
					return BtStrings.IDS_NONE;
				}
				else
				{
					return type.Text;
				}
			} }
			set { ; }
		}

		[NonPersistent] 
		public string TypeTitle
		{
			get { {
				return BtStrings.IDS_TYPE;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string DateTimeText
		{
			get { {
				// Renders the stored DateTime value through the grid utility; no time-zone
				// conversion happens here.
				return DxGridUtility.ConvertTicksToDateTime(DateTime);
			} }
			set { ; }
		}

		[NonPersistent] 
		public string DateTimeTitle
		{
			get {
				return BtStrings.IDS_EVENT_TIME;
			} 
			set { ; }
		}

		[NonPersistent] 
		public string UtcText
		{
			get { {
				return DxGridUtility.ConvertTicksToDateTime(UTC);
			} }
			set { ; }
		}

		[NonPersistent] 
		public string UtcTitle
		{
			get { {
				return BtStrings.IDS_EVENT_TIME_UTC;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string ComputerText
		{
			get { {
				// Null computer gives None; otherwise its ServerDescription is returned unchanged.
				if (ComputerId == null)
				{
					return BtStrings.IDS_NONE;
				}
				else
				{
					return ComputerId.ServerDescription;
				}
			} }
		}

		[NonPersistent] 
		public string ComputerTitle
		{
			get { {
				return BtStrings.IDS_COMPUTER;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string TotalQuantityTitle
		{
			get { {
				return BtStrings.IDS_TOTAL_STOCK;
			} }
		}

		[NonPersistent] 
		public int QuantityDeltaAbs
		{
			get { {
				// For example, a delta of -5 shows 5, and QuantityDeltaAbsTitle then labels it as
				// used.
				return Math.Abs(this.QuantityDelta);
			} }
		}

		[NonPersistent] 
		public string QuantityDeltaAbsTitle
		{
			get { {
				// Zero falls on the received side: 0 and 3 both give the received caption, -3
				// gives the used one.
				if (this.QuantityDelta >= 0)
				{
					return BtStrings.IDS_QUANTITY_RECEIVED;
				}
				else
				{
					return BtStrings.IDS_QUANTITY_USED;
				}
			} }
		}

		[NonPersistent] 
		public string QuantityDeltaTitle
		{
			get { 
				return BtStrings.IDS_QUANTITY_DELTA;
			}
		}

		[NonPersistent] 
		public string NotesText
		{
			get { {
				// Runs a key lookup on every read; a missing row gives Unknown, a row with empty
				// text gives None.
				InventoryItemString notes = XpoCollectionUtility.GetObjectByKey<InventoryItemString>(this.NotesId);

				if (notes == null)
				{
					return BtStrings.IDS_UNKNOWN;
				}

				if (string.IsNullOrEmpty(notes.Text))
				{
					return BtStrings.IDS_NONE;
				}
				else
				{
					return notes.Text;
				}
			} }
		}

		[NonPersistent] 
		public string NotesTitle
		{
			get { {
				return BtStrings.IDS_NOTES;
			} } 
		}

		[NonPersistent] 
		public string NameTitle
		{
			get { {
				return BtStrings.IDS_NAME;
			} }
			set { ; }
		}

		[NonPersistent] 
		public string ValueTitle
		{
			get { {
				return BtStrings.IDS_VALUE;
			} }
		}

		[NonPersistent]
		public string UserTitle
		{
			get { {
				return BtStrings.IDS_USER;
			} }
		}

		[NonPersistent]
		public string User
		{
			get 
			{
				// Null user gives Unknown, a user with an empty Name gives None, otherwise the
				// name.
				if (this.UserId == null)
				{
					return BtStrings.IDS_UNKNOWN;
				}

				if (string.IsNullOrEmpty(this.UserId.Name))
				{
					return BtStrings.IDS_NONE;
				}

				else
				{
					return this.UserId.Name;
				}
			}
		}

		[NonPersistent] 
		public List<InventoryAttributes> CustomAttributes
		{
			get { {
				// The item id is passed as a criteria parameter, not spliced into the text; the
				// query runs again on each read of this property.
				CriteriaOperator criteria = CriteriaOperator.Parse("[ItemId] = ?", new object[] { this.ItemId } );
				XPServerCollectionSource serverColl = XpoCollectionUtility.CreateServerCollection(typeof(InventoryAttributes), criteria);
				IList attributes = XpoCollectionUtility.GetIList(serverColl); 

				List<InventoryAttributes> list = new List<InventoryAttributes>();
	
				// A null IList yields an empty list, and any element that is not an
				// InventoryAttributes is skipped.
				if (attributes != null)
				{
					for (int i = 0; i < attributes.Count; i++)
					{
						if (attributes[i] is InventoryAttributes)
						{
							list.Add( attributes[i] as InventoryAttributes );
						}
					}
				}

				return list;
			}  }
		}

		#region Constructors

		/// <summary>
		/// Used by XPO when loading rows into a given session.
		/// </summary>
		public InventoryEvent(Session session) : base(session) 
		{ 
		}

		public InventoryEvent() 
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
