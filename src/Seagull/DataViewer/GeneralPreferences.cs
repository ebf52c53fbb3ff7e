/*
 * Holds the viewer's user preferences as process-wide static state: display units, decimal
 * separator, label image source, group expansion, auto-refresh, UI culture and auto-connect
 * settings. The static constructor captures the current culture, applies a system-default unit,
 * loads saved values from the current user's registry and installs grid and editor localizers, so
 * touching any member brings everything up. Setters for units and decimal separator resolve a
 * SystemDefault choice into a concrete value at set time. The culture setter pushes the new
 * culture into the thread, string resources and application before raising its change events.
 */
using System;
using System.Data.SqlClient;
using System.Threading;
using System.Globalization;
using System.Drawing;
using System.Resources;
using Microsoft.Win32;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using Seagull.BtSystem.DataAccess.SqlClient;
using Seagull.BtSystem.BtStringResources;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.BtSystem.UI;

using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid;
using System.Data.Sql;

namespace Seagull.DataViewer {
    /// <summary>
    /// All members are static, so every window in the process shares one set of settings.
    /// </summary>
    public static class GeneralPreferences {
        /// <summary>
        /// Bounds and default for the auto-refresh interval; UpdateRefreshTimer clamps the stored
        /// interval into 10..999.
        /// </summary>
        private const int MaxRefresh = 999;
        private const int MinRefresh = 10;
        private const int DefaultRefresh = 30;

        public static string RegistryPath { get { return Viewer.RegistryPath + @"\Preferences"; } }

        /// <summary>
        /// Optional provider behind AppIcon; with several handlers attached, the multicast call
        /// returns the last handler's icon.
        /// </summary>
        private static DelegateRetIcon m_queryAppIcon;
        public static event DelegateRetIcon QueryAppIcon { add { m_queryAppIcon += value; } remove { m_queryAppIcon -= value; } }
        private static bool m_runAsReprintOnly = false;
        private static bool m_autoExpandGroups = true;
        private static LabelImageSources m_labelImageSource = LabelImageSources.Auto;

        public enum Units { SystemDefault, Inches, Centimeters, Millimeters };
        private static Units m_unitPreference;
        private static Units m_unitOfMeasure;
        /// <summary>
        /// Entries follow the Units enum order, so an enum value cast to int indexes its
        /// description. The first entry names the region default, e.g. centimeters in a metric
        /// region.
        /// </summary>
        public static string[] UnitDescriptions { get {
            string defaultUnit = (DefaultUnitPreference == Units.Inches) ?
                BtStrings.IDS_INCHES : BtStrings.IDS_CENTIMETERS;
            return new string[] { String.Format(BtStrings.IDS_WINDOWS_DEFAULT, defaultUnit),
                              BtStrings.IDS_INCHES, BtStrings.IDS_CENTIMETERS,
                              BtStrings.IDS_MILLIMETERS };
        } }

        public enum DecimalSeparators { SystemDefault, Period, Comma };
        private static DecimalSeparators m_decimalPreference;
        private static string m_decimalSeparator;
        /// <summary>
        /// Indexed by DecimalSeparators value; the first entry shows the current culture's
        /// separator character itself.
        /// </summary>
        public static string[] DecimalDescriptions { get {
            return new string[] {
                 String.Format(BtStrings.IDS_WINDOWS_DEFAULT, DefaultDecimalPreference),
                BtStrings.IDS_DECIMAL_PERIOD, BtStrings.IDS_DECIMAL_COMMA };
        } }

        public enum LabelImageSources { Database, Generated, Auto };
        /// <summary>
        /// Order matches the LabelImageSources enum, so the enum value indexes its description.
        /// </summary>
        public static string[] LabelImageSourceDescriptions { get {
            return new string[] { BtStrings.IDS_DATABASE, BtStrings.IDS_GENERATED, BtStrings.IDS_AUTO };
        } }

        /// <summary>
        /// Set in the static constructor before anything else, so the CurrentCulture setter can
        /// always compare LCIDs against it.
        /// </summary>
        private static CultureInfo m_currentCulture;

        private static bool m_autoRefreshEnabled = false;
        private static int  m_autoRefreshInterval = DefaultRefresh;

        private static bool m_autoConnectEnabled  = false;
        private static SqlConnectionStringBuilder m_autoConnectString;
        private static bool m_runDbWizard = false;

        /// <summary>
        /// Order matters here. m_currentCulture must be set before LoadFromRegistry because the
        /// CurrentCulture setter reads its LCID. UnitPreference is set first so that a missing or
        /// unmatched registry value still leaves a concrete unit of measure. UpdateRefreshTimer
        /// runs last because LoadFromRegistry writes the interval field without clamping.
        /// </summary>
        static GeneralPreferences() {
            m_currentCulture = CultureInfo.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = m_currentCulture;
            UnitPreference = Units.SystemDefault;//set the default units
            LoadFromRegistry();

            DevExpress.XtraGrid.Localization.GridLocalizer.Active =
                        new SGridLocalizer();
            DevExpress.XtraEditors.Controls.Localizer.Active = new SLocalizer();
            UpdateRefreshTimer();
        }

        public static event DelegateCulture LanguageChanging;
        public static event DelegateCulture LanguageChanged;
        public static event DelegateCulture BeforeLanguageChanging;

        /// <summary>
        /// Clamps the interval into MinRefresh..MaxRefresh: 5 becomes 10, 1500 becomes 999, and 30
        /// is kept. The enabled flag plays no part.
        /// </summary>
        private static void UpdateRefreshTimer() {
            if (m_autoRefreshInterval < MinRefresh)
                m_autoRefreshInterval = MinRefresh;
            if (m_autoRefreshInterval > MaxRefresh)
                m_autoRefreshInterval = MaxRefresh;
        }

        public static void Initialize() {
            //no-op for now, we just needed to allow the static initializer to run
        }

        /// <summary>
        /// Writes each value as a string under the current user's RegistryPath, creating the key if
        /// needed: booleans as True or False, enums by name, and the culture as its decimal LCID.
        /// Auto-connect, reprint-console and wizard settings are not stored. A failing write is
        /// swallowed, and values written before it stay.
        /// </summary>
        public static void SaveToRegistry() {
            RegistryKey myKey = Registry.CurrentUser.CreateSubKey(RegistryPath);
            try {
                myKey.SetValue("AutoExpandGroups", m_autoExpandGroups.ToString());
                myKey.SetValue("LabelImageSource", m_labelImageSource.ToString());
                myKey.SetValue("UnitOfMeasure", m_unitPreference.ToString());
                myKey.SetValue("DecimalSeparator", m_decimalPreference.ToString());
                myKey.SetValue("Culture", m_currentCulture.LCID.ToString());

                myKey.SetValue("AutoRefreshEnabled", m_autoRefreshEnabled.ToString());
                myKey.SetValue("AutoRefreshInterval", m_autoRefreshInterval.ToString());
            } catch {
            } finally {
                if (myKey != null)
                    myKey.Close();
            }
        }

        /// <summary>
        /// Reads the values written by SaveToRegistry in order. The first one that is missing or
        /// unparsable throws into the empty catch, so every later setting keeps its current value.
        /// If the key does not exist, everything from AutoExpandGroups on is skipped this way.
        /// </summary>
        public static void LoadFromRegistry() {
            RegistryKey myKey = Registry.CurrentUser.OpenSubKey(RegistryPath);
            try {
                // A culture from UiHelper takes precedence; the stored LCID is read only when
                // UiHelper has none.
                CultureInfo ci = UiHelper.CurrentCulture;
                if (ci != null)
                    CurrentCulture = ci;
                else {
                    string lcid = myKey.GetValue("Culture").ToString();
                    if (lcid != null && lcid != "")
                        CurrentCulture = new CultureInfo(Int32.Parse(lcid));
                }

                // Compares against the text True, the form SaveToRegistry writes; any other text
                // means false.
                if (myKey.GetValue("AutoExpandGroups").ToString() == true.ToString())
                    m_autoExpandGroups = true;
                else
                    m_autoExpandGroups = false;
                SGridView.AutoExpandGroups = m_autoExpandGroups;

                // Reset to Auto first, so an unrecognised stored name yields Auto. Units and the
                // decimal separator instead keep their previous value when no name matches.
                m_labelImageSource = LabelImageSources.Auto;
                string storedName = myKey.GetValue("LabelImageSource").ToString();
                foreach (LabelImageSources lis in Enum.GetValues(typeof(LabelImageSources))) {
                    if (storedName == lis.ToString()) {
                        m_labelImageSource = lis;
                        break;
                    }
                }

                storedName = myKey.GetValue("UnitOfMeasure").ToString();
                foreach (Units u in Enum.GetValues(typeof(Units))) {
                    if (storedName == u.ToString()) {
                        // Assigned through the property so that SystemDefault is resolved to the
                        // region's unit.
                        UnitPreference = u;
                        break;
                    }
                }
                storedName = myKey.GetValue("DecimalSeparator").ToString();
                foreach (DecimalSeparators s in Enum.GetValues(typeof(DecimalSeparators))) {
                    if (storedName == s.ToString()) {
                        DecimalPreference = s;
                        break;
                    }
                }

                m_autoRefreshEnabled = Boolean.Parse(myKey.GetValue("AutoRefreshEnabled").ToString());
                // Stored without clamping here; the static constructor calls UpdateRefreshTimer
                // after loading.
                m_autoRefreshInterval = Int32.Parse(myKey.GetValue("AutoRefreshInterval").ToString());
            } catch {
            } finally {
                if (myKey != null)
                    myKey.Close();
            }
        }

        /// <summary>
        /// Formats a raw measurement, taken as thousandths of an inch, in UnitOfMeasure using the
        /// configured decimal separator. For 1000 the result is 1.000 for inches, 2.54 for
        /// centimeters and 25.4 for millimeters, each followed by a space and the unit
        /// abbreviation. Any other unit reaches the default branch, whose exception is swallowed,
        /// so the plain integer text is returned.
        /// </summary>
        public static string GetUnitString(int rawMeasurement) {
            string unit = String.Empty;
            try {
                NumberFormatInfo myFormat = new NumberFormatInfo();
                myFormat.NumberDecimalSeparator = DecimalSeparator;
                myFormat.NumberGroupSeparator = "";

                switch (UnitOfMeasure) {
                    case Units.Inches:
                        double inches = rawMeasurement * 0.001;
                        unit = inches.ToString("F3", myFormat) + " " + BtStrings.IDS_INCHES_ABBR;
                        break;
                    case Units.Centimeters:
                        double centimeters = rawMeasurement * 0.00254;
                        unit = centimeters.ToString("F2", myFormat) + " " + BtStrings.IDS_CENTIMETERS_ABBR;
                        break;
                    case Units.Millimeters:
                        double millimeters = rawMeasurement * 0.0254;
                        unit = millimeters.ToString("F1", myFormat) + " " + BtStrings.IDS_MILLIMETERS_ABBR;
                        break;
                    default:
                        unit = rawMeasurement.ToString();
                        throw new Exception("Invalid unit of measure preference.");
                }
            } catch (Exception) { }
            return unit;
        }

        public static bool AutoRefreshEnabled {
            get { return m_autoRefreshEnabled; }
            set {
                m_autoRefreshEnabled = value;
                UpdateRefreshTimer();
            }
        }

        public static int AutoRefreshInterval {
            get { return m_autoRefreshInterval; }
            set {
                m_autoRefreshInterval = value;
                UpdateRefreshTimer();
            }
        }

        public static bool RunAsReprintConsole {
            get { return m_runAsReprintOnly; }
            set { m_runAsReprintOnly = value; }
        }

        /// <summary>
        /// Also pushes the value to SGridView so the grids follow it.
        /// </summary>
        public static bool AutoExpandGroups {
            get { return m_autoExpandGroups; }
            set { m_autoExpandGroups = value;
                SGridView.AutoExpandGroups = value;
            }
        }

        public static LabelImageSources LabelImageSource {
            get { return m_labelImageSource; }
            set { m_labelImageSource = value; }
        }

        /// <summary>
        /// SystemDefault is resolved once, at set time, from the current region: metric gives
        /// Centimeters, otherwise Inches. UnitOfMeasure therefore never holds SystemDefault after
        /// this setter runs.
        /// </summary>
        public static Units UnitPreference {
            get { return m_unitPreference; }
            set {
                m_unitPreference = value;
                if (value == Units.SystemDefault)
                    m_unitOfMeasure = DefaultUnitPreference;
                else
                    m_unitOfMeasure = m_unitPreference;
            }
        }
        public static Units DefaultUnitPreference {
            get {
                if (RegionInfo.CurrentRegion.IsMetric)
                    return Units.Centimeters;
                else
                    return Units.Inches;
            }
        }
        public static Units UnitOfMeasure { get { return m_unitOfMeasure; } }

        /// <summary>
        /// Caches the separator string. SystemDefault takes the current culture's separator at this
        /// moment, Period gives "." and Comma gives ",".
        /// </summary>
        public static DecimalSeparators DecimalPreference {
            get { return m_decimalPreference; }
            set {
                m_decimalPreference = value;
                if (value == DecimalSeparators.SystemDefault)
                    m_decimalSeparator = DefaultDecimalPreference;
                else
                    m_decimalSeparator =
                        (m_decimalPreference == DecimalSeparators.Period) ?
                        "." : ",";
            }
        }
        public static string DefaultDecimalPreference {
            get {
                return System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            }
        }

        /// <summary>
        /// Fills the cache lazily when no setter has run yet, e.g. when the registry held no
        /// DecimalSeparator value. Once filled, only the DecimalPreference setter replaces it.
        /// </summary>
        public static string DecimalSeparator {
            get {
                if (m_decimalSeparator != null)
                    return m_decimalSeparator;
                if (m_decimalPreference == DecimalSeparators.SystemDefault)
                    m_decimalSeparator =
                        System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                else
                    m_decimalSeparator =
                        (m_decimalPreference == DecimalSeparators.Period) ?
                        "." : ",";
                return m_decimalSeparator;
            }
        }

        /// <summary>
        /// An equal LCID still reapplies the culture to the thread, strings and application and
        /// rewrites the registry language, but raises none of the three events. Events fire in this
        /// order: BeforeLanguageChanging before the field changes, then LanguageChanging, then
        /// LanguageChanged. An exception anywhere, including from a handler, is swallowed and stops
        /// the remaining steps.
        /// </summary>
        public static CultureInfo CurrentCulture {
            get { return m_currentCulture; }
            set {
                try {
                    bool cultureChanged = (m_currentCulture.LCID != value.LCID);
                    if (cultureChanged && BeforeLanguageChanging != null)
                        BeforeLanguageChanging(value);

                    m_currentCulture = value;

                    Thread.CurrentThread.CurrentUICulture = m_currentCulture;
                    BtStrings.Culture = m_currentCulture;
                    Thread.CurrentThread.CurrentCulture = m_currentCulture;
                    Application.CurrentCulture = m_currentCulture;

                    RegistryKey myKey = null;

                    try {
                        myKey = Registry.CurrentUser.CreateSubKey(UiHelper.RegistryLanguagePath);
                        //we will retrieve it as string in ("") and not the null or Object type
                        string language = "";
                        // An empty string is written while the default culture is in use.
                        // Otherwise LCID 127 is written as en-US, and any other culture as its
                        // IETF tag.
                        if (!UiHelper.UsingDefaultCulture) {
                            if (m_currentCulture.LCID == 0x007f) {// 127
                                language = "en-US";
                            }
                            else {
                                language = m_currentCulture.IetfLanguageTag;
                            }
                        }

                        myKey.SetValue("Language", language);
                    } catch {
                    } finally {
                        if (myKey != null)
                            myKey.Close();
                    }

                    if (cultureChanged && LanguageChanging != null)
                        LanguageChanging(m_currentCulture);

                    if (cultureChanged && LanguageChanged != null)
                        LanguageChanged(m_currentCulture);
                } catch (Exception) { }
            }
        }

        /// <summary>
        /// Falls back to the built-in resource icon when no QueryAppIcon handler is attached.
        /// </summary>
        public static Icon AppIcon {
            get {
                if (m_queryAppIcon != null)
                    return m_queryAppIcon();
                else
                    return Properties.Resources.HistoryExplorer_Icon;
            }
        }

        /// <summary>
        /// Every AutoConnect getter dereferences this builder, so this property must be set before
        /// any of them is read. The setter parses the string and forces a 15-second connect
        /// timeout, so the getter returns the string with that timeout.
        /// </summary>
        public static string AutoConnectConnectionString {
            get {
                return m_autoConnectString.ToString();
            }
            set {
                m_autoConnectString = new SqlConnectionStringBuilder(value);
                m_autoConnectString.ConnectTimeout = 15;
            }
        }
        public static bool AutoConnectEnabled {
            get { return m_autoConnectEnabled; }
            set { m_autoConnectEnabled = value; }
        }
        public static bool RunDbWizard {
            get { return m_runDbWizard; }
            set { m_runDbWizard = value; }
        }

        #region Code for auto-connecting in console reprint mode
        public static string AutoConnectServer {
            get { 
            SqlDSNameHelper serverInfo = new SqlDSNameHelper(m_autoConnectString.DataSource);
                return serverInfo.FullName; }
        }

        public static string AutoConnectDatabase {
            get { return m_autoConnectString.InitialCatalog; }
        }

        /// <summary>
        /// Any connection string without integrated security is reported as SQL authentication.
        /// </summary>
        public static int AutoConnectAuthentication {
            get {
                if (m_autoConnectString.IntegratedSecurity) {
                    return 0; //BtAuthType.eWindows = 0
                } else {
                    return 1; //BtAuthType.eSql = 1
                }
            }
        }
        
        public static string AutoConnectLogin {
            get { return m_autoConnectString.UserID; }
        }

        public static string AutoConnectPassword {
            get { return m_autoConnectString.Password; }
        }
        #endregion
    }
}
