/*
 * Builds the fixed set of stations that the station scripts use. CreateGasStations fills the
 * shared static list with seven GasStation objects, each with a position and a set of refuel
 * points, followed by four EatStation objects, each with one vendor point. Building an EatStation
 * with its second argument true spawns a locked vehicle, and building each EatPoint spawns a
 * vendor ped, so this method creates game entities. Nothing is built until the method is called,
 * and each call appends to the list again.
 */
using PoliceLifeS.Scripts.Stations;
using Rage;
using System.Collections.Generic;

namespace PoliceLifeS.Scripts
{
    /// <summary>
    /// Only its static members are used, so no instance is needed to build the stations.
    /// </summary>
    class CreateStations
    {
        /// <summary>
        /// Shared registry of every station built. It starts empty and is filled only by
        /// CreateGasStations. Nothing here clears it, so a second call adds a second copy of each
        /// station and spawns its vehicles and vendors again.
        /// </summary>
        public static List<Station> stations = new List<Station>();

        /// <summary>
        /// Runs top to bottom with no branches. Every station gets all its points before it is
        /// appended, so code that walks the list sees complete objects. List order is kept: indexes
        /// 0 to 6 are gas stations and indexes 7 to 10 are eat stations.
        /// </summary>
        public static void CreateGasStations()
        {
            #region CreateVehicleStations

            #region Grove Street

            // The constructor takes only the station position, which goes to the Station base with
            // the gas station blip sprite. The refuelPoints list starts empty and is filled on the
            // following lines.
            GasStation instanceStationONE = new GasStation(new Vector3(-711.9525f, -921.0374f, 18.60401f));
            // Each RefuelPoint pairs a pump position with a radius of 2. IsInRange counts a
            // distance of 2.0 or less, so a player 1.5 units from this point is in range and one
            // 2.5 units away is not. This station gets twelve such points.
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-717.8568f, -932.1218f, 18.58393f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-717.7269f, -939.4911f, 18.60463f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-712.8333f, -939.0519f, 18.60451f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-712.7668f, -932.9434f, 18.60423f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-721.7917f, -932.264f, 18.60956f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-721.7337f, -938.0141f, 18.61452f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-726.183f, -939.2625f, 18.60868f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-726.176f, -932.6944f, 18.61466f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-730.4798f, -932.1634f, 18.60936f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-730.5289f, -938.2994f, 18.61409f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-734.9384f, -939.6453f, 18.60817f), 2f));
            instanceStationONE.refuelPoints.Add(new RefuelPoint(new Vector3(-735.013f, -933.7121f, 18.60909f), 2f));
            // Added only after all its points exist, since GasStation.OnUse asks whether the
            // player is near any of them.
            stations.Add(instanceStationONE);

            #endregion

            #region La Mesa

            // Same pattern with eight pumps. Every pump in this method uses the radius 2.
            GasStation instanceStationTWO = new GasStation(new Vector3(-528.0559f, -1218.164f, 17.85979f));
            instanceStationTWO.refuelPoints.Add(new RefuelPoint(new Vector3(-522.5037f, -1214.738f, 17.79141f), 2f));
            instanceStationTWO.refuelPoints.Add(new RefuelPoint(new Vector3(-529.2472f, -1211.288f, 17.79137f), 2f));
            instanceStationTWO.refuelPoints.Add(new RefuelPoint(new Vector3(-531.6884f, -1215.441f, 17.82588f), 2f));
            instanceStationTWO.refuelPoints.Add(new RefuelPoint(new Vector3(-525.1364f, -1218.589f, 17.8294f), 2f));
            instanceStationTWO.refuelPoints.Add(new RefuelPoint(new Vector3(-518.8416f, -1206.536f, 17.86148f), 2f));
            instanceStationTWO.refuelPoints.Add(new RefuelPoint(new Vector3(-525.4957f, -1203.348f, 17.84263f), 2f));
            instanceStationTWO.refuelPoints.Add(new RefuelPoint(new Vector3(-528.0577f, -1207.431f, 17.79129f), 2f));
            instanceStationTWO.refuelPoints.Add(new RefuelPoint(new Vector3(-521.456f, -1210.642f, 17.7912f), 2f));
            stations.Add(instanceStationTWO);

            #endregion

            #region Vespucci Beach

            // Six pumps. The pump count per station ranges from two to eighteen and is set only by
            // how many Add calls follow.
            GasStation instanceStationTHREE = new GasStation(new Vector3(818.0175f, -1037.259f, 26.10594f));
            instanceStationTHREE.refuelPoints.Add(new RefuelPoint(new Vector3(808.6354f, -1029.258f, 25.8676f), 2f));
            instanceStationTHREE.refuelPoints.Add(new RefuelPoint(new Vector3(812.7658f, -1029.09f, 25.8788f), 2f));
            instanceStationTHREE.refuelPoints.Add(new RefuelPoint(new Vector3(816.9312f, -1028.924f, 25.88455f), 2f));
            instanceStationTHREE.refuelPoints.Add(new RefuelPoint(new Vector3(820.8622f, -1028.841f, 25.88771f), 2f));
            instanceStationTHREE.refuelPoints.Add(new RefuelPoint(new Vector3(825.2263f, -1028.825f, 25.97934f), 2f));
            instanceStationTHREE.refuelPoints.Add(new RefuelPoint(new Vector3(829.1773f, -1028.842f, 26.25407f), 2f));
            stations.Add(instanceStationTHREE);

            #endregion

            #region LS Intl Airport/Terminal

            // Eighteen pumps. OnUse tests them with Any, so more points only widen the area where
            // refuelling is offered and do not change how it works.
            GasStation instanceStationFOUR = new GasStation(new Vector3(-2079.705f, -319.7511f, 12.74332f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2108.305f, -326.1555f, 12.66228f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2085.245f, -313.7503f, 12.66278f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2085.997f, -321.2768f, 12.66373f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2086.605f, -327.3282f, 12.66247f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2089.423f, -313.0955f, 12.66509f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2090.301f, -321.231f, 12.66582f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2090.961f, -328.1347f, 12.6619f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2094.018f, -312.5826f, 12.66519f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2094.68f, -320.3839f, 12.66689f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2095.387f, -327.152f, 12.66354f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2098.116f, -312.2773f, 12.66585f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2099.04f, -320.5459f, 12.66701f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2099.744f, -326.8386f, 12.66458f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2102.47f, -311.707f, 12.66567f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2103.219f, -319.4366f, 12.66673f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2103.986f, -326.2982f, 12.66266f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2106.657f, -311.2754f, 12.66283f), 2f));
            instanceStationFOUR.refuelPoints.Add(new RefuelPoint(new Vector3(-2107.57f, -319.5454f, 12.66412f), 2f));
            stations.Add(instanceStationFOUR);

            #endregion

            #region Palomino Fwy

            GasStation instanceStationFIVE = new GasStation(new Vector3(-2554.236f, 2320.445f, 32.57469f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2558.184f, 2324.485f, 32.57708f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2550.98f, 2324.884f, 32.57321f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2551.449f, 2329.188f, 32.58244f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2558.461f, 2328.915f, 32.57793f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2558.146f, 2331.997f, 32.58578f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2551.54f, 2332.382f, 32.56947f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2552.281f, 2336.556f, 32.5816f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2558.482f, 2336.228f, 32.5813f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2559.032f, 2339.532f, 32.58199f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2553.251f, 2339.727f, 32.58831f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2552.406f, 2344.017f, 32.58185f), 2f));
            instanceStationFIVE.refuelPoints.Add(new RefuelPoint(new Vector3(-2558.403f, 2343.608f, 32.5837f), 2f));
            stations.Add(instanceStationFIVE);

            #endregion

            #region Sandy Shores

            // Only two pumps, so refuelling here is offered inside just two circles of radius 2.
            GasStation instanceStationSIX = new GasStation(new Vector3(53.59156f, 2784.886f, 57.60809f));
            instanceStationSIX.refuelPoints.Add(new RefuelPoint(new Vector3(51.18555f, 2780.384f, 57.6132f), 2f));
            instanceStationSIX.refuelPoints.Add(new RefuelPoint(new Vector3(48.81468f, 2776.933f, 57.61444f), 2f));
            stations.Add(instanceStationSIX);

            #endregion

            #region Paleto Bay

            // Four pumps. This is the last gas station, so it sits at index 6 of stations.
            GasStation instanceStationSEVEN = new GasStation(new Vector3(-90.44811f, 6416.361f, 31.05175f));
            instanceStationSEVEN.refuelPoints.Add(new RefuelPoint(new Vector3(-96.01751f, 6415.157f, 31.07072f), 2f));
            instanceStationSEVEN.refuelPoints.Add(new RefuelPoint(new Vector3(-90.02161f, 6421.087f, 31.07096f), 2f));
            instanceStationSEVEN.refuelPoints.Add(new RefuelPoint(new Vector3(-92.6951f, 6423.929f, 31.07356f), 2f));
            instanceStationSEVEN.refuelPoints.Add(new RefuelPoint(new Vector3(-98.49878f, 6418.268f, 31.06831f), 2f));
            stations.Add(instanceStationSEVEN);

            #endregion

            #endregion

            #region CreateEatStations
            // EatStation takes a position, a flag that spawns the food vehicle there, and that
            // vehicle's heading. With the flag true, the constructor first deletes nearby entities
            // within 5 units of the position.
            EatStation instanceStationEIGHT = new EatStation(new Vector3(-1724.188f, -735.4903f, 10.14954f), true, 140f);
            // EatPoint takes position, then radius, then heading. Here the vendor spawns with
            // heading 15 and serves players within 10 units, and creating the point also spawns
            // that vendor ped.
            instanceStationEIGHT.eatPoints.Add(new EatPoint(new Vector3(-1726.796f, -735.8315f, 10.2999f), 10f, 15f));
            stations.Add(instanceStationEIGHT);

            // The remaining three eat stations use vendor points with a radius of 5, half that of
            // the first.
            EatStation instanceStationNINE = new EatStation(new Vector3(221.0449f, 383.9409f, 106.5008f), true, 200f);
            instanceStationNINE.eatPoints.Add(new EatPoint(new Vector3(221.1169f, 381.3546f, 106.5392f), 5f, 80f));
            stations.Add(instanceStationNINE);

            EatStation instanceStationTEN = new EatStation(new Vector3(335.8526f, 3470.799f, 35.4993f), true, 300f);
            instanceStationTEN.eatPoints.Add(new EatPoint(new Vector3(338.3933f, 3470.682f, 35.63742f), 5f, 140f));
            stations.Add(instanceStationTEN);

            EatStation instanceStationELEVEN = new EatStation(new Vector3(27.91558f, 6438.96f, 31.3231f), true, 340f);
            // The integer 250 is converted implicitly to float and becomes the vendor's heading.
            instanceStationELEVEN.eatPoints.Add(new EatPoint(new Vector3(29.583f, 6440.54f, 31.4253f), 5f, 250));
            stations.Add(instanceStationELEVEN);
            #endregion
        }
    }
}
