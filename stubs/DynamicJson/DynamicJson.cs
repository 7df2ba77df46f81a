// Stand-in for the Codeplex.Data.DynamicJson library, which no package registry here serves.
// It holds only what EventUploader calls: Parse, reading and setting members, and ToString.
// Parsing and writing JSON are handed to Newtonsoft.Json.
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Codeplex.Data
{
    /// <summary>
    /// A JSON value whose members are read and set as dynamic members.
    /// </summary>
    public class DynamicJson : DynamicObject
    {
        private readonly JToken token;

        private DynamicJson(JToken token)
        {
            this.token = token;
        }

        /// <summary>
        /// Parses JSON text, leaving date strings as they are; an invalid text throws
        /// JsonReaderException.
        /// </summary>
        public static dynamic Parse(string json)
        {
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            return new DynamicJson(JsonConvert.DeserializeObject<JToken>(json, settings));
        }

        /// <summary>
        /// A JSON string, number or boolean gives its value; a missing member, or a value that is
        /// no object, makes the binder throw.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            JToken member;
            if (!(token is JObject obj) || !obj.TryGetValue(binder.Name, out member))
            {
                return false;
            }
            result = member is JValue value ? value.Value : member;
            return true;
        }

        /// <summary>
        /// Adds the member, or replaces the one of that name.
        /// </summary>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            if (!(token is JObject obj))
            {
                return false;
            }
            obj[binder.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            return true;
        }

        /// <summary>
        /// The JSON text, on one line.
        /// </summary>
        public override string ToString()
        {
            return token.ToString(Formatting.None);
        }
    }
}
