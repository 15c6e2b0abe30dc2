/*
 * Holds the current GameState, which starts as GAMEPLAY. On each change it shows only the screen
 * whose index equals the new state's value, and fills the unlock or coins-needed label when those
 * states come up. The overload taking a SoundState plays that sound first, but only if sound is
 * on. SubtractCoins lowers the coin total in UserPrefs without saving it.
 */
using UnityEngine;

/// <summary>
/// Keeps the game's state and shows the screen that belongs to it.
/// </summary>
public class GameManager : SingeltonBase<GameManager>
{
    public enum GameState
    {
        GAMEPLAY,
        STORE,
        FREECOINS,
        VEHICLEUNLOCK,
        OUTOFCOINS,
        LEVELCOMPLETE,
        LEVELOUTOFTIME,
        CRASHED
    }

    public enum SoundState
    {
        BUTTONCLICKSOUND,
        LEVELSUCCESSSOUND,
        LEVELFAILSOUND
    }

    /// <summary>
    /// One screen for each GameState, in its order; a state may have none.
    /// </summary>
    public GameObject[] stateScreens = new GameObject[0];
    public UILabel popupMessageLabel;
    public UILabel coinsNeededLabel;

    private GameState currentGameState = GameState.GAMEPLAY;

    public void ChangeState(GameState newState)
    {
        currentGameState = newState;

        // For CRASHED (7), slot 7 is shown and every other slot hidden. Null slots are skipped,
        // and a state past the array's end leaves every slot hidden.
        for (int i = 0; i < stateScreens.Length; i++)
        {
            if (stateScreens[i])
            {
                stateScreens[i].SetActive(i == (int)newState);
            }
        }

        if (newState == GameState.VEHICLEUNLOCK && popupMessageLabel)
        {
            popupMessageLabel.text = Constants.POPUP_MESSAGE;
        }
        else if (newState == GameState.OUTOFCOINS && coinsNeededLabel)
        {
            coinsNeededLabel.text = VehicleUpgradeMenuListener.CoinsNeeded.ToString();
        }
    }

    public void ChangeState(SoundState sound, GameState newState)
    {
        if (UserPrefs.isSound)
        {
            SingeltonBase<SoundManager>.Instance.PlaySound(sound);
        }
        ChangeState(newState);
    }

    public GameState GetCurrentGameState()
    {
        return currentGameState;
    }

    public void SubtractCoins(int coins)
    {
        UserPrefs.totalCoins -= coins;
    }
}
