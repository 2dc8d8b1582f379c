using Rage;
using System;
using System.Timers;
using PoliceLifeS.Scripts.PlayerCollection;
using PoliceLifeS.Scripts.WebRequestContent;



namespace PoliceLifeS.Scripts.Missions
{
    /// <summary>
    /// Shift state is static and shared between the timer thread and the game fibers.
    /// </summary>
    static class ShiftWork
    {
        public static int timerCountDown = 960;
        public static Vector3 shiftDeskPosition = new Vector3(441.5485f, -975.8276f, 30.68966f);
        public static bool checkPlayerPosition = true;
        public static bool inShiftWork = false; // <- True , when the Player start ShiftWork
        public static int arrestedPeds = 0;

        //declare a new timer object
        public static System.Timers.Timer timer;





        public static void Start()
        {


            // 960 ticks at 1000 ms each.
            timerCountDown = 960; // Timer is set to 16min


            //initialize a new timer object
            timer = new System.Timers.Timer();

            //declare what gets executed when the timer elapses
            //NOTE: THIS IS A THREAD; AVOID RACE CONDITIONS AND OTHER THREADING ERRORS!
            timer.Elapsed += (sender, e) => OnTimerEvent(sender ,e);

            //declare the interval in milliseconds
            timer.Interval = 1000;

            //declare that the timer should repeat
            timer.AutoReset = true;

            //turn the timer on
            timer.Enabled = true;

            Game.DisplayNotification("Your shift work has started\n\nYou have to work ~g~8 hours.\n\n~s~Good luck ~b~Officer " + PlayerAuthenticate.onlineUsername);
            GameFiber.Yield();

        }



        /// <summary>
        /// Gets invoked when the shift timer counts 
        /// </summary>
        public static void OnTimerEvent(Object source, ElapsedEventArgs e)
        {
            timerCountDown--;


            // The countdown ends only while inShiftWork is true. Otherwise the ticks continue and
            // the count goes below zero.
            if (timerCountDown < 1 && inShiftWork == true)
            {
                // Count down finished
                timer.AutoReset = false;
                timer.Stop();
                timer.Dispose();
                ShiftFinish();


            }
        }



        /// <summary>
        /// When the shift work is done :) 
        /// </summary>
        static void ShiftFinish()
        {
            
            // The timer callback runs on a thread-pool thread, so the reward work is started on a
            // GameFiber.
            GameFiber.StartNew(delegate ()
            {


                inShiftWork = false;


                int exp = 35;
                int money = 1350;


                // Rewards: 0–2 arrests give 35 exp and 1350$, 3–5 give 50 and 1500, 6–10 give 80
                // and 1800, and 11 or more give 150 and 2100.
                if (arrestedPeds > 2 && arrestedPeds <= 5) // 3-5 Arrestet peds
                {
                    exp = 50;
                    money = 1500;

                } else if (arrestedPeds > 5 && arrestedPeds <= 10) // 6-10 Arrestet peds
                {
                    exp = 80;
                    money = 1800;

                }
                else if (arrestedPeds > 10) // 11 or more Arrestet peds
                {
                    exp = 150;
                    money = 2100;

                }
                
                if (PlayerAuthenticate.isLogged == true)
                {
                    // Money is credited only while logged in. The notification below still shows
                    // the amount earned.
                    Main.myPlayer.playerMoney += money;
                }
                else
                {
                    Game.DisplayNotification("Your money was ~r~not saved~s~, because you are ~r~not logged in");
                    
                }


                Game.DisplayNotification("~s~Your shift work is completed.\n\nArrested people: ~g~"+ arrestedPeds + "\n+"+ money  + "$\n\n~s~Good work ~b~Officer " + PlayerAuthenticate.onlineUsername);


                if (PlayerAuthenticate.isLogged == true)
                {
                    // The ticker is sent only after UpdateExp returns. A failure in either call
                    // shows the network error.
                    try
                    {
                        // Update Exp
                            ExperienceManager.UpdateExp(exp, "Finished shiftwork");
                        GameFiber.Yield();
                        // Update ticker info
                        LiveTicker.SendTicker("I have <font color='green'>successfully completed</font> my shift work");
                        GameFiber.Yield();



                    }
                    catch
                    {
                        PlayerAuthenticate.DisplayNetworkError();
                    }
                    GameFiber.Yield();
                }

            });

        }




        




    }
}
