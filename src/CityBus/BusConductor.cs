using EVP;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CityBus
{
    /// <summary>
    /// Guarantees the GetComponent&lt;BusController&gt; in Awake finds a component.
    /// </summary>
    [RequireComponent(typeof(BusController))]
    public class BusConductor : MonoBehaviour
    {

        /// <summary>
        /// Set in OnEnable and cleared in OnDisable. A second enabled conductor only logs an error
        /// and does not replace it.
        /// </summary>
        public static BusConductor instance;

        public DoorHandler doorHandler;
        public TweenPosition BusStructure;
        /// <summary>
        /// Captured in Awake so the opening path can restore the tween's from/to before replaying
        /// it.
        /// </summary>
        private Vector3 StartPos;//structure start position in Inspector view
        private Vector3 EndPos;  //structure end position in Inspector view

        public CityBusSeatsHandler seatsHandler;

        public Transform[] doorToAislePositions;				//Array of Transform to set position of persons from seats to near door

        /* Keep track of all Persons*/
        public List<PersonController> allPersons;

        //Bus stops and person interaction
        public List<PersonController> passengersArrayToGetOnBus;
        public List<PersonController> passengersArrayToLeaveBus;
        [HideInInspector] public BusController busController;
        private Rigidbody m_Rigidbody;	//A reference to the bus's rigidbody
        private PassengerCount passengerCount;
        private bool managingPersonsOnBus = false;		//Flag to indicate waiting for people to enter bus/ get out
        /// <summary>
        /// Any value above 0 arms the door check in Update. LeaveBusStand resets it to 0.
        /// </summary>
        public int standingOnBusStop = 0;               //no. of frames bus is in standing condition

        /// <summary>
        /// True from door opening until closing, so Update does not retry opening while a stop is
        /// handled.
        /// </summary>
        private bool managingPersonsOnBusStop = false;	//Flag to indicate waithing for people to enter bus/ get out of bus

        //HUD
        public HUDMenuEventListner hud;                 //to access Common things in HUD Menu


        void Awake()
        {
            //Create a new list and Instantiate the allPersons 
            allPersons = new List<PersonController>();
            passengersArrayToGetOnBus = new List<PersonController>();
            passengersArrayToLeaveBus = new List<PersonController>();

            busController = GetComponent<BusController>();
            m_Rigidbody = GetComponent<Rigidbody>();

            passengerCount = FindObjectOfType<PassengerCount>();

            StartPos = BusStructure.from;
            EndPos = BusStructure.to;
        }

        /// <summary>
        /// Opening returns true only if the doors actually opened. Closing returns the door state
        /// afterwards.
        /// </summary>
        bool TryChangeDoorStatus(bool isOpened)
        {
            if (isOpened == true)
            {
                //Check bus is standing on ground and AvaerageVector is reset
                if (busController.IsBusStanding() == true && busController.ResetBusOuterRaycastedGroundPositions() == true)
                {
                    // Freezes the bus body while passengers move. Closing the doors makes it
                    // non-kinematic again.
                    m_Rigidbody.isKinematic = true;

                    // Set before the coroutine starts so Update cannot open the doors a second
                    // time.
                    managingPersonsOnBusStop = true;
                    BusStructure.ResetToBeginning();
                    BusStructure.from = StartPos;
                    BusStructure.to = EndPos;
                    BusStructure.enabled = true;

                    //start managing persons off bus
                    StartCoroutine(RoutineToManagePersonOffBus());

                    hud.SetForwardButtonState(true);//show Forward button

                    ChangeDoorStatus(isOpened);
                    CityBusStandsManager.instance.currentActiveBusStand.StopHere();//activate particles at Bus stop
                    CityBusStandsManager.instance.busStopIndicator.ReachedBusStop2();//Change Indicator at Bus Stop from Green Marker to Cross sign

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                BusStructure.ResetToBeginning();
                BusStructure.enabled = true;
                m_Rigidbody.isKinematic = false;

                managingPersonsOnBusStop = false;
                ChangeDoorStatus(isOpened);
                return doorHandler.IsOpened();
            }
        }
        #region Manage Persons on Bus

        /// <summary>
        /// Only persons already in allPersons can be queued. Queuing someone already queued adds
        /// nothing but still returns true.
        /// </summary>
        public bool RegisterPersonToStepOnBus(PersonController incomingPerson)
        {
            //Check if Person has already been Registered
            if (allPersons.Contains(incomingPerson))
            {
                //if person is in passenger stepping on bus queue
                if (passengersArrayToGetOnBus.Contains(incomingPerson))
                {
                    return true;
                }
                //if person already not there in passenger stepping on bus queue, then add
                else
                {
                    passengersArrayToGetOnBus.Add(incomingPerson);
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        public bool RegisterPersonToLeaveBus(PersonController incomingPerson)
        {
            //Check if Person has already been Registered
            if (allPersons.Contains(incomingPerson))
            {
                //if person is  already in passenger deboarding bus queue
                if (passengersArrayToLeaveBus.Contains(incomingPerson))
                {
                    return true;
                }
                //if person already not there in passenger deboarding bus queue, then add to passengersArrayToLeaveBus
                else
                {
                    passengersArrayToLeaveBus.Add(incomingPerson);
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        public bool UnRegisterPersonToStepOnBus(PersonController incomingPerson)
        {
            //Check if Person has been Registered
            if (allPersons.Contains(incomingPerson))
            {
                return passengersArrayToGetOnBus.Remove(incomingPerson);
            }
            else
            {
                return false;
            }
        }

        public bool UnRegisterPersonToLeaveBus(PersonController incomingPerson)
        {
            //Check if Person has been Registered
            if (allPersons.Contains(incomingPerson))
            {
                return passengersArrayToLeaveBus.Remove(incomingPerson);
            }
            else
            {
                return false;
            }
        }

        public bool RegisterNewPerson(PersonController newPerson)
        {
            //Check if new person is already Registered
            if (allPersons.Contains(newPerson))
            {
                return false;
            }
            //If new person is a new person then, add to allPersons
            else
            {
                allPersons.Add(newPerson);
                return true;
            }
        }

        /// <summary>
        /// Dropping a person from both queues as well keeps the coroutines from handing out someone
        /// no longer tracked.
        /// </summary>
        public bool UnregisterPerson(PersonController personController)
        {
            //Remove from all Persons, PersonOnBusStop & PersonOnBus list
            if (allPersons.Remove(personController))
            {
                passengersArrayToGetOnBus.Remove(personController);
                passengersArrayToLeaveBus.Remove(personController);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The squared distance avoids a square root. Callers compare it to squared thresholds.
        /// </summary>
        public float GetSquareDistance(PersonController personControllerScript)
        {
            return (this.transform.position - personControllerScript.transform.position).sqrMagnitude;
        }
        #endregion

        void ChangeDoorStatus(bool isOpened)
        {
            doorHandler.SetOpenState(isOpened);

            //Respawnbutton should not be avilable during TweenPosition
            hud.SetRespawnButtonState(!isOpened);

            //Controlling Camera handling
            if (isOpened == true)
            {
                // The follow controller stays off while the camera sits at the stand's interior
                // view. Closing turns it back on.
                Camera.main.transform.parent.GetComponent<VehicleCameraController>().enabled = false;

                //get cameraPosition of next bustop , for interiorDepiction
                int relativeStandIndex = CityBusLevelManager.instance.currentActiveStandIndex;
                int actualStandIndex = CityBusLevelManager.instance.currentLevel.activeStands[relativeStandIndex].stand;
                Transform cameraPosTransform = CityBusStandsManager.instance.cityBusStands[actualStandIndex].cameraPosTransform;

                //set Camera position on Door interiors
                Camera.main.transform.position = cameraPosTransform.position;
                Camera.main.transform.rotation = cameraPosTransform.rotation;
            }
            else
            {
                // On close the camera returns to its parent's origin before the controller
                // resumes.
                Camera.main.transform.localPosition = Vector3.zero;
                Camera.main.transform.localRotation = Quaternion.identity;
                Camera.main.transform.parent.GetComponent<VehicleCameraController>().enabled = true;

            }

        }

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

        #region Bus Conductor Managing Persons

        void LeaveBusStand()
        {
            //Back to normal state -> bus from standing to acceleration
            standingOnBusStop = 0;

            //Make bus ready for acceleration
            CityBusLevelManager.instance.ActivateNextBusStand();

            //Close Doors
            TryChangeDoorStatus(false);

            //Hide forward button
            hud.SetForwardButtonState(false);

            //resume utility and physics
            Time.timeScale = 1;
        }

        IEnumerator RoutineToManagePersonOffBus()
        {
            // The same count caps how many seated persons MakeACallToLeaveBus registers.
            int noOfPassengersToArrive = CityBusLevelManager.instance.GetNoOfPassengersToArrive();

            managingPersonsOnBus = true;
            MakeACallToLeaveBus(); //will call few nearby passengers who are completely seated to leave bus
            // One frame passes after registering, before the first exit is dispatched.
            yield return null;

            //One by One persons will get up and go towards Door
            for (int i = 0; i < noOfPassengersToArrive; i++)
            {
                yield return new WaitForSeconds(1f);

                //wait for one more person to go off bus, he is busy in pathfinding
                while (passengersArrayToLeaveBus.Count <= 0)
                {
                    yield return new WaitForSeconds(1f);
                }

                // Always dispatches the head of the queue.
                passengersArrayToLeaveBus[0].GetOutOfBus();

                yield return new WaitForSeconds(1f);
            }

            //HALT bus as passengers get down
            if (noOfPassengersToArrive >= 1)
            {
                yield return new WaitForSeconds(10f);
            }
            if (noOfPassengersToArrive > 6)
            {
                yield return new WaitForSeconds(4);
            }

            //Managing persons on BusStop after Managing persons off Bus
            StartCoroutine(MakeACallToGetOnBus());

            StartCoroutine(RoutineToManagePersonOnBus());
        }

        void MakeACallToLeaveBus()
        {
            //squared distance
            float callDistanceSqr = CityConstants.callDistance_BusConductor;
            // Squared once, so it compares directly with GetSquareDistance. For example, 10
            // becomes 100.
            callDistanceSqr *= callDistanceSqr;

            //To Call as many people mentioned in NoOfPassengers
            int noOfPassengersToArrive = CityBusLevelManager.instance.GetNoOfPassengersToArrive();

            //Will call nearby passengers who are completely seated to leave bus
            for (int i = 0; i < allPersons.Count; i++)
            {
                //Check if person is near the bus
                if (GetSquareDistance(allPersons[i]) < callDistanceSqr)
                {
                    // If this person has finished sitting and is sitting then call him
                    if (allPersons[i].passengerStatus == PassengerStatus.SittingOnSeat && noOfPassengersToArrive > 0)
                    {
                        RegisterPersonToLeaveBus(allPersons[i]);
                        noOfPassengersToArrive--;
                    }
                }
            }
        }

        IEnumerator RoutineToManagePersonOnBus()
        {
            int noOfPassengersToDepart = CityBusLevelManager.instance.GetNoOfPassengersToDepart();

            yield return null;

            //Managing persons going towards bus
            for (int i = 0; i < noOfPassengersToDepart; i++)
            {
                //Wait for one less person is busy in pathfinding
                while (passengersArrayToGetOnBus.Count <= 0)
                {
                    yield return new WaitForSeconds(0.2f);
                }

                passengersArrayToGetOnBus[0].GetOnBus();

                // Each boarding takes at least 2 s before the next one is sent.
                yield return new WaitForSeconds(2);
            }

            //wait slightly for last passenger to come in, until then HALT bus
            if (noOfPassengersToDepart > 0)
            {
                yield return new WaitForSeconds(8f);
            }

            // The flag is cleared and the count is added before leaving, which restarts the stop
            // cycle.
            managingPersonsOnBus = false;
            passengerCount.AddPassengers(noOfPassengersToDepart);

            LeaveBusStand();
        }

        IEnumerator MakeACallToGetOnBus()
        {
            //squared distance
            float callDistanceSqr = CityConstants.callDistance_BusConductor;
            callDistanceSqr *= callDistanceSqr;

            int noOfPassengersToDepart = CityBusLevelManager.instance.GetNoOfPassengersToDepart();
            // Pauses shrink by 1 s per call: 6, 5, 4 … 0. Calling 3 persons takes 6 + 5 + 4 = 15
            // s.
            int timeToWait = 6;

            for (int i = 0; i < allPersons.Count; i++)
            {
                //Check if person is waiting for bus to come
                if (GetSquareDistance(allPersons[i]) < callDistanceSqr)
                {
                    // If this person is in need of bus service then call him
                    if (allPersons[i].passengerStatus == PassengerStatus.WaitingForBus && noOfPassengersToDepart > 0)
                    {
                        allPersons[i].MoveTowardsBusGate();
                        noOfPassengersToDepart--;

                        //few seconds later call next person
                        yield return new WaitForSeconds(timeToWait);
                        timeToWait = Mathf.Max(timeToWait - 1, 0);                                                      //reduce time to pause between two persons, min time to pause is 0sec
                    }
                }
            }

            yield return null;
        }
        #endregion

        void Update()
        {
            // Checked every frame only while the bus is flagged at a stop and no stop is being
            // handled.
            if (managingPersonsOnBusStop == false && standingOnBusStop > 0)
            {
                //To prevent Door Opening in a moving bus
                if (m_Rigidbody.velocity.sqrMagnitude < CityConstants.busStoppingSpeedSquare)
                {
                    if (m_Rigidbody.angularVelocity.sqrMagnitude < 1 && IsBusStandingOnActiveBusStand())              //Car angular velocity < 1, required to prevent door opening on a slope due to a sudden slowdown
                    {
                        if (TryChangeDoorStatus(true) == true)
                        {
                            // Clears leftover motion once the doors have opened.
                            m_Rigidbody.velocity = Vector3.zero;
                            m_Rigidbody.angularVelocity = Vector3.zero;
                        }
                    }
                }
            }
        }

        void Start()
        {
            hud = FindObjectOfType<HUDMenuEventListner>();
        }

        bool IsBusStandingOnActiveBusStand()
        {
            int relativeStandIndex = CityBusLevelManager.instance.currentActiveStandIndex;
            int actualStandIndex = CityBusLevelManager.instance.currentLevel.activeStands[relativeStandIndex].stand;
            Transform activeStand = CityBusStandsManager.instance.cityBusStands[actualStandIndex].transform;

            // The car is taken from hud.target, not from this transform.
            Transform car = hud.target.transform;

            //vector from car to stand
            Vector3 offset = activeStand.TransformPoint(activeStand.GetComponent<BoxCollider>().center);
            offset -= car.position;
            offset.y = 0;
            // A squared distance of 5 means a horizontal radius of about 2.24 units.
            if (offset.sqrMagnitude < 5f)                     //5 sdf generally works fine - assuming car is roughly standing at beginning of stand
            {
                // Both axes are unit length, so 0.98 allows about 11.5° between the bus heading
                // and the stand's right axis.
                if (Vector3.Dot(car.forward, activeStand.right) > 0.98f)
                {
                    return true;
                }
                else
                {
                    // Shown on every check while the bus is close but misaligned.
                    hud.ShowPopupParkStraight();
                }
            }

            return false;
        }

    }

}
