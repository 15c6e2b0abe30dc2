/*
 * Holds static tuning values for the bus game: distances and thresholds, fines with their display
 * texts, the fare and the tutorial texts. The fields are static and not readonly, so any script
 * can change them at runtime.
 */
using UnityEngine;

namespace CityBus
{
    public class CityConstants
    {
        /// <summary>
        /// Spacing, in world units, between the route arrows that MapRouteMaker places.
        /// </summary>
        public static float distanceBetween2Markers = 9.0f;
        public static float callDistance_BusConductor = 15.0f;
        /// <summary>
        /// The minimum cosine of the bus's tilt for IsBusStanding; 0.8 allows about 36.9 degrees.
        /// </summary>
        public static float busStandingPositionRatio = 0.8f;
        /// <summary>
        /// The longest downward ray, in units, when the ground points under the bus are refreshed.
        /// </summary>
        public static float maxDistanceToRaycastForOuterBusPositions = 5.0f;
        public static float animationSpeed = 2.0f;
        public static float busStoppingSpeedSquare = 10000.0f;
        public static float busStandDistanceError = 10.0f;
        public static int illegalSignalCrossingChallanAmount = 10;
        public static string illegalSignalCrossingChallanMessage = "traffic signal violation";
        /// <summary>
        /// The amount that CheckCollision deducts on each hard hit, shown with
        /// accidentDisplayMessage.
        /// </summary>
        public static int accidentFineAmount = 10;
        public static string accidentDisplayMessage = "bumped";
        public static int brakeFailPenalty = 10;
        public static string brakeFailMessage = "Hard Brakes. Watch out your speed";
        public static int cityBusFare = 200;
        public static string welcomeMessage = " ";
        public static string[] tutorialTexts = new string[]{
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build.",
            "Route will be mentioned in the next build."
        };
    }
}
