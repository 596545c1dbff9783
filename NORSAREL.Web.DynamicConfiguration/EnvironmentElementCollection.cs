/*
 * Reads the environment children of the section as a basic map keyed by each element's name.
 */
#region

using System.Configuration;

#endregion

namespace NORSAREL.Web.DynamicConfiguration
{
    public class EnvironmentElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new EnvironmentElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((EnvironmentElement)element).Name;
        }

        protected override string ElementName
        {
            get { return "environment"; }
        }

        /// <summary>
        /// Only children tagged exactly "environment", case-sensitive, become items; as a BasicMap,
        /// the collection does not recognise add, remove and clear tags.
        /// </summary>
        protected override bool IsElementName(string elementName)
        {
            return !string.IsNullOrEmpty(elementName) && elementName == "environment";
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        public EnvironmentElement this[int index]
        {
            get { return BaseGet(index) as EnvironmentElement; }
        }
    }
}
