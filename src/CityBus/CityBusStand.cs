/*
 * A bus stop that registers itself with CityBusStandsManager under its id and stays hidden until
 * it is activated. Activation shows its meshes, turns on its trigger and spawns the current stand
 * entry's waiting passengers on free waiting spots. StopHere hides the marker and the arrow. While
 * its trigger is on, the stop counts the bus entering and leaving in
 * BusConductor.standingOnBusStop.
 */
using UnityEngine;

namespace CityBus
{
    public class CityBusStand : MonoBehaviour
    {
        public int id;
        public CityBusStandSeat[] passengerWaitingTransforms;
        public Transform cameraPosTransform;
        public GameObject standIndication;
        public GameObject arrow;

        [HideInInspector]
        public MeshRenderer[] busStopMeshRenderers;

        private void Start()
        {
            // Turning the trigger off keeps an inactive stop from counting the bus.
            DeactivateBusStand();
            CityBusStandsManager.instance.RegisterNewBusStand(this);
            // Collected while the meshes are still active, so ActivateBusStand can show the same
            // renderers later.
            busStopMeshRenderers = GetComponentsInChildren<MeshRenderer>();

            for (int i = 0; i < busStopMeshRenderers.Length; i++)
            {
                busStopMeshRenderers[i].gameObject.SetActive(false);
            }

            standIndication.SetActive(false);
            arrow.SetActive(false);
        }

        /// <summary>
        /// Claims the spot by setting isOccupied before returning it. It returns null when all
        /// spots are taken, and a spawn loop that gets null then throws.
        /// </summary>
        public CityBusStandSeat GetAVacantSeat()
        {
            for (int i = 0; i < passengerWaitingTransforms.Length; i++)
            {
                if (passengerWaitingTransforms[i].isOccupied == false)
                {
                    passengerWaitingTransforms[i].isOccupied = true;
                    return passengerWaitingTransforms[i];
                }
            }

            Debug.LogError("Not enough vacant seats on this bus stand");
            return null;
        }

        public void ActivateBusStand()
        {
            MapSignalManager.instance.UpdateBusStandTransform(transform);
            GetComponent<BoxCollider>().enabled = true;
            
            for (int i = 0; i < busStopMeshRenderers.Length; i++)
            {
                busStopMeshRenderers[i].gameObject.SetActive(true);
            }


            // Reads the count for the stand entry at the level manager's current index.
            int countPassengers = CityBusLevelManager.instance.GetNoOfPassengersAlreadyStandingForCurrentLevel();
            for (int i = 0; i < countPassengers; i++)
            {
                CityBusStandSeat seat = GetAVacantSeat();
                PersonController lePassenger = CityBusStandsManager.instance.SpawnNewPerson(seat.transform);
                lePassenger.busStandSeat = seat;
                // Parents each spawned passenger to the stop so that they stay grouped with it.
                lePassenger.transform.SetParent(transform);
            }

            standIndication.SetActive(true);
            arrow.SetActive(true);
        }

        /// <summary>
        /// Only turns off the trigger; the meshes, the marker and any spawned passengers stay as
        /// they are.
        /// </summary>
        public void DeactivateBusStand()
        {
            GetComponent<BoxCollider>().enabled = false;
        }

        public void StopHere()
        {
            standIndication.SetActive(false);
            arrow.SetActive(false);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("CityBus"))
            {
                DebugNew.Log("Bus has arrived at an active Bus Stop");
                // Each entering collider tagged CityBus adds one to the count.
                BusConductor.instance.standingOnBusStop++;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.CompareTag("CityBus"))
            {
                DebugNew.Log("Bus is leaving an active Bus Stop");
                BusConductor.instance.standingOnBusStop--;
                // Clamps the count at zero so that extra exits cannot drive it negative.
                BusConductor.instance.standingOnBusStop = Mathf.Max(BusConductor.instance.standingOnBusStop, 0);
            }
        }
    }
}
