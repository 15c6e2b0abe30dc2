/*
 * Plays the level from start to end as a scripted player, printing what the game shows, and exits
 * with 0 only if the game ends in LEVELCOMPLETE. Main builds the scene and waits for the first
 * stand to activate. For each stand it then drives there, presses Forward, waits for the doors to
 * close, and gives the game 1.5 s to leave GAMEPLAY. Report runs inside every wait's condition and
 * compares the game's objects with the static fields that hold what it last printed.
 */
using System;
using System.Collections.Generic;
using CityBus;
using UnityEngine;

/// <summary>
/// The start: builds the city bus level and plays it as a player would, printing what the game does.
/// </summary>
public static class Program
{
    static CityBusLevelScene scene;
    /// <summary>
    /// The last status seen for each passenger. A passenger not yet seen reads as the enum's first
    /// value, WaitingForBus.
    /// </summary>
    static readonly Dictionary<PersonController, PassengerStatus> passengers = new Dictionary<PersonController, PassengerStatus>();
    static CityBusStand activeStand;
    static bool doorsOpen;
    /// <summary>
    /// Starting from the saved total means only changes made during play are printed.
    /// </summary>
    static int coins = UserPrefs.totalCoins;
    static string countText = "";

    public static int Main()
    {
        scene = CityBusLevelScene.Build();
        // Report comes first in the && so it runs on every frame. The wait gives up after 5 s.
        Host.RunUntil(() => Report() && CityBusStandsManager.instance.currentActiveBusStand != null, 5f);

        // The loop ends once the state leaves GAMEPLAY or no stand is active.
        while (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY && activeStand != null)
        {
            if (!scene.DriveToActiveStand(10f, 60f))
            {
                Console.WriteLine("The doors did not open at " + activeStand.name);
                return 1;
            }
            Report();
            scene.hudMenu.Forward();                        // the player fast-forwards the stop
            if (!Host.RunUntil(() => Report() && !scene.frontDoor.IsOpened(), 120f))
            {
                Console.WriteLine("The doors did not close at " + activeStand.name);
                return 1;
            }
            // The result is ignored. If the state is still GAMEPLAY after 1.5 s, the loop simply
            // heads to the next stand.
            Host.RunUntil(() => Report() && SingeltonBase<GameManager>.Instance.GetCurrentGameState() != GameManager.GameState.GAMEPLAY, 1.5f);
        }

        Console.WriteLine("Game state: " + SingeltonBase<GameManager>.Instance.GetCurrentGameState());
        // The saved arrays are 0-based, while the episode and level numbers start at 1.
        Console.WriteLine("Levels unlocked: " + UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1]);
        Console.WriteLine("Stars for level " + UserPrefs.currentLevel + ": " + UserPrefs.starsAgainstLevel[UserPrefs.currentLevel - 1]);
        return SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.LEVELCOMPLETE ? 0 : 1;
    }

    /// <summary>
    /// Prints each change that the game's objects show. Always true, so it can run inside a frame loop's condition.
    /// </summary>
    static bool Report()
    {
        // This read is null-safe when no stands manager exists yet.
        CityBusStand stand = CityBusStandsManager.instance == null ? null : CityBusStandsManager.instance.currentActiveBusStand;
        if (stand != activeStand)
        {
            activeStand = stand;
            Console.WriteLine("Stand activated: " + stand.name + " (HUD: " + scene.stopIndicator.stop1Label.text + " -> " + scene.stopIndicator.stop2Label.text + ")");
        }
        if (scene.frontDoor.IsOpened() != doorsOpen)
        {
            doorsOpen = scene.frontDoor.IsOpened();
            Console.WriteLine(doorsOpen ? "Doors opened" : "Doors closed");
        }
        if (BusConductor.instance != null)
        {
            foreach (PersonController person in BusConductor.instance.allPersons)
            {
                passengers.TryGetValue(person, out PassengerStatus before);
                // Only four statuses are printed: stepping in, sitting, stepping out and random
                // walk. Every status is still recorded below.
                if (person.passengerStatus != before && (person.passengerStatus == PassengerStatus.SteppingIntoBus || person.passengerStatus == PassengerStatus.SittingOnSeat || person.passengerStatus == PassengerStatus.SteppingOutOfBus || person.passengerStatus == PassengerStatus.RandomWalk))
                {
                    // Passengers are numbered by their position in allPersons, starting at 1.
                    Console.WriteLine("  Passenger " + (BusConductor.instance.allPersons.IndexOf(person) + 1) + ": " + person.passengerStatus);
                }
                passengers[person] = person.passengerStatus;
            }
        }
        if (UserPrefs.totalCoins != coins)
        {
            coins = UserPrefs.totalCoins;
            Console.WriteLine("  Coins label: " + scene.coins.coinsMessageLabel.text + " -> coins: " + coins);
        }
        if (scene.passengerCountLabel.text != countText)
        {
            countText = scene.passengerCountLabel.text;
            Console.WriteLine("Passengers: " + countText);
        }
        return true;
    }
}
