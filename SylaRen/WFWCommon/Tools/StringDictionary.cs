/*
 * Extends a WPF ResourceDictionary with a string-keyed indexer that returns entries as strings and
 * throws when none matches, so text resources defined in the dictionary can be looked up from
 * code.
 */
using System;
using System.Windows;

namespace SylaRen.WFWCommon.Tools
{
    /// <summary>
    /// Allows indexing into resource dictionaries by resource key.  Doesn't really depend on the Resource Dictionary beyond that however.
    /// </summary>
    public class StringDictionary : ResourceDictionary 
    {
        /// <summary>
        /// Object used to access the collection synchronously, to insure a full build and avoid partially built collections.
        /// </summary>
        private object syncObj = new object();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public StringDictionary()
            : base()
        {
        }

        /// <summary>
        /// Treats each entry as a string and allows indexing out by their key strings.
        /// </summary>
        /// <param name="key">Key strings for the entries.</param>
        /// <returns>The value for the matching key.</returns>
        /// <exception cref="ArgumentException">No string value matches the key.</exception>
        public string this[string key]
        {
            get
            {
                string returnValue;

                // Synchronously access, the ResourceDictionary is not compatible with multithreading.
                lock (this.syncObj)
                {
                    // The lock covers only reads made through this indexer; the as cast turns a
                    // non-string entry into null, so it is reported the same way as a missing key.
                    returnValue = base[key] as string;
                }

                // Throw on failure.
                if (returnValue == null)
                {
                    // Both a missing key and a non-string value end here, so callers get an
                    // exception rather than a null string.
                    throw new ArgumentException(key + " not found");
                }

                return returnValue;
            }
        }
    }
}
