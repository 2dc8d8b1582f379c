/*
 * Wraps one ini key. The constructor records the file, section, key and default and calls Create
 * on the file. getIniOption reads the key as a string and falls back to that default.
 */
using Rage;


namespace PoliceLifeS.Scripts
{
    class IniReader
    {
        private string file, cat, option, value;
        private InitializationFile ini;

        public IniReader(string file, string cat, string option, string value)
        {
            this.file = file;
            this.cat = cat;
            this.option = option;
            this.value = value;

            ini = new Rage.InitializationFile(file);
            ini.Create();
        }
        public string getIniOption()
        {
            return ini.ReadString(cat, option, value);
        }
    }
}
