/*
 * Holds a public callout flag and a method with an empty body.
 */
namespace PoliceLifeS.Scripts.PlayerCollection
{
    static class CurrentEmployment
    {
        public static bool isInCallout = false;


        public static void RunningCallout()
        {
        }




    }
}
