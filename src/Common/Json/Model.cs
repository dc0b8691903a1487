/*
 * Modules register keyed integer defaults in a description, and each model copies them and serves
 * reads by key.
 */
using System.Collections.Generic;

namespace Common.Json
{
    /// <summary>
    /// Integer settings by key, each starting at the default its description gives.
    /// </summary>
    public class Model
    {
        public class ModelDescription
        {
            internal readonly Dictionary<string, int> defaultValues = new Dictionary<string, int>();

            public void AddDescription(string key, int defaultValue)
            {
                // Adding the same key twice keeps the later default.
                defaultValues[key] = defaultValue;
            }
        }

        private readonly Dictionary<string, int> values;

        public Model(ModelDescription description)
        {
            // This is a copy, so a description added to later does not change this model.
            values = new Dictionary<string, int>(description.defaultValues);
        }

        public int GetInt(string key)
        {
            // A key that was never described throws KeyNotFoundException.
            return values[key];
        }
    }
}
