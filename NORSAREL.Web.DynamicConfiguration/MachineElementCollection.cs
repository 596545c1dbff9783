/*
 * Reads the machine children of an environment's machines element as a basic map keyed by name;
 * IsCurrentEnvironment checks this list first.
 */
#region

using System.Configuration;

#endregion

namespace NORSAREL.Web.DynamicConfiguration
{
    public class MachineElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new MachineElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((MachineElement)element).Name;
        }

        protected override string ElementName
        {
            get { return "machine"; }
        }

        protected override bool IsElementName(string elementName)
        {
            // Only children tagged exactly "machine" become items; as a BasicMap, the collection
            // does not recognise add, remove and clear tags.
            return !string.IsNullOrEmpty(elementName) && elementName == "machine";
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        public MachineElement this[int index]
        {
            get { return BaseGet(index) as MachineElement; }
        }
    }
}
