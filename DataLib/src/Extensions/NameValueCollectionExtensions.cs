using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace DataLib.Extensions
{
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// The pairs of the collection in their order, as FormUrlEncodedContent takes them.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> AsKeyValues(this NameValueCollection collection)
        {
            return collection.AllKeys.Select(key => new KeyValuePair<string, string>(key, collection[key]));
        }
    }
}
