/*
 * Reads the site children of an environment's sites element as a basic map keyed by url; they are
 * checked only when a request is available.
 */
#region

using System.Configuration;

#endregion

namespace NORSAREL.Web.DynamicConfiguration
{
    public class SiteElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new SiteElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((SiteElement)element).Url;
        }

        protected override string ElementName
        {
            get { return "site"; }
        }

        protected override bool IsElementName(string elementName)
        {
            // Only children tagged exactly "site" become items; as a BasicMap, the collection does
            // not recognise add, remove and clear tags.
            return !string.IsNullOrEmpty(elementName) && elementName == "site";
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        public SiteElement this[int index]
        {
            get { return BaseGet(index) as SiteElement; }
        }
    }
}
