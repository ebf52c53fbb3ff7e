using System.Globalization;

namespace Seagull.BtSystem.UI
{
    /// <summary>Implemented by controls that follow a change of the program's language.</summary>
    public interface ILocalizable
    {
        /// <summary>Applies the resources of the given culture.</summary>
        void Localize(CultureInfo culture);
        /// <summary>Updates what the resources don't hold (computed captions, sizes).</summary>
        void NonResourceManagerLocalize();
    }
}
