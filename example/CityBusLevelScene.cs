/*
 * Builds the bus level's objects in code, links the references its components read, and offers a
 * scripted drive to the active stand. Build hands Create to Host.Load instead of calling it
 * directly. Create builds the ground, HUD, managers, map and bus in that order, and only then the
 * camera, stands and level, because later pieces take references from earlier ones. The public
 * fields keep every created piece so that callers such as Program can read doors, labels and the
 * route afterwards. DriveToActiveStand steers the bus by setting its rotation and velocity on each
 * frame of a Host.RunUntil loop.
 */
using System.Collections.Generic;
using CityBus;
using UnityEngine;

/// <summary>
/// The city bus level as its scene holds it, built through the engine stand-in's Host.Load: ground, HUD, camera rig,
/// the bus with its outer points, doors, seats and aisle points, two stands, one level, the junction map and the
/// managers. DriveToActiveStand does the player's part.
/// </summary>
public class CityBusLevelScene
{
    /// <summary>
    /// Filled by Create and its helpers. DriveToActiveStand reads route, bus, busBody and
    /// frontDoor; Program reads hudMenu, frontDoor, stopIndicator, coins and passengerCountLabel.
    /// </summary>
    public GameObject bus, hud, cameraRig, levelDirections, otherDirections, busSpawn, parkStraightPopup, forwardButton, respawnButton;
    public Rigidbody busBody;
    public BusConductor conductor;
    public DoorHandler frontDoor, rearDoor;
    public TweenPosition busStructure;
    public Transform[] seatRows;
    public CityBusSeatsHandler seats;
    public CityBusLevelManager levelManager;
    public CityBusStandsManager standsManager;
    public CityBusStand[] stands;
    public HUDMenuEventListner hudMenu;
    public BusStopIndicatorHandler stopIndicator;
    public CoinsHandler coins;
    public UILabel passengerCountLabel;
    public Speedometer speedometer;
    public GameManager gameManager;
    public SoundManager soundManager;
    public MapSignalManager map;
    public MapSignal[] signals;
    public MapRouteMaker route;
    public MapBusIndicator mapBusIndicator;
    public MapBusStopIndicator mapStopIndicator;
    public EVP.VehicleCameraController followCamera;
    public Camera mainCamera;
    public ParticleSystem crashSparks;

    /// <summary>
    /// The fields of the returned scene are filled by Create, which runs under Host.Load rather
    /// than here.
    /// </summary>
    public static CityBusLevelScene Build()
    {
        CityBusLevelScene scene = new CityBusLevelScene();
        Host.Load(scene.Create);
        return scene;
    }

    /// <summary>
    /// Puts a named object under parent, at localPosition in the parent's space, turned yaw degrees
    /// about the vertical axis only. A null parent leaves it at the scene root. Most objects in
    /// this scene are made through it.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 localPosition, float yaw = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
        return go;
    }

    void Create()
    {
        // A 300 × 1 × 300 box centred at y = -0.5 has its top face at y = 0. Centred on x 50, z
        // 25, it spans x -100..200 and z -125..175, which covers every map junction (x 0..100, z
        // -50..100).
        BoxCollider ground = Make("Ground", null, new Vector3(50f, -0.5f, 25f)).AddComponent<BoxCollider>();
        ground.size = new Vector3(300f, 1f, 300f);

        // Order matters. CreateBus sets hudMenu.target, so CreateHud must run first. The camera
        // below follows the bus, and the stands manager below takes mapStopIndicator, which
        // CreateMap makes.
        CreateHud();
        CreateManagers();
        CreateMap();
        CreateBus();

        cameraRig = Make("CameraRig", null, Vector3.zero);
        followCamera = cameraRig.AddComponent<EVP.VehicleCameraController>();
        followCamera.target = bus.transform;
        // The camera sits at the rig's origin as its child, so it moves with whatever moves the
        // rig.
        GameObject cameraObject = Make("Main Camera", cameraRig.transform, Vector3.zero);
        // Unity's Camera.main finds a camera by this tag.
        cameraObject.tag = "MainCamera";
        mainCamera = cameraObject.AddComponent<Camera>();

        GameObject standsObject = Make("BusStands", null, Vector3.zero);
        standsManager = standsObject.AddComponent<CityBusStandsManager>();
        standsManager.passengerScale = 1f;
        standsManager.passengerPrefabs = new[] { CreatePassengerPrefab() };
        // The sparks object is a child of the stands object, and the stands manager is given the
        // sparks.
        crashSparks = Make("CrashSparks", standsObject.transform, Vector3.zero).AddComponent<ParticleSystem>();
        standsManager.crashSparks = crashSparks;
        // This is the reason CreateMap has to run before this point.
        standsManager.mapBusStopIndicator = mapStopIndicator;
        // Each stand's trigger lies on the road 10 units in front of it; the bus stops there along the stand's right.
        stands = new[] { CreateStand(0, new Vector3(10f, 0f, 40f), -90f), CreateStand(1, new Vector3(50f, 0f, 90f), 0f) };

        levelManager = Make("LevelManager", null, Vector3.zero).AddComponent<CityBusLevelManager>();
        GameObject directions = Make("Directions", null, Vector3.zero);
        levelDirections = Make("Level1Directions", directions.transform, Vector3.zero);
        otherDirections = Make("Level2Directions", directions.transform, Vector3.zero);
        // Both direction objects start inactive. Only levelDirections is named by the level below.
        levelDirections.SetActive(false);
        otherDirections.SetActive(false);
        busSpawn = Make("BusSpawn", null, Vector3.zero);
        // One level. Its totalTimeAllowed is the fuel the HUD counts down in seconds: 600 s, or
        // 300 s after SetHalfFuelTime. Its stand indices match the ids 0 and 1 given to
        // CreateStand above.
        levelManager.cityBusLevels = new[]
        {
            new CityBusLevel
            {
                totalTimeAllowed = 600,
                levelCompleteBonus = 500,
                busSpawningTransform = busSpawn.transform,
                directions = new[] { levelDirections },
                activeStands = new[]
                {
                    new CBLevelStandHappening { stand = 0, noAlreadyStanding = 2, noToDepart = 2, noToArrive = 0, standName = "Market" },
                    new CBLevelStandHappening { stand = 1, noAlreadyStanding = 2, noToDepart = 1, noToArrive = 2, standName = "Station" }
                }
            }
        };
    }

    void CreateHud()
    {
        hud = Make("HUD", null, Vector3.zero);
        hud.tag = "Hud";
        // Components later find the HUD menu through this field. CreateBus sets its target to the
        // bus.
        hudMenu = hud.AddComponent<HUDMenuEventListner>();

        GameObject indicator = Make("BusStopIndicator", hud.transform, Vector3.zero);
        stopIndicator = indicator.AddComponent<BusStopIndicatorHandler>();
        stopIndicator.busStop1 = Make("Stop1", indicator.transform, Vector3.zero).AddComponent<UISprite>();
        stopIndicator.busStop2 = Make("Stop2", indicator.transform, Vector3.zero).AddComponent<UISprite>();
        // Four dot sprites are placed between the two stop sprites, all as children of the
        // indicator.
        stopIndicator.busStopDots = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            stopIndicator.busStopDots[i] = Make("Dot" + i, indicator.transform, Vector3.zero).AddComponent<UISprite>();
        }
        stopIndicator.normalColor = Color.white;
        stopIndicator.indicationColor = new Color(1f, 0.8f, 0f);
        stopIndicator.redColor = Color.red;
        stopIndicator.greenColor = Color.green;
        stopIndicator.stop1Label = Make("Stop1Label", indicator.transform, Vector3.zero).AddComponent<UILabel>();
        stopIndicator.stop2Label = Make("Stop2Label", indicator.transform, Vector3.zero).AddComponent<UILabel>();

        coins = Make("Coins", hud.transform, Vector3.zero).AddComponent<CoinsHandler>();
        // The label sits on the coins object itself. CoinsHandler writes "+N message" or "-N
        // message" to it, which Program prints when the coin total changes.
        coins.coinsMessageLabel = coins.gameObject.AddComponent<UILabel>();
        GameObject passengers = Make("PassengerCount", hud.transform, Vector3.zero);
        // Program prints this label's text whenever it changes.
        passengerCountLabel = passengers.AddComponent<UILabel>();
        passengers.AddComponent<PassengerCount>();

        speedometer = Make("Speedometer", hud.transform, Vector3.zero).AddComponent<Speedometer>();
        speedometer.meterSprite = speedometer.gameObject.AddComponent<UISprite>();
        speedometer.meterLabel = speedometer.gameObject.AddComponent<UILabel>();
        // Linking the speedometer lets the HUD's Update feed it the bus speed in km/h.
        hudMenu.speedometer = speedometer;

        forwardButton = Make("ForwardButton", hud.transform, Vector3.zero);
        respawnButton = Make("RespawnButton", hud.transform, Vector3.zero);
        parkStraightPopup = Make("ParkStraightPopup", hud.transform, Vector3.zero);
        // The forward button and the park-straight popup start hidden, while the respawn button
        // stays shown. ShowPopupParkStraight shows the popup again for popupShowTime.
        forwardButton.SetActive(false);
        parkStraightPopup.SetActive(false);
        hudMenu.forwardButton = forwardButton;
        hudMenu.respawnButton = respawnButton;
        hudMenu.parkStraightPopup = parkStraightPopup;
        hudMenu.leftIndicator = Make("LeftIndicator", hud.transform, Vector3.zero).AddComponent<TweenPosition>();
        hudMenu.rightIndicator = Make("RightIndicator", hud.transform, Vector3.zero).AddComponent<TweenPosition>();
        // Both indicator tweens start off, the same state that ResetIndicators sets.
        hudMenu.leftIndicator.enabled = false;
        hudMenu.rightIndicator.enabled = false;
    }

    void CreateManagers()
    {
        gameManager = Make("GameManager", null, Vector3.zero).AddComponent<GameManager>();
        // Eight slots, one per GameState value, because ChangeState matches a screen by its index.
        gameManager.stateScreens = new GameObject[8];
        // Only LEVELCOMPLETE (5) through CRASHED (7) get a screen, each named after its state.
        // Slots 0 to 4 stay null, and ChangeState skips null slots.
        for (int i = (int)GameManager.GameState.LEVELCOMPLETE; i <= (int)GameManager.GameState.CRASHED; i++)
        {
            gameManager.stateScreens[i] = Make(((GameManager.GameState)i).ToString(), gameManager.transform, Vector3.zero);
            // Each screen stays off until ChangeState switches on the one whose index equals the
            // new state.
            gameManager.stateScreens[i].SetActive(false);
        }

        soundManager = Make("SoundManager", null, Vector3.zero).AddComponent<SoundManager>();
        soundManager.carCrashSound = Make("CarCrash", soundManager.transform, Vector3.zero).AddComponent<AudioSource>();
        // One source per SoundState, named after it, since PlaySound picks by the state's value.
        soundManager.stateSounds = new AudioSource[3];
        for (int i = 0; i < 3; i++)
        {
            soundManager.stateSounds[i] = Make(((GameManager.SoundState)i).ToString(), soundManager.transform, Vector3.zero).AddComponent<AudioSource>();
        }

        // Given the HUD object, the SubMenusManager can hide and show it.
        Make("SubMenusManager", null, Vector3.zero).AddComponent<SubMenusManager>().hud = hud;
    }

    void CreateMap()
    {
        // A square of two-way roads between four junctions; the stands lie on its first two sides.
        GameObject mapObject = Make("Map", null, Vector3.zero);
        map = mapObject.AddComponent<MapSignalManager>();
        // Corners in ring order: 0 (0, -50), 1 (0, 100), 2 (100, 100), 3 (100, -50). The roads
        // form a rectangle, 100 along x and 150 along z.
        Vector3[] junctions = { new Vector3(0f, 0f, -50f), new Vector3(0f, 0f, 100f), new Vector3(100f, 0f, 100f), new Vector3(100f, 0f, -50f) };
        signals = new MapSignal[junctions.Length];
        for (int i = 0; i < junctions.Length; i++)
        {
            signals[i] = Make("Signal (" + i + ")", mapObject.transform, junctions[i]).AddComponent<MapSignal>();
        }
        for (int i = 0; i < junctions.Length; i++)
        {
            // Each signal leads to its two neighbours around the ring. Signal 0 leads to 3 and 1,
            // and signal 2 leads to 1 and 3. Adding 3 in place of subtracting 1 keeps the index
            // from going negative.
            signals[i].leadsToSignals = new[] { signals[(i + 3) % 4], signals[(i + 1) % 4] };
        }
        // The map's bus transform is a separate object, not the bus built by CreateBus.
        map.busTransform = Make("MapBus", null, Vector3.zero).transform;
        route = Make("Route", null, Vector3.zero).AddComponent<MapRouteMaker>();
        mapBusIndicator = Make("MapBusIndicator", null, Vector3.zero).AddComponent<MapBusIndicator>();
        mapBusIndicator.busIndicatorHeight = 545f;
        mapStopIndicator = Make("MapBusStopIndicator", null, Vector3.zero).AddComponent<MapBusStopIndicator>();
        Make("Marker", mapStopIndicator.transform, Vector3.zero).AddComponent<MeshRenderer>();
    }

    void CreateBus()
    {
        bus = Make("CityBus", null, Vector3.zero);
        bus.tag = "CityBus";
        busBody = bus.AddComponent<Rigidbody>();
        BoxCollider box = bus.AddComponent<BoxCollider>();
        // The box spans x ±1.25, y 0.1..3.1 and z ±5. The outer points below, at x ±1.8 and z ±6,
        // therefore lie 0.55 outside each side and 1 beyond each end.
        box.center = new Vector3(0f, 1.6f, 0f);
        box.size = new Vector3(2.5f, 3f, 10f);
        conductor = bus.AddComponent<BusConductor>();
        bus.AddComponent<CheckCollision>();
        bus.AddComponent<EVP.VehicleAudio>();
        bus.AddComponent<EVP.VehicleController>();
        bus.AddComponent<DetectTurns>();
        // This needs CreateHud to have run. The HUD reads this object's Rigidbody for the
        // speedometer, and Respawn moves it.
        hudMenu.target = bus;

        // Outer points: front right, front left, rear right, rear left, and the door (4) on the right.
        BusController controller = bus.GetComponent<BusController>();
        // The door point, with yaw 90, faces +x, out of the bus's right side. It sits at the same
        // z 3.5 as the door steps below, between the two doors.
        controller.busOuterTransforms = new[]
        {
            Make("OuterFrontRight", bus.transform, new Vector3(1.8f, 1f, 6f)).transform,
            Make("OuterFrontLeft", bus.transform, new Vector3(-1.8f, 1f, 6f), -90f).transform,
            Make("OuterRearRight", bus.transform, new Vector3(1.8f, 1f, -6f), 180f).transform,
            Make("OuterRearLeft", bus.transform, new Vector3(-1.8f, 1f, -6f), 180f).transform,
            Make("OuterDoor", bus.transform, new Vector3(1.8f, 1f, 3.5f), 90f).transform
        };

        // Both doors sit at x 1.25, on the box's right face, 1 unit apart along z. The conductor
        // holds only frontDoor, which knows the other one. DriveToActiveStand and Program check
        // only frontDoor.
        frontDoor = Make("FrontDoor", bus.transform, new Vector3(1.25f, 1.5f, 4f)).AddComponent<DoorHandler>();
        rearDoor = Make("FrontDoor2", bus.transform, new Vector3(1.25f, 1.5f, 3f)).AddComponent<DoorHandler>();
        frontDoor.otherDoor = rearDoor;
        conductor.doorHandler = frontDoor;

        // The Body child can tween 0.15 down from its rest position. The tween starts off, and the
        // conductor holds it.
        busStructure = Make("Body", bus.transform, Vector3.zero).AddComponent<TweenPosition>();
        busStructure.from = Vector3.zero;
        busStructure.to = new Vector3(0f, -0.15f, 0f);
        busStructure.enabled = false;
        conductor.BusStructure = busStructure;

        // A path from the door to the aisle at z 3.5. It moves inward x 1.2 → 0.8 → 0.3 and up y
        // 0.3 → 0.6 → 0.9, ending at the aisle height used below.
        conductor.doorToAislePositions = new[]
        {
            Make("DoorStep1", bus.transform, new Vector3(1.2f, 0.3f, 3.5f), 90f).transform,
            Make("DoorStep2", bus.transform, new Vector3(0.8f, 0.6f, 3.5f), 90f).transform,
            Make("DoorToAisle", bus.transform, new Vector3(0.3f, 0.9f, 3.5f), 90f).transform
        };

        // Seat, row, aisle point: each row hangs under its aisle point, with its right seat first.
        seats = Make("Seats", bus.transform, Vector3.zero).AddComponent<CityBusSeatsHandler>();
        seats.allRows = new CityBusSeatsRow[4];
        seatRows = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Aisle points for i = 0..3 sit at z 2, 0, -2 and -4, at height 0.9. Each row sits 0.5
            // behind its aisle point, at z 1.5, -0.5, -2.5 and -4.5, all inside the box's z ±5.
            GameObject aisle = Make("Aisle" + i, seats.transform, new Vector3(0f, 0.9f, 2f - 2f * i));
            seats.allRows[i] = Make("Row" + i, aisle.transform, new Vector3(0f, 0f, -0.5f)).AddComponent<CityBusSeatsRow>();
            // seatRows keeps the same row transforms that seats.allRows holds.
            seatRows[i] = seats.allRows[i].transform;
            // The seats sit 0.8 to each side of the row, with the right seat at index 0.
            seats.allRows[i].seatsInRow = new[]
            {
                Make("RightSeat", seatRows[i], new Vector3(0.8f, 0f, 0f)).AddComponent<CityBusSeat>(),
                Make("LeftSeat", seatRows[i], new Vector3(-0.8f, 0f, 0f)).AddComponent<CityBusSeat>()
            };
        }
        conductor.seatsHandler = seats;
    }

    static GameObject CreatePassengerPrefab()
    {
        GameObject passenger = new GameObject("Passenger");
        passenger.AddComponent<PersonController>();
        passenger.GetComponent<Animator>().SetRootMotionSpeed("walk", 1f);
        ChooseBag bags = passenger.AddComponent<ChooseBag>();
        // Two bag objects are made as children of the passenger and handed to ChooseBag.
        bags.allBags = new[] { Make("Backpack", passenger.transform, Vector3.zero), Make("Handbag", passenger.transform, Vector3.zero) };
        // The returned object is what the stands manager receives as its only passenger prefab.
        return Host.Prefab(passenger);
    }

    CityBusStand CreateStand(int id, Vector3 position, float yaw)
    {
        GameObject standObject = Make("BusStand" + id, null, position, yaw);
        BoxCollider trigger = standObject.AddComponent<BoxCollider>();
        // A trigger only reports overlaps and does not block the bus.
        trigger.isTrigger = true;
        // The trigger spans local x -8..8 and z 7..13, which is 16 along the road and 6 across.
        // Stand 1, at (50, 0, 90) facing +z, puts the centre at (50, 1.5, 100), on the road from
        // junction 1 to 2. Stand 0, turned -90°, puts it at (0, 1.5, 40), on the road from
        // junction 0 to 1.
        trigger.center = new Vector3(0f, 1.5f, 10f);
        trigger.size = new Vector3(16f, 3f, 6f);
        CityBusStand stand = standObject.AddComponent<CityBusStand>();
        stand.id = id;
        stand.passengerWaitingTransforms = new CityBusStandSeat[4];
        for (int i = 0; i < 4; i++)
        {
            // Waiting seats sit at local x -3, -1, 1 and 3 (2i - 3), 6 in front of the shelter,
            // just short of the road trigger.
            stand.passengerWaitingTransforms[i] = Make("Seat" + i, standObject.transform, new Vector3(2f * i - 3f, 0f, 6f)).AddComponent<CityBusStandSeat>();
        }
        stand.cameraPosTransform = Make("CameraPoint", standObject.transform, new Vector3(-4f, 2.5f, 7f), 60f).transform;
        // The indication marks the trigger's centre on the ground, and the arrow floats 4 above
        // that point.
        stand.standIndication = Make("Indication", standObject.transform, new Vector3(0f, 0f, 10f));
        stand.arrow = Make("Arrow", standObject.transform, new Vector3(0f, 4f, 10f));
        Make("Shelter", standObject.transform, Vector3.zero).AddComponent<MeshRenderer>();
        return stand;
    }

    /// <summary>
    /// The player's part: follows the map's route arrows to the active stand and drives in along the stand's right,
    /// until the doors open (the conductor stops the bus); false if they have not opened within maxSeconds.
    /// </summary>
    public bool DriveToActiveStand(float speed, float maxSeconds)
    {
        Host.Run(0.6f);                                     // the route is drawn 0.5 s after a stand is activated
        // Waypoints follow the route marker order, keeping only the active markers.
        List<Vector3> waypoints = new List<Vector3>();
        foreach (Transform marker in route.routeMarkers)
        {
            if (marker.gameObject.activeSelf)
            {
                waypoints.Add(marker.position);
            }
        }
        // A stand must already be active, or this line has nothing to read.
        Transform stand = CityBusStandsManager.instance.currentActiveBusStand.transform;
        // The stop point is the trigger's centre in world space.
        Vector3 stopPoint = stand.TransformPoint(stand.GetComponent<BoxCollider>().center);
        // The last waypoint lies 20 beyond the trigger along the stand's right, so the bus crosses
        // the trigger heading that way. For stand 1, whose right is +x, the point is (70, 1.5,
        // 100). For stand 0, turned -90°, whose right is +z, the point is (0, 1.5, 60).
        waypoints.Add(stopPoint + stand.right * 20f);
        // next lives outside the lambda, so progress along the waypoints carries over from frame
        // to frame.
        int next = 0;
        return Host.RunUntil(() =>
        {
            // Once the doors open, the bus gets no further steering and the loop ends with
            // success.
            if (frontDoor.IsOpened())
            {
                return true;
            }
            Vector3 offset = waypoints[next] - bus.transform.position;
            // This skips every waypoint within 1 unit horizontally (squared length under 1), but
            // never moves past the last one.
            while (new Vector2(offset.x, offset.z).sqrMagnitude < 1f && next < waypoints.Count - 1)
            {
                offset = waypoints[++next] - bus.transform.position;
            }
            // Flattening the offset keeps the bus level when a waypoint is higher or lower than
            // it.
            offset.y = 0f;
            bus.transform.rotation = Quaternion.LookRotation(offset);
            // The velocity is set outright on each frame. At a speed of 10 the speedometer shows
            // (int)(10 × 3.6) = 36.
            busBody.velocity = offset.normalized * speed;
            return false;
        }, maxSeconds);
    }
}
