/*
 * Sends form posts to the game server in two ways: an asynchronous one that adds the username,
 * parses the JSON reply and passes it to a callback, and a synchronous one that posts a prepared
 * form string and returns the raw reply in a WebResponse.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using Rage;

namespace PoliceLifeS.Scripts.WebRequestContent
{
    static class WebRequestManager
    {
        /// <summary>
        /// Pairs a callback with the extra arguments it should receive; SendResponse calls
        /// handler(parsed reply, arguments).
        /// </summary>
        public class RequestResponseObject
        {
            public Action<dynamic, dynamic[]> handler;
            public object[] arguments;
        }

        /// <summary>
        /// Runs on a new fiber; the fields are ousername followed by postData in list order. The
        /// reply must be a JSON object, e.g. {"ok":true} becomes a dictionary with key ok. The
        /// handler runs inside the try, so an exception from it is shown as the network error just
        /// like a network or parse failure.
        /// </summary>
        public static void SendResponse(List<KeyValuePair<string, string>> postData, RequestResponseObject request)
        {
            GameFiber.StartNew(delegate ()
            {
                try
                {
                    using WebClient wc = new WebClient();
                    NameValueCollection sendingString = new NameValueCollection();
                    sendingString.Add("ousername", PlayerAuthenticate.onlineUsername);
                    foreach (KeyValuePair<string, string> pair in postData)
                    {
                        sendingString.Add(pair.Key, pair.Value);
                    }

                    // Start post response
                    byte[] response = wc.UploadValues(PlayerAuthenticate.serverURL, sendingString);

                    Dictionary<string, object> result = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(Encoding.UTF8.GetString(response));
                    request.handler(result, request.arguments);
                }
                catch
                {
                    PlayerAuthenticate.DisplayNetworkError();
                }
            });
        }

        /// <summary>
        /// Blocks until the server answers and lets every exception reach the caller. postData is
        /// sent as is, so it must already be form-encoded, e.g. "a=1&amp;b=2"; ContentLength is the
        /// UTF-8 byte count, which differs from the string length once non-ASCII characters appear.
        /// </summary>
        public static WebResponse SendResponse(string postData)
        {
            string content;
            WebResponse webResponse = null;

            // Erzeugen der Anfrage
            WebRequest webRequest = WebRequest.Create("https://gameserver.example/endpoint");

            // Die Methode fuer die Anfrage festlegen
            webRequest.Method = "POST";

            // Die Post-Daten in eine Byte-Sequenz verpacken
            byte[] byteData = UTF8Encoding.UTF8.GetBytes(postData);

            // Den ContentType festlegen
            webRequest.ContentType = "application/x-www-form-urlencoded";

            // Die Laenge der Post-Daten angeben
            webRequest.ContentLength = byteData.Length;

            // Den RequestStream anfordern
            using Stream postStream = webRequest.GetRequestStream();

            // Die Post-Daten in den RequestStream schreiben
            postStream.Write(byteData, 0, byteData.Length);
            // The body is fully written and the stream closed before GetResponse is called.
            postStream.Close();

            // Die Response erhalten
            using System.Net.WebResponse httpResponse = webRequest.GetResponse();
            // Writes the HTTP status text to the process console, not the game console.
            Console.WriteLine(((HttpWebResponse)httpResponse).StatusDescription);

            // Den ResponseStream anfordern
            using Stream answerStream = httpResponse.GetResponseStream();
            using StreamReader answerReader = new StreamReader(answerStream);

            // Den ResponseStream auslesen
            content = answerReader.ReadToEnd();

            //Das WebResponse-Objekt erzeugen
            webResponse = new WebResponse(postData, content);

            // Das WebResponse-Objekt zurueckgeben
            return webResponse;
        }


    }
}
