/*
 * Keeps the registry of bus stops and also spawns passengers and plays crash sparks. Stops
 * register in an array slot equal to their id. ActivateBusStand switches the single current stop
 * and moves the map marker onto it. A static instance set in OnEnable lets stops, the level
 * manager and the collision code reach this manager.
 */
using UnityEngine;


namespace CityBus
{
    public class CityBusStandsManager : MonoBehaviour
    {
        public static CityBusStandsManager instance;
        public MapBusStopIndicator mapBusStopIndicator;

        public CityBusStand[] cityBusStands;


        [HideInInspector]
        public CityBusStand currentActiveBusStand;


        [HideInInspector]
        public BusStopIndicatorHandler busStopIndicator;


        public float passengerScale;
        public GameObject[] passengerPrefabs;

        public ParticleSystem crashSparks;


        private void Awake()
        {
            // Replaces any inspector contents with 150 empty slots, so stop ids must lie between 0
            // and 149. The stops register in their Start, after this Awake has run.
            cityBusStands = new CityBusStand[150];
            DisableSparks();
            // Needs an object tagged Hud that has the route indicator among its children.
            busStopIndicator = GameObject.FindGameObjectWithTag("Hud").GetComponentInChildren<BusStopIndicatorHandler>();
        }

        public void RegisterNewBusStand(CityBusStand newCityBusStand)
        {
            cityBusStands[newCityBusStand.id] = newCityBusStand;
        }

        public void ActivateBusStand(int index)
        {
            // Turns off the previous stop's trigger first, so at most one stop counts the bus.
            DeactivateCurrentBusStand();
            // An index that no stop registered under yields null, and the next line then throws.
            currentActiveBusStand =  cityBusStands[index];
            currentActiveBusStand.ActivateBusStand();

            mapBusStopIndicator.UpdateBusStopIndicatorPos(currentActiveBusStand.transform);
        }

        public void DeactivateCurrentBusStand()
        {
            if (currentActiveBusStand)
            {
                currentActiveBusStand.DeactivateBusStand();
            }
        }

        #region Singleton_Desctructer

        /// <summary>
        /// Keeps the first enabled manager as the static instance and only logs an error for any
        /// later one.
        /// </summary>
        public void OnEnable()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError("Another instance of Bus Conductor already exists.");
            }
        }

        public void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
            else
            {
                Debug.LogError("Bus Conductor instance is not this!");
            }
        }

        #endregion
        #region Passenger_SpawnManager

        public PersonController SpawnNewPerson(Transform location)
        {
            // Picks one prefab at random, with every index from 0 to Length - 1 possible.
            GameObject passenger = GameObject.Instantiate(passengerPrefabs[Random.Range(0, passengerPrefabs.Length)]);
            passenger.transform.position = location.position;
            // Adds a random turn of up to 30 degrees either way around the spot's orientation, so
            // waiting passengers don't all face the same way.
            passenger.transform.rotation = location.rotation * Quaternion.Euler(new Vector3(0f, Random.Range(-30f, 30f), 0f));
            passenger.transform.localScale = Vector3.one * passengerScale;

            // Returns null when the chosen prefab has no PersonController.
            return passenger.GetComponent<PersonController>();
        }
        #endregion

        #region Crash_Iniator
        public void CrashSpark(Vector3 onWorldPosition)
        {
            // Resets the emitter so a new hit restarts the sparks, and cancels the earlier
            // Invoke so that it does not stop a fresh burst early.
            DisableSparks();
            CancelInvoke("DisableSparks");

            crashSparks.transform.position = onWorldPosition;
            crashSparks.Play();
            // Each burst lasts two seconds unless a newer hit restarts it.
            Invoke("DisableSparks", 2);
        }

        void DisableSparks()
        {
            crashSparks.Stop();
            // Clear also removes the particles already emitted, so the sparks vanish at once
            // instead of fading.
            crashSparks.Clear();
        }
        #endregion


    }
}
