/*
 * Loads the fuel gauge settings from an INI file through the game's InitializationFile. Each
 * XMLFile holds a file, section, key and default, and getIniOption reads the key or falls back to
 * that default. posX and posY stay strings.
 */
using System;
using System.IO;
using Rage;

namespace PoliceLifeS.Scripts.XMLReader
{
    static class GaugefuelXML
    {
        public static string posX;
        public static string posY;
        public static bool viewInCockpit = true;

        public static void GaugefuelXMLReader()
        {
            XMLFile posX_Option = new XMLFile("Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini", "Gaugefuel", "positionX", "10");
            XMLFile posY_Option = new XMLFile("Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini", "Gaugefuel", "positionY", "20");
            XMLFile viewInCockpit_Option = new XMLFile("Plugins/LSPDFR/PoliceLifeS/PoliceLifeS.ini", "Gaugefuel", "viewInCockpit", "true");
            posX = posX_Option.getIniOption(posX_Option);
            posY = posY_Option.getIniOption(posY_Option);
            // Convert.ToBoolean accepts only true or false in any letter case and throws
            // FormatException for any other text.
            viewInCockpit = Convert.ToBoolean(viewInCockpit_Option.getIniOption(viewInCockpit_Option));
        }
    }

    class XMLFile
    {
        public string file;
        public string cat;
        public string option;
        public string value; //see GaugefuelXMLReader()
        
        public XMLFile(string file, string cat, string option, string value) //Initialisation
        {
            this.file = file;
            this.cat = cat;
            this.option = option;
            this.value = value;
        }

        public InitializationFile initialiseFile(string file)
        {
            InitializationFile ini = new InitializationFile(file);
            ini.Create();
            return ini;
        }

        /// <summary>
        /// Opens the file named by the argument, calls Create on it, then reads the value. The
        /// result overwrites this object's option field, which held the key name, so when the
        /// argument is this same object a later call looks up the read value as the key.
        /// </summary>
        public string getIniOption(XMLFile xmlFile)
        {
            InitializationFile ini = initialiseFile(xmlFile.file);
            option = ini.ReadString(xmlFile.cat, xmlFile.option, xmlFile.value);
            return option;
        }
    }
}
