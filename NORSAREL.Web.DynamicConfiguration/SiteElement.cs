/*
 * Holds one url value that is compared case-insensitively with the request host to select its
 * environment.
 */
#region

using System.Configuration;

#endregion

namespace NORSAREL.Web.DynamicConfiguration
{
    public class SiteElement : ConfigurationElement
    {
        [ConfigurationProperty("url", IsRequired = true, IsKey = true)]
        public string Url
        {
            get { return base["url"] as string; }
            set { base["url"] = value; }
        }
    }
}
