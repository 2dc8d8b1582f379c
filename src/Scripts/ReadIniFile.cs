/*
 * Loads the gauge position, the cockpit-view flag and eight key bindings from two ini files into
 * static fields. All readers are built before the try, so a failure while creating a file is not
 * caught here. Inside the try, any value that fails to parse resets every field to its default,
 * including ones already read, and queues one notification.
 */
using System.Windows.Forms;

namespace PoliceLifeS.Scripts
{
    static class ReadIniFile
    {
        /// <summary>
        /// Kept as raw strings; nothing here checks that they are numbers.
        /// </summary>
        public static string posX, posY;
        public static bool viewInCockpit = true;
        public static Keys IndicatorLeftKey, IndicatorRightKey, IndicatorBothKey, ToggleEngineKey, HandBrakeKey, ViewOverlayKey, ShiftWorkStartKey, ShiftWorkCancelKey;
        public static void ReadIni()
        {
            // Gauge
            IniReader PosX = new IniReader("Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini", "SpeedoGaugeFuel", "positionX", "10");
            IniReader PosY = new IniReader("Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini", "SpeedoGaugeFuel", "positionY", "20");
            IniReader VInsideVehicle = new IniReader("Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini", "SpeedoGaugeFuel", "viewInCockpit", "true");

            //KeyReader
            IniReader IndicatorLeft = new IniReader("Plugins/LSPDFR/PoliceLifeS/Keys.ini", "Keys", "IndicatorLeft", "K");
            IniReader IndicatorRight = new IniReader("Plugins/LSPDFR/PoliceLifeS/Keys.ini", "Keys", "IndicatorRight", "L");
            IniReader IndicatorBoth = new IniReader("Plugins/LSPDFR/PoliceLifeS/Keys.ini", "Keys", "IndicatorBoth", "I");
            IniReader ToggleEngine = new IniReader("Plugins/LSPDFR/PoliceLifeS/Keys.ini", "Keys", "ToggleEngine", "J");
            // The key in the file is HandBrakeKey, while the other key names have no such suffix.
            IniReader HandBrake = new IniReader("Plugins/LSPDFR/PoliceLifeS/Keys.ini", "Keys", "HandBrakeKey", "Space");
            IniReader ViewOverlay = new IniReader("Plugins/LSPDFR/PoliceLifeS/Keys.ini", "Keys", "ViewOverlay", "CapsLock");
            IniReader ShiftWorkStart = new IniReader("Plugins/LSPDFR/PoliceLifeS/Keys.ini", "Keys", "ShiftWorkStart", "Y");
            IniReader ShiftWorkCancel = new IniReader("Plugins/LSPDFR/PoliceLifeS/Keys.ini", "Keys", "ShiftWorkCancel", "N");

            KeysConverter kc = new KeysConverter();

            try
            {
                // Gauge
                posX = PosX.getIniOption();
                posY = PosY.getIniOption();
                // Convert.ToBoolean accepts only true or false, in any letter case; any other text
                // throws and sends every field to the defaults.
                viewInCockpit = System.Convert.ToBoolean(VInsideVehicle.getIniOption());

                //KeyReader
                IndicatorLeftKey = (Keys)kc.ConvertFromString(IndicatorLeft.getIniOption());
                IndicatorRightKey = (Keys)kc.ConvertFromString(IndicatorRight.getIniOption());
                IndicatorBothKey = (Keys)kc.ConvertFromString(IndicatorBoth.getIniOption());
                ToggleEngineKey = (Keys)kc.ConvertFromString(ToggleEngine.getIniOption());
                HandBrakeKey = (Keys)kc.ConvertFromString(HandBrake.getIniOption());
                ViewOverlayKey = (Keys)kc.ConvertFromString(ViewOverlay.getIniOption());
                ShiftWorkStartKey = (Keys)kc.ConvertFromString(ShiftWorkStart.getIniOption());
                ShiftWorkCancelKey = (Keys)kc.ConvertFromString(ShiftWorkCancel.getIniOption());
            }
            catch
            {
                // Gauge
                posX = "10";
                posY = "20";
                viewInCockpit = true;

                //KeyReader
                IndicatorLeftKey = Keys.K;
                IndicatorRightKey = Keys.L;
                IndicatorBothKey = Keys.I;
                ToggleEngineKey = Keys.J;
                HandBrakeKey = Keys.Space;
                ViewOverlayKey = Keys.CapsLock;
                ShiftWorkStartKey = Keys.Y;
                ShiftWorkCancelKey = Keys.N;

                NotificationManager.addNotification("There was an error reading the PoliceLifeS.ini file. Setting defaults...");
            }
        }
    }
}
