/*
 * Describes one environment: a required name, the machine names and site hosts that select it, and
 * the appSettings and connectionStrings entries that replace base values once it is chosen.
 */
#region

using System.Configuration;

#endregion

namespace NORSAREL.Web.DynamicConfiguration
{
    public class EnvironmentElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return base["name"] as string; }
            set { base["name"] = value; }
        }

        /// <summary>
        /// Optional; when absent the framework supplies an empty collection, so the manager
        /// iterates it without a null check.
        /// </summary>
        [ConfigurationProperty("sites", IsDefaultCollection = false, IsKey = false, IsRequired = false)]
        public SiteElementCollection Sites
        {
            get { return base["sites"] as SiteElementCollection; }
            set { base["sites"] = value; }
        }

        [ConfigurationProperty("machines", IsDefaultCollection = false, IsKey = false, IsRequired = false)]
        public MachineElementCollection Machines
        {
            get { return base["machines"] as MachineElementCollection; }
            set { base["machines"] = value; }
        }

        /// <summary>
        /// Uses the framework's KeyValueConfigurationCollection, so entries take the same add key
        /// and value form as the base appSettings element.
        /// </summary>
        [ConfigurationProperty("appSettings", IsDefaultCollection = false, IsKey = false, IsRequired = false)]
        public KeyValueConfigurationCollection AppSettings
        {
            get { return base["appSettings"] as KeyValueConfigurationCollection; }
            set { base["appSettings"] = value; }
        }

        [ConfigurationProperty("connectionStrings", IsDefaultCollection = false, IsKey = false, IsRequired = false)]
        public ConnectionStringSettingsCollection ConnectionStrings
        {
            get { return base["connectionStrings"] as ConnectionStringSettingsCollection; }
            set { base["connectionStrings"] = value; }
        }
    }
}
