/*
 * Maps a null string to a caller-chosen default, empty unless given, so comparisons need no null
 * check.
 */
namespace eXplorer.Core.Extensions
{
    public static class StringExtensions
    {
        // USE: collection.Where(x=>x.SomeStr.GetValueOrDefault() == "value")

        public static string GetValueOrDefault(this string input, string defaultValue = "")
        {
            if (input == null) return defaultValue;
            return input;
        }
    }
}
