/*
 * Converts notification buttons and their user data into JSON nodes. The button overload builds an
 * array of objects, each with a title and, when present, a nested userData object made by the
 * dictionary overload. Both overloads return null for null or empty input.
 */
using System.Collections.Generic;
 
namespace UTNotifications
{
    /// <summary>JsonUtils</summary>
    public sealed class JsonUtils
    {
        public static JSONArray ToJson(ICollection<Button> buttons)
        {
            if (buttons == null) return null;
            if (buttons.Count == 0) return null;
 
            var jsonArray = new JSONArray();
            foreach (var button in buttons)
            {
                var jsonButton = new JSONClass();
                jsonButton.Add("title", button.title);
                var userData = ToJson(button.userData);
                // Null or empty user data yields null, so the key is left out rather than written
                // empty.
                if (userData != null)
                {
                    jsonButton.Add("userData", userData);
                }
                jsonArray.Add(jsonButton);
            }
            return jsonArray;
        }
 
        public static JSONNode ToJson(IDictionary<string, string> userData)
        {
            if (userData == null) return null;
            if (userData.Count == 0) return null;
 
            var jsonObject = new JSONClass();
            foreach (var data in userData)
            {
                // Each value is stored as a JSON string value under its key.
                jsonObject.Add(data.Key, new JSONData(data.Value));
            }
 
            return jsonObject;
        }
    }
}
