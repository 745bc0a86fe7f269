// Stand-in for the maker's GALREVAN.Framework, which no registry serves.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GALREVAN.Framework.Common.ACL
{
    public class ACLObject
    {
        public string ObjectId { get; set; }

        [JsonExtensionData]
        public Dictionary<string, JsonElement> ExtensionData { get; set; }
    }
}
