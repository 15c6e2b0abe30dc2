/*
 * Drives a passenger through boarding and leaving the bus as a state machine on passengerStatus.
 * FixedUpdate steers along pathToBus, whose index is reset for every leg, and changes state at the
 * path's end. Walking to the bus leads to the BusConductor queue, GetOnBus runs the scripted
 * StepInToBus steps, and the walk to the seat ends in sitting. GetOutOfBus starts the walk back
 * from the seat, and StepOutOfBus ends with a walk to a free seat at the active stand. Timed
 * position and rotation coroutines make the step-by-step moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CityBus {

    [RequireComponent(typeof(Animator))]
    public class PersonController : MonoBehaviour {

        Animator m_Animator = null;

        public Vector3[] pathToBus = null;
        public int targetIndexInPathToBus = 0;

        /// <summary>
        /// Its value picks the branch in FixedUpdate, and states without a case there, such as the
        /// queue and stepping states, get no steering.
        /// </summary>
        public PassengerStatus passengerStatus = PassengerStatus.WaitingForBus;

        BusConductor busConductor = null;

        [HideInInspector]
        public CityBusSeat busSeat = null;
        [HideInInspector]
        public CityBusStandSeat busStandSeat = null;

        private void Awake() {
            m_Animator = GetComponent<Animator>();
        }
        // Start is called before the first frame update
        void Start() {
            // BusConductor.instance must be set before any passenger's Start, or registering
            // throws.
            busConductor = BusConductor.instance;
            busConductor.RegisterNewPerson(this);            
        }

        public void MoveTowardsBusGate() {
            // The stand seat is freed as soon as the person leaves for the bus.
            if (busStandSeat) { busStandSeat.isOccupied = false; }
            pathToBus = busConductor.busController.GetPathForPassenger(this);
            targetIndexInPathToBus = 0;
            passengerStatus = PassengerStatus.WalkTowardsBus;
            m_Animator.SetBool("walk", true);
        }

        public void GetOutOfBus() {
            // Only a seated person gets a path out, but the seat is freed and the person
            // unregistered in every case, so busSeat must be set.
            if (passengerStatus == PassengerStatus.SittingOnSeat) {
                m_Animator.enabled = true;
                pathToBus = busConductor.seatsHandler.GetPathFromSeat(busSeat);
                targetIndexInPathToBus = 0;
                passengerStatus = PassengerStatus.MovingAwayFromSeat;
                m_Animator.SetBool("sit", false);
                m_Animator.SetBool("walk", true);
            }
            busSeat.isFilled = false;
            busConductor.UnRegisterPersonToLeaveBus(this);
        }

        public void GetOnBus() {
            // The fare is credited only from the queue state, so a repeat call does not charge
            // twice, and the conductor unregisters the person either way.
            if(passengerStatus == PassengerStatus.WaitingToStepOnBusQueue) {
                passengerStatus = PassengerStatus.SteppingIntoBus;
                BusConductor.instance.busController.coinsHandler.AddCoins(CityConstants.cityBusFare, CityConstants.welcomeMessage);
                StartCoroutine(StepInToBus());
            }
            busConductor.UnRegisterPersonToStepOnBus(this);
        }

        private void FixedUpdate() {
            switch(passengerStatus) {
                case PassengerStatus.WalkTowardsBus:
                    // Steering here only rotates the person. A waypoint counts as reached within a
                    // squared distance of 0.1, about 0.32 units, and the index then moves on.
                    if (targetIndexInPathToBus < pathToBus.Length) {
                        LookAt(pathToBus[targetIndexInPathToBus], 0.05f);
                        if (Vector3.SqrMagnitude(transform.position - pathToBus[targetIndexInPathToBus]) < 0.1f) {
                            targetIndexInPathToBus++;
                        }
                    }
                    else {
                        // If the queue refuses a place, the person goes to RandomWalk instead of
                        // waiting.
                        if(busConductor.RegisterPersonToStepOnBus(this)) {
                            passengerStatus = PassengerStatus.WaitingToStepOnBusQueue;
                            m_Animator.SetBool("walk", false);
                        }
                        else {
                            passengerStatus = PassengerStatus.RandomWalk;
                        }
                    }
                    break;
                case PassengerStatus.MovingTowardsSeat:
                    if (targetIndexInPathToBus < pathToBus.Length) {
                        LookAt(pathToBus[targetIndexInPathToBus], 0.05f);
                        // The seat path uses a looser squared distance of 0.15, about 0.39 units.
                        if (Vector3.SqrMagnitude(transform.position - pathToBus[targetIndexInPathToBus]) < 0.15f) {
                            targetIndexInPathToBus++;
                        }
                    }
                    else {
                        m_Animator.SetBool("walk", false);
                        // The state is set before the rotation coroutine starts, because that
                        // coroutine checks it to snap onto the seat and freeze the animator.
                        passengerStatus = PassengerStatus.SittingOnSeat;
                        StartCoroutine(RoutineChangeRotationTowards(busSeat.transform.rotation, 2));
                        m_Animator.SetBool("sit", true);
                    }
                    break;
                case PassengerStatus.MovingAwayFromSeat:
                    if (targetIndexInPathToBus < pathToBus.Length) {
                        LookAt(pathToBus[targetIndexInPathToBus], 0.05f);
                        if (Vector3.SqrMagnitude(transform.position - pathToBus[targetIndexInPathToBus]) < 0.1f) {
                            targetIndexInPathToBus++;
                        }
                    }
                    else {
                        m_Animator.SetBool("walk", false);
                        passengerStatus = PassengerStatus.SteppingOutOfBus;
                        StartCoroutine(StepOutOfBus());
                    }
                    break;
                case PassengerStatus.WalkingTowardsBusStop:
                    if (targetIndexInPathToBus < pathToBus.Length) {
                        LookAt(pathToBus[targetIndexInPathToBus], 0.05f);
                        if (Vector3.SqrMagnitude(transform.position - pathToBus[targetIndexInPathToBus]) < 0.1f) {
                            targetIndexInPathToBus++;
                        }
                    }
                    else {
                        m_Animator.SetBool("walk", false);
                        // The state is set before the turn toward the seat so the rotation
                        // coroutine's sitting branch does not run.
                        passengerStatus = PassengerStatus.RandomWalk;
                        StartCoroutine(RoutineChangeRotationTowards(busStandSeat.transform.rotation, 2));
                    }
                    break;
            }
        }

        /// <summary>
        /// With a lerpRatio of 0.05, each call turns 5% of the remaining angle, so repeated calls
        /// ease the turn over many ticks.
        /// </summary>
        void LookAt(Vector3 towardsPosition, float lerpRatio) {
            Quaternion tempQ = transform.rotation;
            transform.LookAt(towardsPosition);
            transform.rotation = Quaternion.Lerp(tempQ, transform.rotation, lerpRatio);
        }

        IEnumerator StepInToBus() {
            // Speed 2 makes each move last about half a second, matching the half-second waits,
            // and the 180 degree yaw faces the person opposite each marker's forward.
            StartCoroutine(RoutineChangePositionTowards(busConductor.busController.busOuterRaycastedGroundPositions[4], 2));
            StartCoroutine(RoutineChangeRotationTowards(busConductor.busController.busOuterTransforms[4].rotation * Quaternion.Euler(0, 180, 0), 2));
            yield return new WaitForSeconds(0.5f);
            m_Animator.SetTrigger("stepUp");
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(RoutineChangePositionTowards(busConductor.doorToAislePositions[0].position, 2));
            StartCoroutine(RoutineChangeRotationTowards(busConductor.doorToAislePositions[0].rotation * Quaternion.Euler(0, 180, 0), 2));
            yield return new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(0.2f);
            m_Animator.SetTrigger("stepUp");
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(RoutineChangePositionTowards(busConductor.doorToAislePositions[1].position, 2));
            StartCoroutine(RoutineChangeRotationTowards(busConductor.doorToAislePositions[1].rotation * Quaternion.Euler(0, 180, 0), 2));
            yield return new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(0.2f);
            m_Animator.SetTrigger("stepUp");
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(RoutineChangePositionTowards(busConductor.doorToAislePositions[2].position, 2));
            StartCoroutine(RoutineChangeRotationTowards(busConductor.doorToAislePositions[2].rotation * Quaternion.Euler(0, 180, 0), 2));
            yield return new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(0.2f);
            // Parenting to the bus makes the person ride with it, and the seat is taken from the
            // front and marked filled before the walk to it begins.
            transform.SetParent(busConductor.transform);
            busSeat = busConductor.seatsHandler.GetAVacantSeatFromFront();
            busSeat.isFilled = true;
            passengerStatus = PassengerStatus.MovingTowardsSeat;
            pathToBus = busConductor.seatsHandler.GetPathToSeat(busSeat);
            targetIndexInPathToBus = 0;
            busConductor.UnRegisterPersonToStepOnBus(this);
            m_Animator.SetBool("walk", true);
        }

        /// <summary>
        /// Reverses the boarding steps through aisle markers 2, 1 and 0 and then the outside door
        /// position, without the 180 degree turn.
        /// </summary>
        IEnumerator StepOutOfBus() {
            StartCoroutine(RoutineChangePositionTowards(busConductor.doorToAislePositions[2].position, 2));
            StartCoroutine(RoutineChangeRotationTowards(busConductor.doorToAislePositions[2].rotation, 2));
            yield return new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(0.2f);
            m_Animator.SetTrigger("stepDown");
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(RoutineChangePositionTowards(busConductor.doorToAislePositions[1].position, 2));
            StartCoroutine(RoutineChangeRotationTowards(busConductor.doorToAislePositions[1].rotation, 2));
            yield return new WaitForSeconds(0.5f);
            m_Animator.SetTrigger("stepDown");
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(RoutineChangePositionTowards(busConductor.doorToAislePositions[0].position, 2));
            StartCoroutine(RoutineChangeRotationTowards(busConductor.doorToAislePositions[0].rotation, 2));
            yield return new WaitForSeconds(0.5f);
            m_Animator.SetTrigger("stepDown");
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(RoutineChangePositionTowards(busConductor.busController.busOuterRaycastedGroundPositions[4], 2));
            StartCoroutine(RoutineChangeRotationTowards(busConductor.busController.busOuterTransforms[4].rotation, 2));
            yield return new WaitForSeconds(0.5f);
            // The person is unparented so they stay at the stand once the bus moves on.
            transform.SetParent(null);
            passengerStatus = PassengerStatus.WalkingTowardsBusStop;

            busStandSeat = CityBusStandsManager.instance.currentActiveBusStand.GetAVacantSeat();
            Vector3 tempVec = transform.position;
            // The person is moved to the stand seat for the path query, so the path starts at the
            // seat, and is then put back.
            transform.position = busStandSeat.transform.position;
            pathToBus = busConductor.busController.GetPathForPassenger(this);
            transform.position = tempVec;
            // A single point is replaced by the seat itself, and an empty path ends the walk on
            // the next FixedUpdate.
            if (pathToBus.Length == 1) {
                pathToBus[0] = busStandSeat.transform.position;
            }
            else if (pathToBus.Length > 1) {
                // The path is reversed, its last point (where the person stands) dropped and the
                // seat added, so it runs from the bus to the seat, e.g. [s,a,b] becomes [a,s,seat].
                Vector3[] tempVecArray = new Vector3[pathToBus.Length];
                int ValuesToCopy = tempVecArray.Length - 1;
                tempVecArray[ValuesToCopy] = busStandSeat.transform.position;
                for (int i = 0; i < ValuesToCopy; i++) {
                    tempVecArray[ValuesToCopy - (1 + i)] = pathToBus[i];
                }
                pathToBus = tempVecArray;
            }
            targetIndexInPathToBus = 0;
            m_Animator.SetBool("walk", true);
        }

        /// <summary>
        /// t grows by deltaTime times localSpeed from the start position captured at entry. The
        /// last step overshoots 1, so the position is snapped exactly onto the target.
        /// </summary>
        IEnumerator RoutineChangePositionTowards(Vector3 targetPosition, float localSpeed) {
            Vector3 currentPosition = transform.position;
            float t = 0;
            while (t < 1) {
                t += Time.deltaTime * localSpeed;
                transform.position = Vector3.Lerp(currentPosition, targetPosition, t);
                yield return null;
            }
            transform.position = targetPosition;
        }

        IEnumerator RoutineChangeRotationTowards(Quaternion targetRotation, float localSpeed) {
            Quaternion currentRotation = transform.rotation;
            float t = 0;
            while (t < 1) {
                t += Time.deltaTime * localSpeed;
                transform.rotation = Quaternion.Lerp(currentRotation, targetRotation, t);
                yield return null;
            }
            transform.rotation = targetRotation;
            // A seated person is snapped onto the seat, and after three seconds the animator is
            // switched off to hold the pose; GetOutOfBus switches it back on.
            if(passengerStatus == PassengerStatus.SittingOnSeat) {
                transform.position = busSeat.transform.position;
                yield return new WaitForSeconds(3);
                m_Animator.enabled = false;
            }
        }
    }

}
