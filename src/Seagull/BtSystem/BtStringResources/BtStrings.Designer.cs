namespace Seagull.BtSystem.BtStringResources {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    ///   Strings looked up by name (resource names stored in the System Database, the job
    ///   state descriptions, the MSG_ message texts) are read through ResourceManager.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class BtStrings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal BtStrings() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Seagull.BtSystem.BtStringResources.BtStrings", typeof(BtStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string IDS_AUTO { get { return ResourceManager.GetString("IDS_AUTO", resourceCulture); } }
        public static string IDS_BARTENDER_ERROR { get { return ResourceManager.GetString("IDS_BARTENDER_ERROR", resourceCulture); } }
        public static string IDS_BEGIN_SEARCH { get { return ResourceManager.GetString("IDS_BEGIN_SEARCH", resourceCulture); } }
        public static string IDS_CATEGORY { get { return ResourceManager.GetString("IDS_CATEGORY", resourceCulture); } }
        public static string IDS_CENTIMETERS { get { return ResourceManager.GetString("IDS_CENTIMETERS", resourceCulture); } }
        public static string IDS_CENTIMETERS_ABBR { get { return ResourceManager.GetString("IDS_CENTIMETERS_ABBR", resourceCulture); } }
        public static string IDS_CLEAR_SEARCH { get { return ResourceManager.GetString("IDS_CLEAR_SEARCH", resourceCulture); } }
        public static string IDS_CLEAR_SEARCH_WITH_HOTKEY { get { return ResourceManager.GetString("IDS_CLEAR_SEARCH_WITH_HOTKEY", resourceCulture); } }
        public static string IDS_COMMENT { get { return ResourceManager.GetString("IDS_COMMENT", resourceCulture); } }
        public static string IDS_COMPUTER { get { return ResourceManager.GetString("IDS_COMPUTER", resourceCulture); } }
        public static string IDS_CREATED_TIME { get { return ResourceManager.GetString("IDS_CREATED_TIME", resourceCulture); } }
        public static string IDS_DATABASE { get { return ResourceManager.GetString("IDS_DATABASE", resourceCulture); } }
        public static string IDS_DECIMAL_COMMA { get { return ResourceManager.GetString("IDS_DECIMAL_COMMA", resourceCulture); } }
        public static string IDS_DECIMAL_PERIOD { get { return ResourceManager.GetString("IDS_DECIMAL_PERIOD", resourceCulture); } }
        public static string IDS_DESCRIPTION { get { return ResourceManager.GetString("IDS_DESCRIPTION", resourceCulture); } }
        public static string IDS_DOCUMENT_REVISION { get { return ResourceManager.GetString("IDS_DOCUMENT_REVISION", resourceCulture); } }
        public static string IDS_DOMAIN { get { return ResourceManager.GetString("IDS_DOMAIN", resourceCulture); } }
        public static string IDS_EVENT_TIME { get { return ResourceManager.GetString("IDS_EVENT_TIME", resourceCulture); } }
        public static string IDS_EVENT_TIME_UTC { get { return ResourceManager.GetString("IDS_EVENT_TIME_UTC", resourceCulture); } }
        public static string IDS_FORMATNAME { get { return ResourceManager.GetString("IDS_FORMATNAME", resourceCulture); } }
        public static string IDS_FORMATPATH { get { return ResourceManager.GetString("IDS_FORMATPATH", resourceCulture); } }
        public static string IDS_GENERATED { get { return ResourceManager.GetString("IDS_GENERATED", resourceCulture); } }
        public static string IDS_INCHES { get { return ResourceManager.GetString("IDS_INCHES", resourceCulture); } }
        public static string IDS_INCHES_ABBR { get { return ResourceManager.GetString("IDS_INCHES_ABBR", resourceCulture); } }
        public static string IDS_INVENTORY_EVENT_OVERVIEW { get { return ResourceManager.GetString("IDS_INVENTORY_EVENT_OVERVIEW", resourceCulture); } }
        public static string IDS_ITEM_PROPERTIES { get { return ResourceManager.GetString("IDS_ITEM_PROPERTIES", resourceCulture); } }
        public static string IDS_JOB_NAME { get { return ResourceManager.GetString("IDS_JOB_NAME", resourceCulture); } }
        public static string IDS_LAST_MODIFIED { get { return ResourceManager.GetString("IDS_LAST_MODIFIED", resourceCulture); } }
        public static string IDS_LAST_STATUS { get { return ResourceManager.GetString("IDS_LAST_STATUS", resourceCulture); } }
        public static string IDS_LOADING_FINALIZING { get { return ResourceManager.GetString("IDS_LOADING_FINALIZING", resourceCulture); } }
        public static string IDS_LOADING_MODULE { get { return ResourceManager.GetString("IDS_LOADING_MODULE", resourceCulture); } }
        public static string IDS_MESSAGE { get { return ResourceManager.GetString("IDS_MESSAGE", resourceCulture); } }
        public static string IDS_MILLIMETERS { get { return ResourceManager.GetString("IDS_MILLIMETERS", resourceCulture); } }
        public static string IDS_MILLIMETERS_ABBR { get { return ResourceManager.GetString("IDS_MILLIMETERS_ABBR", resourceCulture); } }
        public static string IDS_MODEL { get { return ResourceManager.GetString("IDS_MODEL", resourceCulture); } }
        public static string IDS_NAME { get { return ResourceManager.GetString("IDS_NAME", resourceCulture); } }
        public static string IDS_NO { get { return ResourceManager.GetString("IDS_NO", resourceCulture); } }
        public static string IDS_NONE { get { return ResourceManager.GetString("IDS_NONE", resourceCulture); } }
        public static string IDS_NOTES { get { return ResourceManager.GetString("IDS_NOTES", resourceCulture); } }
        public static string IDS_ORIGINALLY { get { return ResourceManager.GetString("IDS_ORIGINALLY", resourceCulture); } }
        public static string IDS_PART_NUMBER { get { return ResourceManager.GetString("IDS_PART_NUMBER", resourceCulture); } }
        public static string IDS_PORT { get { return ResourceManager.GetString("IDS_PORT", resourceCulture); } }
        public static string IDS_PRINTERSTATUS { get { return ResourceManager.GetString("IDS_PRINTERSTATUS", resourceCulture); } }
        public static string IDS_PRINTER_NAME { get { return ResourceManager.GetString("IDS_PRINTER_NAME", resourceCulture); } }
        public static string IDS_QUANTITY_DELTA { get { return ResourceManager.GetString("IDS_QUANTITY_DELTA", resourceCulture); } }
        public static string IDS_QUANTITY_RECEIVED { get { return ResourceManager.GetString("IDS_QUANTITY_RECEIVED", resourceCulture); } }
        public static string IDS_QUANTITY_USED { get { return ResourceManager.GetString("IDS_QUANTITY_USED", resourceCulture); } }
        public static string IDS_SEARCHING { get { return ResourceManager.GetString("IDS_SEARCHING", resourceCulture); } }
        public static string IDS_SEARCH_WITH_HOTKEY { get { return ResourceManager.GetString("IDS_SEARCH_WITH_HOTKEY", resourceCulture); } }
        public static string IDS_SEE_PRINT_MESSAGES { get { return ResourceManager.GetString("IDS_SEE_PRINT_MESSAGES", resourceCulture); } }
        public static string IDS_SERVER { get { return ResourceManager.GetString("IDS_SERVER", resourceCulture); } }
        public static string IDS_SEVERITY { get { return ResourceManager.GetString("IDS_SEVERITY", resourceCulture); } }
        public static string IDS_SYSTEM_DEFAULT { get { return ResourceManager.GetString("IDS_SYSTEM_DEFAULT", resourceCulture); } }
        public static string IDS_TOTAL_STOCK { get { return ResourceManager.GetString("IDS_TOTAL_STOCK", resourceCulture); } }
        public static string IDS_TYPE { get { return ResourceManager.GetString("IDS_TYPE", resourceCulture); } }
        public static string IDS_UNKNOWN { get { return ResourceManager.GetString("IDS_UNKNOWN", resourceCulture); } }
        public static string IDS_USER { get { return ResourceManager.GetString("IDS_USER", resourceCulture); } }
        public static string IDS_USER_DEFINED_ATTRIBUTES { get { return ResourceManager.GetString("IDS_USER_DEFINED_ATTRIBUTES", resourceCulture); } }
        public static string IDS_VALUE { get { return ResourceManager.GetString("IDS_VALUE", resourceCulture); } }
        public static string IDS_WINDOWS_DEFAULT { get { return ResourceManager.GetString("IDS_WINDOWS_DEFAULT", resourceCulture); } }
        public static string IDS_WORKGROUP { get { return ResourceManager.GetString("IDS_WORKGROUP", resourceCulture); } }
        public static string IDS_XSL_BTAPP_SETTINGS { get { return ResourceManager.GetString("IDS_XSL_BTAPP_SETTINGS", resourceCulture); } }
        public static string IDS_XSL_LABEL_FORMAT_DETAILS { get { return ResourceManager.GetString("IDS_XSL_LABEL_FORMAT_DETAILS", resourceCulture); } }
        public static string IDS_XSL_MEDIA_HANDLING_OPTIONS { get { return ResourceManager.GetString("IDS_XSL_MEDIA_HANDLING_OPTIONS", resourceCulture); } }
        public static string IDS_XSL_OBJECT_PRINT_METHODS { get { return ResourceManager.GetString("IDS_XSL_OBJECT_PRINT_METHODS", resourceCulture); } }
        public static string IDS_XSL_PAGE_SETUP { get { return ResourceManager.GetString("IDS_XSL_PAGE_SETUP", resourceCulture); } }
        public static string IDS_XSL_PERFORMANCE_OPTIONS { get { return ResourceManager.GetString("IDS_XSL_PERFORMANCE_OPTIONS", resourceCulture); } }
        public static string IDS_XSL_PRINTER_DETAILS { get { return ResourceManager.GetString("IDS_XSL_PRINTER_DETAILS", resourceCulture); } }
        public static string IDS_XSL_PRINT_JOB_OVERVIEW { get { return ResourceManager.GetString("IDS_XSL_PRINT_JOB_OVERVIEW", resourceCulture); } }
        public static string IDS_XSL_PRINT_SETUP_OPTIONS { get { return ResourceManager.GetString("IDS_XSL_PRINT_SETUP_OPTIONS", resourceCulture); } }
        public static string IDS_XSL_SELECTED_PRINT_JOB_DETAILS { get { return ResourceManager.GetString("IDS_XSL_SELECTED_PRINT_JOB_DETAILS", resourceCulture); } }
        public static string IDS_XSL_SUMMARY { get { return ResourceManager.GetString("IDS_XSL_SUMMARY", resourceCulture); } }
        public static string IDS_YES { get { return ResourceManager.GetString("IDS_YES", resourceCulture); } }
    }
}
