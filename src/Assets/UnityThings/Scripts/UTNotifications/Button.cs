/*
 * Holds a button's title and optional string user data, which JsonUtils serializes into JSON.
 */
using System.Collections.Generic;

namespace UTNotifications
{
    /// <summary>Button</summary>
    public class Button
    {
        public string title;
        public IDictionary<string, string> userData;
 
        public Button(string title, IDictionary<string, string> userData = null)
        {
            this.title = title;
            this.userData = userData;
        }
    }
}
