/*
 * Holds the signed-in player's profile, built from the data of the server's Authorized message.
 * Each key is optional: a missing one leaves its property null, or Color.Empty for the colour. A
 * value that is present must be a string, or the cast throws.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PoliceLifeS.Scripts.WebRequestContent
{
    class AuthorizedLivePlayer
    {
        public AuthorizedLivePlayer(Dictionary<string, object> data)
        {
            if (data.ContainsKey("userName")) this.userName = (string)data["userName"];
            if (data.ContainsKey("userNameUrl")) this.userNameUrl = (string)data["userNameUrl"];
            // FromHtml takes forms such as #FF0000 or a colour name.
            if (data.ContainsKey("color")) this.color = System.Drawing.ColorTranslator.FromHtml((string)data["color"]);
            if (data.ContainsKey("level")) this.level = (string)data["level"];
        }
        public string userName
        {
            get;
            set;
        }
        public string userNameUrl
        {
            get;
            set;
        }
        public Color color
        {
            get;
            set;
        }
        public string level
        {
            get;
            set;
        }
    }
}
