/*
 * Declares an internal class whose only static method, Test, has an empty body.
 */
using Rage;
using System.Windows.Forms;

namespace PoliceLifeS.Scripts.GUI
{
    internal class PauseMenu
    {
        public static void Test()
        {

        }
    }
}
