/*
 * Holds one machine name that, compared case-insensitively with the computer name, selects its
 * environment.
 */
#region

using System.Configuration;

#endregion

namespace NORSAREL.Web.DynamicConfiguration
{
    public class MachineElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return base["name"] as string; }
            set { base["name"] = value; }
        }
    }
}
