/*
 * Maps the "dynamicConfiguration" section, whose environment elements sit directly inside it with
 * no wrapping collection element.
 */
#region

using System.Configuration;
using System.Web;

#endregion

namespace NORSAREL.Web.DynamicConfiguration
{
    public class DynamicConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("", IsDefaultCollection = true, IsKey = false, IsRequired = true)]
        public EnvironmentElementCollection Environments
        {
            get { return base[""] as EnvironmentElementCollection; }
            set { base[""] = value; }
        }
    }
}
