/*
 * Sends player-progress requests to a web backend and applies the replies. Each public method
 * builds a list of string key/value pairs whose "Methode" entry names the server operation. It
 * attaches a reply handler (and sometimes an arguments array) and passes both to
 * WebRequestManager.SendResponse. The matching private handler later receives a dynamic result and
 * acts only when the reply's success flag is true. Every sender does nothing unless
 * PlayerAuthenticate.isLogged is set. Confirmed arrest, pullover and on-duty counts chain into
 * UpdateExp, so one action can cause two requests: the counter update, then an experience award
 * whose reply may show a notification.
 */
using System.Collections.Generic;
namespace PoliceLifeS.Scripts
{
    internal static class ExperienceManager
    {
        public static void SelectPlayerInfo()
        {
            // Without a login nothing is sent, no handler runs, and Main.myPlayer keeps its
            // current values.
            if (WebRequestContent.PlayerAuthenticate.isLogged)
            {
                List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
                // The reply flag checked in each handler is the Methode value with a lowercase
                // first letter, e.g. GetPlayerData is confirmed by getPlayerData.
                list.Add(new KeyValuePair<string, string>("Methode", "GetPlayerData"));
                // No arguments are set on this request, so PlayerDataResponse never reads its
                // arguments parameter.
                WebRequestContent.WebRequestManager.RequestResponseObject request = new WebRequestContent.WebRequestManager.RequestResponseObject
                {
                    handler = PlayerDataResponse
                };
                WebRequestContent.WebRequestManager.SendResponse(list, request);
            }
        }

        /// <summary>
        /// Main.myPlayer changes only when the reply reports getPlayerData as true. Each of the
        /// three fields is parsed on its own, and a null or non-integer value sets that field to 0
        /// instead of keeping the old one. For example, userExp "abc" with userLevel "3" gives
        /// playerExp 0 and playerRang 3.
        /// </summary>
        private static void PlayerDataResponse(dynamic result, params dynamic[] arguments)
        {
            if (result.ContainsKey("getPlayerData") && result["getPlayerData"] == true)
            {
                // The null-conditional turns a null value into a null string, which int.TryParse
                // rejects, so the fallback of 0 applies.
                string userExp = result["userExp"]?.ToString();
                string userLevel = result["userLevel"]?.ToString();
                string userMoney = result["userMoney"]?.ToString();
                if (int.TryParse(userExp, out int exp))
                {
                    Main.myPlayer.playerExp = exp;
                }
                else
                {
                    Main.myPlayer.playerExp = 0;
                }
                if (int.TryParse(userLevel, out int level))
                {
                    Main.myPlayer.playerRang = level;
                }
                else
                {
                    Main.myPlayer.playerRang = 0;
                }
                if (int.TryParse(userMoney, out int money))
                {
                    Main.myPlayer.playerMoney = money;
                    return;
                }
                else
                {
                    Main.myPlayer.playerMoney = 0;
                    return;
                }
            }
        }

        /// <summary>
        /// Zero or negative counts send nothing. inShift is accepted but not read here.
        /// </summary>
        public static void AddArrestedPeds(int count, bool inShift)
        {
            if (WebRequestContent.PlayerAuthenticate.isLogged && count > 0)
            {
                List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
                list.Add(new KeyValuePair<string, string>("Methode", "AddArrestedPeds"));
                // Every field in these lists is a string, so the count travels as its decimal
                // text.
                list.Add(new KeyValuePair<string, string>("ArrestedPeds", count.ToString()));
                WebRequestContent.WebRequestManager.RequestResponseObject request = new WebRequestContent.WebRequestManager.RequestResponseObject
                {
                    handler = ArrestedPedResponse
                };
                WebRequestContent.WebRequestManager.SendResponse(list, request);
            }
        }

        /// <summary>
        /// A confirmed arrest count earns 2 EXP through a second request. Without confirmation, no
        /// experience is requested.
        /// </summary>
        private static void ArrestedPedResponse(dynamic result, params dynamic[] arguments)
        {
            if (result.ContainsKey("addArrestedPeds") && result["addArrestedPeds"] == true)
            {
                UpdateExp(2, "Good work, ~g~Suspect in Custody");
            }
        }

        /// <summary>
        /// displayNotification is stored in request.arguments so that ExpResponse receives it as
        /// arguments[0] when the reply arrives. Callers pass false to award experience silently.
        /// </summary>
        public static void UpdateExp(int exp, string reason, bool displayNotification = true)
        {
            if (WebRequestContent.PlayerAuthenticate.isLogged)
            {
                List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("Methode", "UpdateEXP"),
                    new KeyValuePair<string, string>("Exp", exp.ToString()),
                    new KeyValuePair<string, string>("Reason", reason)
                };
                WebRequestContent.WebRequestManager.RequestResponseObject request = new WebRequestContent.WebRequestManager.RequestResponseObject();
                request.handler = ExpResponse;
                request.arguments = new object[1] { displayNotification };
                WebRequestContent.WebRequestManager.SendResponse(list, request);
            }
        }

        /// <summary>
        /// The notification uses the Exp and Reason echoed by the server, not the values that were
        /// sent. A non-negative value is shown green with a leading "+", and a negative one red
        /// with its own minus sign. For example, Exp "5" shows "+5" and Exp "-3" shows "-3". If Exp
        /// does not parse as an integer, nothing is shown.
        /// </summary>
        private static void ExpResponse(dynamic result, params dynamic[] arguments)
        {
            if (result.ContainsKey("updateEXP") && result["updateEXP"] == true)
            {
                // The cast expects arguments[0] to be the bool flag that UpdateExp placed in
                // request.arguments.
                if (arguments != null && (bool)arguments[0])
                {
                    int diff = 0;
                    if (int.TryParse(result["Exp"]?.ToString(), out diff))
                    {
                        if (diff >= 0)
                        {
                            NotificationManager.addNotification("[~b~Police~s~Life~r~S~s~]: ~g~+" + diff + " ~s~EXP - Reason: " + (string)result["Reason"]);
                            return;
                        }
                        else
                        {
                            NotificationManager.addNotification("[~b~Police~s~Life~r~S~s~]: ~r~" + diff + " ~s~EXP - Reason: " + (string)result["Reason"]);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the callout name and its duration as text. The notification flag is passed along
        /// as an argument, but CalloutLogResponse takes no action on the reply.
        /// </summary>
        public static void CalloutLog(string callName, long callDuration, bool displayNotification = true)
        {
            if (WebRequestContent.PlayerAuthenticate.isLogged)
            {
                List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("Methode", "CalloutLog"),
                    new KeyValuePair<string, string>("CallName", callName),
                    new KeyValuePair<string, string>("CallDuration", callDuration.ToString())
                };
                WebRequestContent.WebRequestManager.RequestResponseObject request = new WebRequestContent.WebRequestManager.RequestResponseObject();
                request.handler = CalloutLogResponse;
                request.arguments = new object[1] { displayNotification };
                WebRequestContent.WebRequestManager.SendResponse(list, request);
            }
        }

        private static void CalloutLogResponse(dynamic result, params dynamic[] arguments)
        {
        }

        /// <summary>
        /// Follows the same pattern as AddArrestedPeds, with the count sent under the key
        /// AddPullovers. A confirmed reply earns 5 EXP.
        /// </summary>
        public static void AddPullovers(int count, bool inShift)
        {
            if (WebRequestContent.PlayerAuthenticate.isLogged && count > 0)
            {
                List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
                list.Add(new KeyValuePair<string, string>("Methode", "AddPullovers"));
                list.Add(new KeyValuePair<string, string>("AddPullovers", count.ToString()));
                WebRequestContent.WebRequestManager.RequestResponseObject request = new WebRequestContent.WebRequestManager.RequestResponseObject
                {
                    handler = PulloverResponse
                };
                WebRequestContent.WebRequestManager.SendResponse(list, request);
            }
        }

        private static void PulloverResponse(dynamic result, params dynamic[] arguments)
        {
            if (result.ContainsKey("addPullovers") && result["addPullovers"] == true)
            {
                UpdateExp(5, "Good work, ~g~You start a traffic control");
            }
        }

        /// <summary>
        /// Follows the same pattern again, with the count sent under the key AddReportedDutys. A
        /// confirmed reply earns 2 EXP with the on-duty message.
        /// </summary>
        public static void AddReportedDutys(int count, bool inShift)
        {
            if (WebRequestContent.PlayerAuthenticate.isLogged && count > 0)
            {
                List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
                list.Add(new KeyValuePair<string, string>("Methode", "AddReportedDutys"));
                list.Add(new KeyValuePair<string, string>("AddReportedDutys", count.ToString()));
                WebRequestContent.WebRequestManager.RequestResponseObject request = new WebRequestContent.WebRequestManager.RequestResponseObject
                {
                    handler = ReportedDutysResponse
                };
                WebRequestContent.WebRequestManager.SendResponse(list, request);
            }
        }

        private static void ReportedDutysResponse(dynamic result, params dynamic[] arguments)
        {
            if (result.ContainsKey("addReportedDutys") && result["addReportedDutys"] == true)
            {
                UpdateExp(2, "Good work, ~g~You are now On-Duty");
            }
        }
    }
}
