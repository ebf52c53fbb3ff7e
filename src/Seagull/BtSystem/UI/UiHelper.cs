using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Seagull.BtSystem.UI
{
    public static class UiHelper
    {
        /// <summary>
        /// Key (under HKEY_CURRENT_USER) whose "Language" value holds the language tag the user
        /// chose; an empty value means the system's language is used.
        /// </summary>
        public static readonly string RegistryLanguagePath = @"Software\Seagull\Language";

        /// <summary>
        /// The culture the user chose, read from the "Language" value; null when none is stored
        /// or the stored tag is not a known culture.
        /// </summary>
        public static CultureInfo CurrentCulture
        {
            get
            {
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryLanguagePath))
                    {
                        string tag = key == null ? null : key.GetValue("Language") as string;
                        return string.IsNullOrEmpty(tag) ? null : CultureInfo.GetCultureInfo(tag);
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>True when the thread's UI culture is the system's own UI language.</summary>
        public static bool UsingDefaultCulture
        {
            get { return Thread.CurrentThread.CurrentUICulture.LCID == CultureInfo.InstalledUICulture.LCID; }
        }

        /// <summary>
        /// Applies the resources that the designer stored for <paramref name="type"/> in the given
        /// culture to the control and to each named child. With <paramref name="applyLayout"/>
        /// false only the texts are applied, so sizes and positions the user changed stay.
        /// </summary>
        public static void Localize(Control control, Type type, CultureInfo culture, bool applyLayout)
        {
            ComponentResourceManager resources = new ComponentResourceManager(type);
            Apply(resources, control, "$this", culture, applyLayout);
            LocalizeChildren(resources, control, culture, applyLayout);
        }

        private static void LocalizeChildren(ComponentResourceManager resources, Control parent, CultureInfo culture, bool applyLayout)
        {
            foreach (Control child in parent.Controls)
            {
                if (!string.IsNullOrEmpty(child.Name))
                    Apply(resources, child, child.Name, culture, applyLayout);
                LocalizeChildren(resources, child, culture, applyLayout);
            }
        }

        private static void Apply(ComponentResourceManager resources, Control control, string name, CultureInfo culture, bool applyLayout)
        {
            if (applyLayout)
            {
                resources.ApplyResources(control, name, culture);
                return;
            }
            string text = resources.GetString(name + ".Text", culture);
            if (text != null)
                control.Text = text;
        }

        /// <summary>The calendar date of <paramref name="date"/> at the time of day of <paramref name="time"/>.</summary>
        public static DateTime CombineDateTime(DateTime date, DateTime time)
        {
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second, time.Millisecond, date.Kind);
        }
    }
}
