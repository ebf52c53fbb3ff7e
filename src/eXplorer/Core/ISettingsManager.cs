/*
 * Contract for loading and persisting ApplicationSettings as one whole object.
 */
namespace eXplorer.Core
{
    public interface ISettingsManager
    {
        ApplicationSettings ReadSettings();
        void SaveSettings(ApplicationSettings settings);
    }
}
