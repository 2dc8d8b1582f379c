/*
 * Keeps three on-screen images in static state and draws them from a frame-render handler: a fuel
 * gauge placed from the bottom-right corner, a hunger icon at the bottom left and a centred
 * statistics image. Other code picks what is shown by calling the change methods, which swap the
 * fuel and hunger textures by tank level and player life, and initStatisticsTexure, which loads
 * and centres the statistics image. Each change method stores a numeric ID of the texture it
 * loaded, so a file is read again only when the value enters another band.
 */
using PoliceLifeS.Scripts.PlayerCollection;
using PoliceLifeS.Scripts.XMLReader;
using Rage;
using Rage.Native;
using System;
using System.Drawing;

namespace PoliceLifeS.Scripts.GUI
{
    class DrawTexture
    {
        //---> Gaugefuel Texture
        public static string gaugefuelTexturePath = "Plugins\\LSPDFR\\PoliceLifeS\\GUITexture\\Gaugefuel\\";
        /// <summary>
        /// Loaded when the class is first initialised; the position and size fields below take
        /// their values from this texture.
        /// </summary>
        public static Texture gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "empty_icon.png");
        public static int gaugefuelTextureID = 0;
        public static bool drawGaugefuelTexture = false;
        /// <summary>
        /// Screen width minus icon width minus the ini offset, e.g. 1920 - 128 - 20 = 1772; the Y
        /// line does the same from the bottom edge.
        /// </summary>
        public static float resolutionX = Game.Resolution.Width - gaugefuelTexture2D.Size.Width - Convert.ToInt32(ReadIniFile.posX);
        public static float resolutionY = Game.Resolution.Height - gaugefuelTexture2D.Size.Height - Convert.ToInt32(ReadIniFile.posY);
        /// <summary>
        /// changeFuelTexture never updates these two fields, so every later icon is drawn in
        /// empty_icon.png's size and place.
        /// </summary>
        public static float gaugefuelTextureSizeWidth = gaugefuelTexture2D.Size.Width;
        public static float gaugefuelTextureSizeHeight = gaugefuelTexture2D.Size.Height;
        
        
        
        //---> HungerManager Texture
        public static string playerFeaturesTexturePath = "Plugins\\LSPDFR\\PoliceLifeS\\GUITexture\\PlayerFeatures\\";
        public static Texture hungryTexture = Game.CreateTextureFromFile(playerFeaturesTexturePath + "notHungry.png");
        public static int hungerTextureID = 0;
        public static bool drawHungerTexture = false;
        /// <summary>
        /// X equals the icon's own width, so the panel starts one icon-width in from the left edge;
        /// Y puts its bottom on the screen's bottom edge. These stay fixed when
        /// changePlayerLifeTexture swaps the image.
        /// </summary>
        public static float HungerPanelresolutionX = hungryTexture.Size.Width;
        public static float HungerPanelresolutionY = Game.Resolution.Height - hungryTexture.Size.Height;
        public static float HungerPanelTextureSizeWidth = hungryTexture.Size.Width;
        public static float HungerPanelTextureSizeHeight = hungryTexture.Size.Height;

        //----> Statistics
        public static Texture statisticsTexture = null;
        public static bool drawStatisticsTexture = false;
        public static float statisticsTextureResolutionX = 0;
        public static float statisticsTextureResolutionY = 0;
        public static float statisticsTextureSizeWidth = 0;
        public static float statisticsTextureSizeHeight = 0;



        /// <summary>
        /// Draws nothing while the game is paused; otherwise draws each image whose flag is set, in
        /// the order fuel, hunger, statistics. It only reads the static fields and loads no files.
        /// </summary>
        public static void Game_FrameRender(object sender, GraphicsEventArgs e) // <- General draw Texture
        {

            //-> GaugeFuel Texture
            if (!Rage.Game.IsPaused)
            {
                if (drawGaugefuelTexture == true)
                {
                    
                    e.Graphics.DrawTexture(gaugefuelTexture2D, resolutionX, resolutionY, gaugefuelTextureSizeWidth, gaugefuelTextureSizeHeight);
                }

                //-> Hungry Texture

                    if (drawHungerTexture == true) // PlayerFeatures -> Hunger
                    {
                        
                        e.Graphics.DrawTexture(hungryTexture, HungerPanelresolutionX, HungerPanelresolutionY, HungerPanelTextureSizeWidth, HungerPanelTextureSizeHeight);
                    }

                if (drawStatisticsTexture == true) // PlayerFeatures -> Statistics
                {

                    e.Graphics.DrawTexture(statisticsTexture, statisticsTextureResolutionX, statisticsTextureResolutionY, statisticsTextureSizeWidth, statisticsTextureSizeHeight);
                }

            }
            



        }

        

        /// <summary>
        /// Chooses the icon by life band: above 50 notHungry, above 20 up to 50 littlyHungry, 20 or
        /// less imStarving. hungerTextureID holds the loaded band (51, 50 or 20), so a call inside
        /// the same band loads nothing.
        /// </summary>
        public static void changePlayerLifeTexture(MyPlayer myPlayer)
        {
            if (myPlayer.playerLife > 50.0f && hungerTextureID != 51)
            {

                hungryTexture = Game.CreateTextureFromFile(playerFeaturesTexturePath + "notHungry.png");
                hungerTextureID = 51;

            }
            else if (myPlayer.playerLife <= 50.0f && myPlayer.playerLife > 20.0f && hungerTextureID != 50)
            {
                hungryTexture = Game.CreateTextureFromFile(playerFeaturesTexturePath + "littlyHungry.png");
                hungerTextureID = 50;
            }
            else if (myPlayer.playerLife <= 20.0f && hungerTextureID != 20)
            {

                hungryTexture = Game.CreateTextureFromFile(playerFeaturesTexturePath + "imStarving.png");
                hungerTextureID = 20;

            }
            else if (myPlayer.playerLife <= 0.0f)
            { 

            // The player dies because he is too hungry
            
                Game.DisplayHelp("~r~You died~s~ because you have not eaten");
                // The death branch is reached only when life is 0 or less and the starving icon is
                // already loaded; otherwise the branch before loads it and the death follows on
                // the next call. Life is reset to 40 and stored before the kill, so the 20-50 band
                // applies afterwards and the branch stays quiet until life runs down again.
                myPlayer.playerLife = 40.0f;
                HungerManager.UpdatePlayerLife(myPlayer);
                Game.LocalPlayer.Character.Kill();
               
            }
            
        }

        /// <summary>
        /// Maps the tank level to one of eleven icons, each band including its lower bound and
        /// excluding its upper; e.g. 42.5 falls in [40, 45) and loads 40_icon.png with ID 40, while
        /// anything under 5, negatives included, loads empty_icon.png.
        /// </summary>
        public static void changeFuelTexture(DBVehicle dbVehicle)
        {
            if (dbVehicle.tankful < 5.0F && gaugefuelTextureID != 4)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "empty_icon.png");
                gaugefuelTextureID = 4;
            }
            else if (dbVehicle.tankful >= 5.0F && dbVehicle.tankful < 20.0F && gaugefuelTextureID != 5)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "10_icon.png");
                gaugefuelTextureID = 5;
            }
            else if (dbVehicle.tankful >= 20.0F && dbVehicle.tankful < 30.0F && gaugefuelTextureID != 20)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "20_icon.png");
                gaugefuelTextureID = 20;
            }
            else if (dbVehicle.tankful >= 30.0F && dbVehicle.tankful < 40.0F && gaugefuelTextureID != 30)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "30_icon.png");
                gaugefuelTextureID = 30;
            }
            else if (dbVehicle.tankful >= 40.0F && dbVehicle.tankful < 45.0F && gaugefuelTextureID != 40)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "40_icon.png");
                gaugefuelTextureID = 40;
            }
            else if (dbVehicle.tankful >= 45.0F && dbVehicle.tankful < 50.0F && gaugefuelTextureID != 45)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "45_icon.png");
                gaugefuelTextureID = 45;
            }
            else if (dbVehicle.tankful >= 50.0F && dbVehicle.tankful < 60.0F && gaugefuelTextureID != 50)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "50_icon.png");
                gaugefuelTextureID = 50;
            }
            else if (dbVehicle.tankful >= 60.0F && dbVehicle.tankful < 70.0F && gaugefuelTextureID != 60)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "60_icon.png");
                gaugefuelTextureID = 60;
            }
            else if (dbVehicle.tankful >= 70.0F && dbVehicle.tankful < 85.0F && gaugefuelTextureID != 70)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "70_icon.png");
                gaugefuelTextureID = 70;
            }
            else if (dbVehicle.tankful >= 85.0F && dbVehicle.tankful < 95.0F && gaugefuelTextureID != 85)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "85_icon.png");
                gaugefuelTextureID = 85;
            }
            else if (dbVehicle.tankful >= 95.0F && gaugefuelTextureID != 95)
            {
                gaugefuelTexture2D = Game.CreateTextureFromFile(gaugefuelTexturePath + "full_icon.png");
                gaugefuelTextureID = 95;
            }
        }

        /// <summary>
        /// With state true, loads the image at path and centres it at its own size, e.g. 800×600 on
        /// a 1920×1080 screen sits at (560, 240). With state false it only clears the flag; the
        /// last texture and its placement stay in the fields.
        /// </summary>
        public static void initStatisticsTexure(string path, bool state)
        {
            if (state == true)
            { 
                statisticsTexture = Game.CreateTextureFromFile(path);
                
                statisticsTextureResolutionX = (Rage.Game.Resolution.Width - statisticsTexture.Size.Width) / 2; // <- Texture in the middle
                statisticsTextureResolutionY = (Rage.Game.Resolution.Height - statisticsTexture.Size.Height) / 2; // <- Texture in the middle
                statisticsTextureSizeWidth = statisticsTexture.Size.Width;
                statisticsTextureSizeHeight = statisticsTexture.Size.Height;
            }
            // Set last, after the texture and its placement are assigned, so the frame handler
            // draws a texture that is already loaded.
            drawStatisticsTexture = state;
        }

       

    }



    
}
