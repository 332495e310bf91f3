/*
 * Keeps one process-wide settings object that starts from defaults. LoadSettings reads it from
 * isolated storage through PersistanceManager, SaveSettings writes it back, and each call logs a
 * trace line.
 */
using System;

using Veldavex.Business.Model;
using Veldavex.Business.Persistence;
using Veldavex.Business.Logging;

namespace Veldavex.Business.Configuration
{
    /// <summary>
    /// Handles the settings for the layer
    /// </summary>
    public class ConfigurationManager
    {
        /// <summary>
        /// Shared instance created when the type initializes; it is a public, writable field, so
        /// callers can replace it.
        /// </summary>
        public static ConfigurationManager Instance = new ConfigurationManager();

        /// <summary>
        /// Defaults with CheckVersion on; these stay in effect until a load replaces them.
        /// </summary>
        ConfigurationDef _settings = new ConfigurationDef { CheckVersion = true };

        public ConfigurationDef Settings
        {
            get
            {
                return _settings;
            }
        }


        /// <summary>
        /// Loads non-default settings
        /// </summary>
        public void LoadSettings()
        {
            PersistanceManager pm = PersistanceManager.Instance;

            try
            {
                // If loading throws, the catch below discards the exception and the settings
                // already held, the defaults at first, remain.
                var settings = pm.LoadIsolatedStorage(typeof (ConfigurationDef)) as ConfigurationDef;
                _settings = settings;
            }
            catch (Exception)
            {
            }

            LogManager.Trace("Loaded settings. Settings obj = " + _settings);
            
        }


        /// <summary>
        /// Saves the settings
        /// </summary>
        public void SaveSettings()
        {
            PersistanceManager pm = PersistanceManager.Instance;

            // Writes whatever _settings holds, so saving before any load stores the defaults.
            pm.SaveIsolatedStorage(_settings);

            LogManager.Trace("Saved settings.");
        }
    }
}
