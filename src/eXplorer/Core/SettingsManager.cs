/*
 * Loads and stores ApplicationSettings as JSON in one file whose path is fixed at construction.
 * ReadSettings does not return null: an empty or newly created file, or content that fails to
 * deserialize, gives a fresh ApplicationSettings. Content is decrypted with a fixed key before
 * parsing whenever decryption produces text.
 */
using eXplorer.Core;
using Newtonsoft.Json;
using System;
using System.IO;

namespace eXplorer.Core
{
    public class SettingsManager : ISettingsManager
    {
        private readonly string settingsFilePath;

        public SettingsManager(string settingsFilePath)
        {
            if (String.IsNullOrEmpty(settingsFilePath))
            {
                throw new ArgumentException("Value cannot be null or empty.", "settingsFilePath");
            }

            this.settingsFilePath = settingsFilePath;
        }

        public ApplicationSettings ReadSettings()
        {
            // OpenOrCreate creates an empty file when none exists, and the length check turns that
            // into default settings.
            using (StreamReader sr = new StreamReader(File.Open(settingsFilePath, FileMode.OpenOrCreate)))
            {
                string fileContent = sr.ReadToEnd();

                if (fileContent.Length == 0)
                {
                    return new ApplicationSettings();
                }

                string json = CryptHelper.DecryptString(fileContent, "<settings-key>");

                // SaveSettings writes unencrypted JSON, which this fallback accepts when
                // decryption yields nothing.
                if (string.IsNullOrEmpty(json))
                {
                    json = fileContent;
                }

                ApplicationSettings settings = null;

                try
                {
                    settings = JsonConvert.DeserializeObject<ApplicationSettings>(json);
                }
                catch (Exception ex)
                {
                    Logger.Log("Error in DeserializeObject<ApplicationSettings> -> create new ApplicationSettings(). Exception: " + ex.ToString());
                }

                return settings ?? new ApplicationSettings();
            }
        }

        public void SaveSettings(ApplicationSettings settings)
        {
            // The file is truncated on open, before serializing, so a failure in SerializeObject
            // leaves an empty file that ReadSettings reads as defaults.
            using (StreamWriter sw = new StreamWriter(File.Open(settingsFilePath, FileMode.Create)))
            {
                string json = JsonConvert.SerializeObject(settings);
                sw.Write(json);
            }
        }
    }
}
