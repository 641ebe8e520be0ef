using System.Collections.Generic;
using System.Text.Json;

namespace Yishimu
{
    /// <summary>
    /// Reads the game's data tables. Each table is a JSON array of row objects shipped as
    /// Resources/KEY.json; the rows fill the public fields of T by name.
    /// </summary>
    public class JsonManager : SingleTon<JsonManager>
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Returns a new list of the rows of table key on every call, so callers may change it
        /// freely.
        /// </summary>
        public List<T> Json2List<T>(string key)
        {
            return JsonSerializer.Deserialize<List<T>>(UnityEngine.Resources.Load<UnityEngine.TextAsset>(key).text, options);
        }
    }
}
