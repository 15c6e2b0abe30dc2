using UnityEngine;

/// <summary>
/// Fares and fines: changes the coins and shows the change with its message.
/// </summary>
public class CoinsHandler : MonoBehaviour
{
    public UILabel coinsMessageLabel;

    public void AddCoins(int coins, string message)
    {
        UserPrefs.totalCoins += coins;
        coinsMessageLabel.text = "+" + coins + " " + message;
    }

    public void DeductCoins(int coins, string message)
    {
        UserPrefs.totalCoins -= coins;
        coinsMessageLabel.text = "-" + coins + " " + message;
    }
}
