/*
 * Picks one environment from the "dynamicConfiguration" section and overwrites in-memory
 * AppSettings values and connection strings with that environment's entries. ApplyConfiguration
 * walks the environments, asks IsCurrentEnvironment whether each matches the machine name or
 * request host, and passes the match to the two Apply helpers. After one successful run a flag,
 * guarded by a double-checked lock, makes later calls return at once.
 */
#region

using System;
using System.Configuration;
using System.Reflection;
using System.Web;

#endregion

namespace NORSAREL.Web.DynamicConfiguration
{
    public class DynamicConfigurationManager
    {
        /// <summary>
        /// Created during type initialization, so the section is read once and all callers share
        /// this state.
        /// </summary>
        private static readonly DynamicConfigurationManager instance
            = new DynamicConfigurationManager();

        private static object lockObject = new Object();

        /// <summary>
        /// Null when the configuration has no "dynamicConfiguration" section, because of the as
        /// cast.
        /// </summary>
        private DynamicConfigurationSection configurationSection;
        private string environmentName;
        private bool isConfigurationApplied;

        public event EventHandler BaseConfigurationCompleted;

        private DynamicConfigurationManager()
        {
            isConfigurationApplied = false;
            configurationSection =
                ConfigurationManager.GetSection("dynamicConfiguration") as DynamicConfigurationSection;
            environmentName = null;
        }

        /// <summary>
        /// Machine entries are checked first and need no request; site entries are compared with
        /// the request host only when a context is given. Both sides are lower-cased invariantly,
        /// so "WEB01" matches "web01". The host excludes scheme and port, so a site url holding
        /// either never matches.
        /// </summary>
        private bool IsCurrentEnvironment(EnvironmentElement environmentElement, HttpContext httpContext)
        {
            var machineName = Environment.MachineName.ToLowerInvariant();
            foreach (MachineElement machineElement in environmentElement.Machines)
            {
                if (machineElement.Name.ToLowerInvariant() == machineName)
                    return true;
            }

            if (httpContext != null)
            {
                var host = httpContext.Request.Url.Host.ToLowerInvariant();
                foreach (SiteElement siteElement in environmentElement.Sites)
                {
                    if (siteElement.Url.ToLowerInvariant() == host)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only keys already in the base AppSettings can change; the first unknown key throws, and
        /// keys before it stay overwritten.
        /// </summary>
        private void ApplyAppSettingsConfiguration(KeyValueConfigurationCollection keyValueConfigurationCollection)
        {
            var appSettings = ConfigurationManager.AppSettings;
            foreach (KeyValueConfigurationElement keyValueConfigurationElement in keyValueConfigurationCollection)
            {
                if (appSettings[keyValueConfigurationElement.Key] != null)
                {
                    appSettings[keyValueConfigurationElement.Key] = keyValueConfigurationElement.Value;
                }
                else
                {
                    throw new InvalidOperationException(string.Format(
                        "Creating a new AppSettings item is not supported.  The key '{0}' must be declared in the base AppSettings element before it can be dynamically changed.",
                        keyValueConfigurationElement.Key));
                }
            }
        }

        private void ApplyConnectionStringConfiguration(ConnectionStringSettingsCollection connectionStringSettingsCollection)
        {
            var connectionStrings = ConfigurationManager.ConnectionStrings;
            // The run-time connection string collection is read-only; clearing its non-public flag
            // lets Remove and Add run, and it is set again once every entry is applied.
            var fieldInfo = typeof (ConfigurationElementCollection).GetField("bReadOnly", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fieldInfo != null)
                fieldInfo.SetValue(connectionStrings, false);

            foreach (ConnectionStringSettings connectionStringSettings in connectionStringSettingsCollection)
            {
                if (connectionStrings[connectionStringSettings.Name] != null)
                {
                    connectionStrings.Remove(connectionStrings[connectionStringSettings.Name]);
                    connectionStrings.Add(connectionStringSettings);
                }
                else
                {
                    throw new InvalidOperationException(string.Format(
                        "Creating a new ConnectionString item is not supported.  The connection string named '{0}' must be declared in the base ConnectionStrings element before it can be dynamically changed.",
                        connectionStringSettings.Name));
                }
            }
            if (fieldInfo != null)
                fieldInfo.SetValue(connectionStrings, true);
        }

        public bool IsConfigurationApplied
        {
            get { return isConfigurationApplied; }
        }

        public string EnvironmentName
        {
            get
            {
                if (!IsConfigurationApplied)
                {
                    return null;
                }
                return environmentName;
            }
        }

        public static DynamicConfigurationManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Environments are tried in declared order and the first match wins. No match, or a
        /// failure in a helper, leaves the applied flag false, so the next call tries again.
        /// </summary>
        public void ApplyConfiguration(HttpContext httpContext)
        {
            // Skips the lock once applied; the second check inside the lock stops a waiting thread
            // from applying twice.
            if (IsConfigurationApplied)
                return;

            lock (lockObject)
            {
                if (IsConfigurationApplied)
                    return;

                bool isFound = false;
                foreach (EnvironmentElement environmentElement in configurationSection.Environments)
                {
                    if (IsCurrentEnvironment(environmentElement, httpContext))
                    {
                        isFound = true;
                        if (!string.IsNullOrEmpty(environmentElement.Name))
                        {
                            environmentName = environmentElement.Name;
                        }

                        ApplyAppSettingsConfiguration(environmentElement.AppSettings);
                        ApplyConnectionStringConfiguration(environmentElement.ConnectionStrings);
                        break;
                    }
                }

                if (!isFound)
                {
                    throw new ApplicationException("An environment configuration was not found for this instance. Verify that an environment configuration is configured for this instance and reload the application.");
                }

                // Raised while IsConfigurationApplied is still false, so a handler reading
                // EnvironmentName gets null.
                if (BaseConfigurationCompleted != null)
                {
                    BaseConfigurationCompleted(instance, null);
                }

                isConfigurationApplied = true;
            }
        }
    }
}
