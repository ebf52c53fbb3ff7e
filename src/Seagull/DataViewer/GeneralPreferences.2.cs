using System;
using System.Drawing;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraEditors.Controls;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.BtSystem.UI;
using Seagull.BtSystem.DataAccess.SqlClient;
using Seagull.DataViewer.Properties;

namespace Seagull.DataViewer
{
	/// <summary>
	/// The General Preferences class.  Contains properties and methods for 
	/// the preferences used by the Viewer.
	/// </summary>
	public static class GeneralPreferences
	{
		/// <summary>
		/// This enum is for the unit of measurement selection.
		/// </summary>
		public enum Units : int
		{
			SystemDefault = 0,
			Inches,
			Centimeters,
			Millimeters
		}

		/// <summary>
		/// This enum is for the decimal symbol selection.
		/// </summary>
		public enum DecimalSeparators : int
		{
			SystemDefault = 0,
			Period,
			Comma
		}

		/// <summary>
		/// This is used for label image source selection.
		/// </summary>
		public enum LabelImageSources : int
		{
			Database = 0,
			Generated,
			Auto
		}

		// Maximum refresh rate is 999 seconds.
		private const int MaxRefresh = 999;

		// Minimum refresh rate is 10 seconds.
		private const int MinRefresh = 10;

		// Default refresh rate is 30 seconds.
		private const int DefaultRefresh = 30;

		private static bool									m_runAsReprintOnly = false;
		private static bool									m_autoExpandGroups = true;
		private static LabelImageSources					m_labelImageSource = LabelImageSources.Auto;
		private static Units								m_unitPreference;
		private static Units								m_unitOfMeasure;
		private static DecimalSeparators					m_decimalPreference;
		private static string								m_decimalSeparator;
		private static CultureInfo							m_currentCulture;
		private static bool									m_autoRefreshEnabled = false;
		private static int									m_autoRefreshInterval = DefaultRefresh;
		private static bool									m_autoConnectEnabled = false;
		private static SqlConnectionStringBuilder			m_autoConnectString = null;
		private static bool									m_runDbWizard = false;

		/// <summary>
		/// General Preferences registry path.
		/// </summary>
		public static string RegistryPath
		{
			get{ return Viewer.RegistryPath + "\\Preferences"; }
		}

		/// <summary>
		/// Query the app icon.
		/// </summary>
		public static event DelegateRetIcon QueryAppIcon;

		// This function is for description of the Unit Preferences
		// used in the GUI.
		/// <summary>
		/// Unit descriptions for display.
		/// </summary>
		public static string[] UnitDescriptions
		{
			get
			{
				string[] desc = new string[4];

				desc[0] = BtSystem.BtStringResources.BtStrings.IDS_SYSTEM_DEFAULT;
				desc[1] = BtSystem.BtStringResources.BtStrings.IDS_INCHES;
				desc[2] = BtSystem.BtStringResources.BtStrings.IDS_CENTIMETERS;
				desc[3] = BtSystem.BtStringResources.BtStrings.IDS_MILLIMETERS;
				return desc;	
			}
		}

		// This function is for description of the Decimal Preferences
		// used in the GUI.
		/// <summary>
		/// Decimal descriptions for display.
		/// </summary>
		public static string[] DecimalDescriptions
		{
			get
			{
				string[] desc = new string[3];

				desc[0] = BtSystem.BtStringResources.BtStrings.IDS_SYSTEM_DEFAULT;
				desc[1] = BtSystem.BtStringResources.BtStrings.IDS_DECIMAL_PERIOD;
				desc[2] = BtSystem.BtStringResources.BtStrings.IDS_DECIMAL_COMMA;
				return desc;	
			}
		}

		// This function is for description of the Label Image Source
		// Preferences used in the GUI.
		/// <summary>
		/// Label image source descriptions for display.
		/// </summary>
		public static string[] LabelImageSourceDescriptions
		{
			get
			{
				string[] desc = new string[3];

				desc[0] = BtSystem.BtStringResources.BtStrings.IDS_DATABASE;
				desc[1] = BtSystem.BtStringResources.BtStrings.IDS_GENERATED;
				desc[2] = BtSystem.BtStringResources.BtStrings.IDS_AUTO;
				return desc;	
			}
		}

		/// <summary>
		/// The language is changing.
		/// </summary>
		public static event DelegateCulture LanguageChanging;

		/// <summary>
		/// The language has changed.
		/// </summary>
		public static event DelegateCulture LanguageChanged;

		/// <summary>
		/// The language is about to change.
		/// </summary>
		public static event DelegateCulture BeforeLanguageChanging;

		/// <summary>
		/// The constructor for the General Preferences class.  This sets all
		/// preferences to either default or the registry setting, if found.
		/// </summary>
		static GeneralPreferences()
		{
			// Set the current culture based upon the process.
			m_currentCulture = CultureInfo.CurrentCulture;
			// The UI culture is set before LoadFromRegistry so string resources read during
			// loading already use the process culture.
			Thread.CurrentThread.CurrentUICulture = m_currentCulture;

			// Sets m_unitOfMeasure from the region before the registry is read, so a missing or
			// unreadable key still leaves a usable unit.
			UnitPreference = Units.SystemDefault;

			// load registry settings
			LoadFromRegistry();

			// assign DevExpress custom localizer
			GridLocalizer.Active = new SGridLocalizer();
			// The localizers are assigned after the registry load, once the culture has been
			// settled by LoadFromRegistry.
			Localizer.Active = new SLocalizer();

			// initialize the refresh timer for automatic refresh feature.
			UpdateRefreshTimer();
		}

		/// <summary>
		/// updates the refresh timer to be within the
		/// max and min refresh rates.
		/// </summary>
		private static void UpdateRefreshTimer()
		{
			// Ensure that m_autoRefreshInterval is between max and min
			if (m_autoRefreshInterval < MinRefresh)
			{
				// Clamps to 10..999 seconds; for example 5 becomes 10 and 1500 becomes 999.
				m_autoRefreshInterval = MinRefresh;
			}
			if (m_autoRefreshInterval > MaxRefresh)
			{
				m_autoRefreshInterval = MaxRefresh;
			}
		}


		/// <summary>
		/// This method exists to allow the class to initialize on a thread
		/// that is not the main thread.
		/// </summary>
		public static void Initialize()
		{
		}

		/// <summary>
		/// This method saves the preferences of the class to the registry.
		/// </summary>
		public static void SaveToRegistry()
		{
			// Opened under HKCU, so each Windows user has their own preferences. Values are
			// written as strings, which is the form LoadFromRegistry parses back.
			RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegistryPath);
			
			try
			{
				rk.SetValue("AutoExpandGroups", m_autoExpandGroups.ToString());
				rk.SetValue("LabelImageSource", m_labelImageSource.ToString());
				rk.SetValue("UnitOfMeasure", m_unitPreference.ToString());
				rk.SetValue("DecimalSeparator", m_decimalPreference.ToString());
				// Stored as the numeric LCID; LoadFromRegistry reads it back with int.Parse and
				// only uses it when UiHelper.CurrentCulture is null.
				rk.SetValue("Culture", m_currentCulture.LCID.ToString());
				rk.SetValue("AutoRefreshEnabled", m_autoRefreshEnabled.ToString());
				// Any failure here stops the remaining writes silently; values already written
				// stay in the key.
				rk.SetValue("AutoRefreshInterval", m_autoRefreshInterval.ToString());
			}
			catch
			{
			}
			finally
			{
				if (rk != null)
				{
					rk.Close();
				}
			}
		}

		/// <summary>
		/// This method will attempt to load the preferences, if a registry setting
		/// can be found for it.  If there is no registry setting for a particular
		/// preference, or if an exception happens while trying to read the settings,
		/// this method will leave the preference controlled by the class alone and
		/// leave it at the pre-loaded values.
		/// </summary>
		public static void LoadFromRegistry()
		{
			RegistryKey rk = Registry.CurrentUser.OpenSubKey(RegistryPath);

			try
			{
				CultureInfo ci = UiHelper.CurrentCulture;
				if (ci != null)
				{
					CurrentCulture = ci;
				}
				else
				{
					// If the key is missing, rk is null and this throws; the catch then skips
					// every remaining setting, leaving the values set before the call.
					string culture = rk.GetValue("Culture").ToString();
					if (culture != null && culture != "")
					{
						CurrentCulture = new CultureInfo(int.Parse(culture));
					}
				}
				// Compared as text against "True", so any other stored value, including a
				// different casing, turns auto-expand off.
				if (rk.GetValue("AutoExpandGroups").ToString() == true.ToString())
				{
					m_autoExpandGroups = true;
				}
				else
				{
					m_autoExpandGroups = false;
				}
				// The grid view keeps its own copy of the flag, so it is pushed here as well as in
				// the property setter.
				SGridView.AutoExpandGroups = m_autoExpandGroups;

				m_labelImageSource = LabelImageSources.Auto;
				string lis = rk.GetValue("LabelImageSource").ToString();
				foreach (LabelImageSources i in Enum.GetValues(typeof(LabelImageSources)))
				{
					if (lis == i.ToString())
					{
						m_labelImageSource = i;
						break;
					}
				}

				{
					string u = rk.GetValue("UnitOfMeasure").ToString();
					foreach (Units i in Enum.GetValues(typeof(Units)))
					{
						if (u == i.ToString())
						{
							// Goes through the property so UnitOfMeasure is recomputed; a name
							// matching no member leaves the earlier preference in force.
							UnitPreference = i;
							break;
						}
					}
					u = rk.GetValue("DecimalSeparator").ToString();
					foreach (DecimalSeparators i in Enum.GetValues(typeof(DecimalSeparators)))
					{
						if (u == i.ToString())
						{
							// Goes through the property so the cached separator string is
							// refreshed along with the preference.
							DecimalPreference = i;
							break;
						}
					}

					// A parse failure here throws into the catch, and AutoRefreshInterval is then
					// not read. The interval is not clamped here; clamping happens in the static
					// constructor after this load.
					m_autoRefreshEnabled = bool.Parse(rk.GetValue("AutoRefreshEnabled").ToString());
					m_autoRefreshInterval = int.Parse(rk.GetValue("AutoRefreshInterval").ToString());
				}
			}
			catch
			{
			}
			finally
			{
				if (rk != null)
				{
					rk.Close();
				}
			}
		}
		
		/// <summary>
		/// This method returns a String in the format of measurement as
		/// specified by the Unit Preference member variable.  The Unit
		/// Preference can be instructed to use the System Default which
		/// it will do a lookup to determine if the current system uses
		/// the Metric system (and then will mandate cm equal to the Metric
		/// selection) or the U.S. system (with mandates inches).
		/// </summary>
		/// <param name="rawMeasurement">the raw unit measurement
		/// to be converted to the unit preference.</param>
		/// <returns>a formatted string with the unit preference unit
		/// measurement</returns>
		public static string GetUnitString(int rawMeasurement)
		{
			// Stays empty if formatting throws, so callers may get an empty string rather than an
			// exception.
			string measurement = string.Empty;
			
			try
			{
				// Create the Decimal Format
				NumberFormatInfo nfi = new NumberFormatInfo();
				nfi.NumberDecimalSeparator = DecimalSeparator;
				// No group separator, so 12000 thousandths formats as "12.000", not "12,000".
				nfi.NumberGroupSeparator = "";

				// Raw units are in terms of .001 inch; convert those units
				// to the units-of-measure
				switch (UnitOfMeasure)
				{
					case Units.Inches:
						// Raw values are thousandths of an inch, for example 2500 gives "2.500"
						// inches.
						double inches = rawMeasurement * (double) 0.001;
						measurement = inches.ToString("F3",nfi) + " " + BtSystem.BtStringResources.BtStrings.IDS_INCHES_ABBR;
						break;
					case Units.Centimeters:
						// One thousandth of an inch is 0.00254 cm, so 2500 gives "6.35" cm.
						double cent = rawMeasurement * (double) 0.00254;
						measurement = cent.ToString("F2",nfi) + " " + BtSystem.BtStringResources.BtStrings.IDS_CENTIMETERS_ABBR;
						break;
					case Units.Millimeters:
						// 2500 gives 63.5 mm, shown as "63.5" mm.
						double mm = rawMeasurement * (double) 0.0254;
						measurement = mm.ToString("F1", nfi) + " " + BtSystem.BtStringResources.BtStrings.IDS_MILLIMETERS_ABBR;
						break;
					default:
						measurement = rawMeasurement.ToString();
						// UnitOfMeasure is only Inches, Centimeters or Millimeters after the
						// setter runs, so this is reached only if the field held an unexpected
						// value. The catch swallows the throw, and the raw number assigned above
						// is returned.
						throw new Exception("Invalid unit of measure preference.");
				}
			}
			catch (Exception)
			{
			}

			return measurement;
		}

		/// <summary>
		/// Turns auto-refresh on and off.
		/// </summary>
		public static bool AutoRefreshEnabled
		{
			get{ return m_autoRefreshEnabled; }
			set
			{
				m_autoRefreshEnabled = value;
				UpdateRefreshTimer();
			}
		}

		/// <summary>
		/// Auto-refresh timer interval.
		/// </summary>
		public static int AutoRefreshInterval
		{
			get{ return m_autoRefreshInterval; }
			set
			{
				m_autoRefreshInterval = value;
				UpdateRefreshTimer();
			}
		}

		/// <summary>
		/// if the system can and should run as a reprint console
		/// </summary>
		public static bool RunAsReprintConsole
		{
			get { return m_runAsReprintOnly; }
			set { m_runAsReprintOnly = value; }
		}

		/// <summary>
		/// Automatically expand groups?
		/// </summary>
		public static bool AutoExpandGroups
		{
			get { return m_autoExpandGroups; }
			set
			{
				m_autoExpandGroups = value;
				SGridView.AutoExpandGroups = value;
			}
		}

		/// <summary>
		/// label bitmap image source 
		/// </summary>
		public static LabelImageSources LabelImageSource
		{
			get { return m_labelImageSource; }
			set { m_labelImageSource = value; }
		}

		/// <summary>
		/// Gets or sets the UnitPreference (defined from the Units enumeration)
		/// as the current unit preference.
		/// </summary>
		public static Units UnitPreference
		{
			get{ return m_unitPreference; }
			set
			{
				m_unitPreference = value;

				// Determine if we need to use the system default setting,
				// and update m_unitOfMeasure accordingly
				if (value == Units.SystemDefault)
				{
					// SystemDefault resolves to centimetres, not millimetres, in metric regions,
					// and to inches otherwise. The region is read once, when the preference is
					// set.
					m_unitOfMeasure = (RegionInfo.CurrentRegion.IsMetric) ? Units.Centimeters : Units.Inches;
				}
				else
				{
					m_unitOfMeasure = m_unitPreference;
				}
			}
		}

		/// <summary>
		/// Gets the UnitOfMeasure as defined by the Units enumeration.  This value
		/// can not be set, as it is determined by the UnitPreference property.
		/// </summary>
		public static Units UnitOfMeasure
		{
			get{ return m_unitOfMeasure; }
		}

		/// <summary>
		/// Gets or sets the DecimalPreference (defined from the
		/// DecimalSeparators enumeration) as the current decimal
		/// separator preference.
		/// </summary>
		public static DecimalSeparators DecimalPreference
		{
			get { return m_decimalPreference; }
			set
			{
				m_decimalPreference = value;
				switch (value)
				{
					case DecimalSeparators.SystemDefault:
						// The separator is captured from the current thread culture at the moment
						// this runs; a later culture change does not update it.
						m_decimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
						break;
					case DecimalSeparators.Period:
						m_decimalSeparator = ".";
						break;
					default:
						m_decimalSeparator = ",";
						break;
				}
			}
		}

		/// <summary>
		/// Gets the Decimal Separator as defined by the
		/// DecimalSeparators enumeration.  This value can not be
		/// set, as it is determined by the DecimalPreference property.
		/// </summary>
		public static string DecimalSeparator
		{
			get
			{
				// Lazily fills the cache when the preference setter has never run; because
				// m_decimalPreference starts at 0, that means SystemDefault.
				if (m_decimalSeparator  != null)
				{
					return m_decimalSeparator;
				}

				switch (m_decimalPreference)
				{
					case DecimalSeparators.SystemDefault:
						m_decimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
						break;
					case DecimalSeparators.Period:
						m_decimalSeparator = ".";
						break;
					default:
						m_decimalSeparator = ",";
						break;
				}

				return m_decimalSeparator;
			}
		}

		/// <summary>
		/// Gets or sets the CurrentCulture value.
		/// </summary>
		public static CultureInfo CurrentCulture
		{
			get{ return m_currentCulture; }
			set
			{
				try
				{
					// Change events fire only when the LCID actually differs, but the thread and
					// application cultures are reapplied either way. A null value throws here, and
					// the catch leaves the culture unchanged.
					bool change = m_currentCulture.LCID != value.LCID;
					if (change && BeforeLanguageChanging != null)
					{
						BeforeLanguageChanging(value);
					}
					m_currentCulture = value;
					Thread.CurrentThread.CurrentUICulture = m_currentCulture;
					BtSystem.BtStringResources.BtStrings.Culture = m_currentCulture;
					// Formatting culture follows the UI culture too, so
					// NumberFormatInfo.CurrentInfo uses the new language from here on.
					Thread.CurrentThread.CurrentCulture = m_currentCulture;
					Application.CurrentCulture = m_currentCulture;

					RegistryKey rk = null;

					try
					{
						// Written under HKLM, so this needs write access to the machine hive; a
						// failure is ignored and the events below still fire.
						rk = Registry.LocalMachine.CreateSubKey(UiHelper.RegistryLanguagePath);
						string lang = "";
						if (!UiHelper.UsingDefaultCulture)
						{
							// LCID 127 is the invariant culture, which has an empty IETF tag, so
							// en-US is written instead.
							if (m_currentCulture.LCID == 127)	// use backwards compat to en-US
							{
								lang = "en-US";
							}
							else
							{
								lang = m_currentCulture.IetfLanguageTag;
							}
						}
						// An empty string is written when the default culture is in use.
						rk.SetValue("Language", lang);
					}
					catch
					{
					}
					finally
					{
						if (rk != null)
						{
							rk.Close();
						}
					}
					// LanguageChanging always fires before LanguageChanged, and both fire after
					// the new culture is already applied.
					if (change && LanguageChanging != null)
					{
						LanguageChanging(m_currentCulture);
					}
					if (change && LanguageChanged != null)
					{
						LanguageChanged(m_currentCulture);
					}
				}
				catch(Exception)
				{
				}
			}
		}

		/// <summary>
		/// the app icon
		/// </summary>
		public static Icon AppIcon
		{
			get
			{
				if (QueryAppIcon != null)
				{
					return QueryAppIcon();
				}
				return Resources.HistoryExplorer_Icon;
			}
		}

		/// <summary>
		/// the connection string for autoconnect connections
		/// </summary>
		public static string AutoConnectConnectionString
		{
			// Throws if AutoConnectConnectionString has never been set, because the builder starts
			// as null. The server, database, authentication, login and password getters share that
			// precondition.
			get{ return m_autoConnectString.ToString(); }
			set
			{
				m_autoConnectString = new SqlConnectionStringBuilder(value);
				// Every assigned string gets a fixed 15-second connect timeout, overriding any
				// Connect Timeout it contained.
				m_autoConnectString.ConnectTimeout = 15;
			}
		}

		/// <summary>
		/// autoconnect is or is not in effect
		/// </summary>
		public static bool AutoConnectEnabled
		{
			get { return m_autoConnectEnabled; }
			set { m_autoConnectEnabled = value; }
		}

		/// <summary>
		/// whether to launch the wizard
		/// </summary>
		public static bool RunDbWizard
		{
			get { return m_runDbWizard; }
			set { m_runDbWizard = value; }
		}

		/// <summary>
		/// the server in the autoconnect parameters
		/// </summary>
		public static string AutoConnectServer
		{
			get
			{
				// using SqlDSNameHelper because it provides correct name output for port and built-in syntax
				SqlDSNameHelper dsName = new SqlDSNameHelper(m_autoConnectString.DataSource);
				return dsName.FullName;
			}
		}

		/// <summary>
		/// the database in autoconnect
		/// </summary>
		public static string AutoConnectDatabase
		{
			get{ return m_autoConnectString.InitialCatalog; }
		}

		/// <summary>
		/// the authentication mode in the autoconnect client
		/// </summary>
		public static int AutoConnectAuthentication
		{
			get
			{
				if (m_autoConnectString.IntegratedSecurity)
				{
					// The number is an authentication mode code: 0 means Windows integrated, 1
					// means SQL login.
					return 0;		// windows/intergrated only
				}
				else
				{
					return 1;		// sql/mixed mode
				}
			}
		}

		/// <summary>
		/// the login from the autoconnect string
		/// </summary>
		public static string AutoConnectLogin
		{
			get{ return m_autoConnectString.UserID; }
		}

		/// <summary>
		/// the password from the autoconnect string
		/// </summary>
		public static string AutoConnectPassword
		{
			get{ return m_autoConnectString.Password; }
		}
	}
}
