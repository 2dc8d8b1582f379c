/*
 * Exposes one method returning a fixed notice that this assembly isn't for inclusion.
 */
namespace PoliceLifeS
{
    public class IncludePublicClass
    {
        public string getMessage()
        {
            return "PoliceLifeS is not a Assembly to Include!";
        }
    }
}
