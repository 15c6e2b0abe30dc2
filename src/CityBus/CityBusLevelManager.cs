/*
 * Runs one level. Awake may switch to cloudy weather, picks the level data by
 * UserPrefs.currentLevel, enables that level's direction objects and destroys their inactive
 * siblings. Start then activates the level's stands one at a time through CityBusStandsManager,
 * and each ActivateNextBusStand call moves to the next stand; running past the last one completes
 * the level. The complete, out-of-time and fail paths share isLevelPlaying, so only the first of
 * them takes effect until a revive re-arms it. A static instance set in OnEnable lets other
 * scripts reach this manager.
 */
using UnityEngine;

namespace CityBus
{
    public class CityBusLevelManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first enabled instance and cleared when that instance is disabled.
        /// </summary>
        public static CityBusLevelManager instance;

        public Material cloudyWeatherSkybox;
        public CityBusLevel[] cityBusLevels;

        [HideInInspector]
        public CityBusLevel currentLevel;

        /// <summary>
        /// Index into currentLevel.activeStands, and the passenger-count getters read the entry at
        /// this index.
        /// </summary>
        [HideInInspector]
        public int currentActiveStandIndex;

        /// <summary>
        /// Stays false once a level end has fired, so later end calls only reset the HUD
        /// indicators.
        /// </summary>
        private bool isLevelPlaying = true;

        

        private void Awake()
        {
            // Switches only when a cloudy skybox is assigned, and then with a chance of about one
            // half.
            if(cloudyWeatherSkybox && Random.Range(0.0f, 1.0f) >= 0.5f)
            {
                RenderSettings.skybox = cloudyWeatherSkybox;
                // Turns on the main camera's first child together with the cloudy skybox.
                Camera.main.transform.GetChild(0).gameObject.SetActive(true);
            }

            // UserPrefs.currentLevel is 1-based, so level 1 reads cityBusLevels[0].
            currentLevel = cityBusLevels[UserPrefs.currentLevel - 1];
            for (int i = 0; i < currentLevel.directions.Length; i++)
            {
                currentLevel.directions[i].SetActive(true);
            }
            // The directions are enabled first so that they survive this cleanup, which destroys
            // every inactive child of the first direction's parent.
            DestroyUnnecessaryWorkers(currentLevel.directions[0].transform);
        }

        private void DestroyUnnecessaryWorkers(Transform workerTransform)
        {
            Transform allWorkers = workerTransform.parent;
            int noOfWorkers = allWorkers.childCount;

            // Walks the children from last to first and destroys each one whose own active flag is
            // off.
            for (int i = noOfWorkers - 1; i >= 0; i--)
            {
                if (!allWorkers.GetChild(i).gameObject.activeSelf)
                {
                    Destroy(allWorkers.GetChild(i).gameObject);
                }
            }
        }

        private void Start()
        {
            currentActiveStandIndex = 0;
            // The delay gives every CityBusStand time to run its Start, which registers the stand
            // and hides it. An activation made before that Start could be undone by it.
            Invoke("ActivateCurrentActiveBusStand",0.5f);
        }

        private void ActivateCurrentActiveBusStand()
        {
            ActivateBusStand(currentLevel.activeStands[currentActiveStandIndex].stand);
            // Pushes this stand's name into the HUD route indicator, where the previous next stop
            // becomes the current stop.
            CityBusStandsManager.instance.busStopIndicator.RegisterNextBusStand(currentLevel.activeStands[currentActiveStandIndex].standName);


            DebugNew.Log("Activating Bus Stand: " + currentLevel.activeStands[currentActiveStandIndex].stand);
        }

        public void ActivateNextBusStand()
        {
            // The index moves before the check, so after the last stand it equals
            // activeStands.Length and the level completes. The passenger-count getters would then
            // read past the end of the array.
            currentActiveStandIndex++;

            if(currentActiveStandIndex < currentLevel.activeStands.Length)
            {
                ActivateCurrentActiveBusStand();
            }
            else
            {
                DebugNew.LogError("Level Complete!!!");
                LevelComplete();
                // Turns off the last stand's trigger so that the bus no longer counts as standing
                // at it.
                CityBusStandsManager.instance.DeactivateCurrentBusStand();
            }
        }

		private void ActivateBusStand(int index)
		{
			CityBusStandsManager.instance.ActivateBusStand (index);
		}

        

        void LevelComplete()
        {
            BusConductor.instance.hud.ResetIndicators();

            if (!isLevelPlaying)
                return;

            isLevelPlaying = false;
            // The results run one second later in LevelCompleteReal.
            Invoke("LevelCompleteReal", 1.0f);
        }

        private void LevelCompleteReal()
        {
            BusConductor.instance.hud.ResetIndicators();
            BusConductor.instance.hud.target.GetComponent<EVP.VehicleAudio>().MuteSound(true);
            // Making the body kinematic freezes the bus in place for the results screen.
            BusConductor.instance.hud.target.GetComponent<Rigidbody>().isKinematic = true;
            SingeltonBase<SubMenusManager>.Instance.DisableHud();

            // Unlocks the next level only when the finished level is the highest unlocked level in
            // the episode, and only up to level 16. Example: with 5 unlocked, finishing level 5
            // unlocks 6, while replaying level 3 changes nothing.
            if (UserPrefs.currentLevel == UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1])
            {
                if (UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1] + 1 <= 16)
                {
                    UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1]++;
                }
                else if (UserPrefs.currentEpisode < 1)
                {
                    UserPrefs.currentEpisode++;
                    UserPrefs.episodeUnlockArray[UserPrefs.currentEpisode - 1] = true;

                    UserPrefs.isNewEpisodeUnlocked = true;
                    UserPrefs.unlockedEpisodeNumber = UserPrefs.currentEpisode + 1;
                }
            }


            // The score is set to 3, which falls in the first range, so the level is saved with 3
            // stars.
            int score = 3;
            if (score > 0 && score <= 35)
            {
                UserPrefs.starsAgainstLevel[UserPrefs.currentLevel - 1] = 3;
            }
            else if (score > 30 && score <= 65)
            {
                UserPrefs.starsAgainstLevel[UserPrefs.currentLevel - 1] = 2;
            }
            else
            {
                UserPrefs.starsAgainstLevel[UserPrefs.currentLevel - 1] = 1;
            }
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELSUCCESSSOUND, GameManager.GameState.LEVELCOMPLETE);
            // Persists the unlock and star changes made above.
            UserPrefs.Save();
        }

        /// <summary>
        /// Ends the level like LevelFail, but leaves the vehicle audio as it is and reports running
        /// out of time.
        /// </summary>
        public void OutofTime()
        {
            BusConductor.instance.hud.ResetIndicators();

            if (!isLevelPlaying)
                return;

            isLevelPlaying = false;

            BusConductor.instance.hud.target.GetComponent<Rigidbody>().isKinematic = true;
            SingeltonBase<SubMenusManager>.Instance.DisableHud();
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELFAILSOUND, GameManager.GameState.LEVELOUTOFTIME);
        }
        public void LevelFail()
        {
            BusConductor.instance.hud.ResetIndicators();

            if (!isLevelPlaying)
                return;

            isLevelPlaying = false;

            BusConductor.instance.hud.target.GetComponent<Rigidbody>().isKinematic = true;
            BusConductor.instance.hud.target.GetComponent<EVP.VehicleAudio>().MuteSound(true);
            SingeltonBase<SubMenusManager>.Instance.DisableHud();
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELFAILSOUND,GameManager.GameState.CRASHED);

        }

        /// <summary>
        /// Both revive methods re-arm isLevelPlaying so a later end event can fire again, and give
        /// the bus back its physics and sound.
        /// </summary>
        public void Revive()
        {
            isLevelPlaying = true;
            BusConductor.instance.hud.target.GetComponent<Rigidbody>().isKinematic = false;
            BusConductor.instance.hud.target.GetComponent<EVP.VehicleAudio>().MuteSound(false);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
            SingeltonBase<SubMenusManager>.Instance.EnableHud();
            BusConductor.instance.hud.setFuelTime();
        }


        /// <summary>
        /// Works like Revive, except that the fuel is restored through SetHalfFuelTime instead of
        /// setFuelTime.
        /// </summary>
        public void ReviveWithHalfFuel()
        {
            isLevelPlaying = true;
            BusConductor.instance.hud.target.GetComponent<Rigidbody>().isKinematic = false;
            BusConductor.instance.hud.target.GetComponent<EVP.VehicleAudio>().MuteSound(false);
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
            SingeltonBase<SubMenusManager>.Instance.EnableHud();
            BusConductor.instance.hud.SetHalfFuelTime();
        }



        public void OnEnable()
        {
            // Keeps the first enabled manager as the static instance and only logs an error for
            // any later one.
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

        



        public int GetNoOfPassengersAlreadyStandingForCurrentLevel()
        {
            return currentLevel.activeStands[currentActiveStandIndex].noAlreadyStanding;
        }

        public int GetNoOfPassengersToDepart()
        {
            return currentLevel.activeStands[currentActiveStandIndex].noToDepart;
        }

        public int GetNoOfPassengersToArrive()
        {
            return currentLevel.activeStands[currentActiveStandIndex].noToArrive;
        }
        

        /// <summary>
        /// Returns null, with an error log, when the level has no spawn transform assigned.
        /// </summary>
        public Transform GetBusSpawningTransform()
        {
            if(currentLevel.busSpawningTransform)
            {
                return currentLevel.busSpawningTransform;
            }

            DebugNew.LogError("CityBusLevelManager.GetBusSpawningTransform() returning null");
            return null;
        }
    }


    /// <summary>
    /// Data for one level, serialized so that it can be filled in the inspector.
    /// </summary>
    [System.Serializable]
    public class CityBusLevel
    {
        public int totalTimeAllowed;
        public int levelCompleteBonus;
        public Transform busSpawningTransform;
        public GameObject[] directions;
        /// <summary>
        /// Stands in the order the bus must visit them.
        /// </summary>
        public CBLevelStandHappening[] activeStands;
    }


    [System.Serializable]
    public class CBLevelStandHappening
    {
        /// <summary>
        /// An index into CityBusStandsManager.cityBusStands, which holds each stand at the slot of
        /// its id.
        /// </summary>
        public int stand;
        /// <summary>
        /// The number of passengers that CityBusStand.ActivateBusStand spawns as already waiting at
        /// this stop.
        /// </summary>
        public int noAlreadyStanding;
        public int noToDepart;
        public int noToArrive;
        public string standName;
    }
}
