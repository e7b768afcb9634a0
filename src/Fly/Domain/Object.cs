using System;
using System.Collections.Generic;

namespace Fly.Domain
{
    /// <summary>
    /// An object of a mission map, with its named properties as text.
    /// </summary>
    [Serializable]
    public class Object
    {
        public string name;
        public float x;
        public float y;
        public float width;
        public float height;
        public List<Property> properties = new List<Property>();

        [Serializable]
        public class Property
        {
            public string name;
            public string value;
        }

        /// <summary>
        /// The property's text, else the default's; a null default gives null.
        /// </summary>
        public string GetProperty(string name, object defaultValue)
        {
            foreach (Property property in properties)
            {
                if (property.name.Equals(name))
                {
                    return property.value;
                }
            }
            return defaultValue == null ? null : defaultValue.ToString();
        }
    }
}
