/*
 * Fetches the player's money by posting selectMoney with the username and parsing the reply as an
 * integer; a non-numeric reply or a network failure throws to the caller.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Rage;
using PoliceLifeS.Scripts.WebRequestContent;


namespace PoliceLifeS.Scripts.PlayerCollection
{
    static class MoneyManager
    {
        public static int SelectMoney()
        {

            using WebClient wc = new WebClient();
            NameValueCollection sendingString = new NameValueCollection();
            
            sendingString.Add("selectMoney", PlayerAuthenticate.onlineUsername);

            byte[] response = wc.UploadValues(PlayerAuthenticate.serverURL, sendingString);

            int getmoney = int.Parse(Encoding.UTF8.GetString(response));

            return getmoney;
        }
    }
}
