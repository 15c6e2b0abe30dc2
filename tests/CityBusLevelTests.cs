using CityBus;
using UnityEngine;
using Xunit;

public class CityBusLevelTests : SceneTest
{
    [Fact]
    public void PlayingBothStandsCompletesTheLevel()
    {
        CityBusLevelScene scene = CityBusLevelScene.Build();
        Host.Run(1f);
        for (int stand = 0; stand < 2; stand++)
        {
            Assert.True(scene.DriveToActiveStand(10f, 60f));
            Assert.True(Host.RunUntil(() => !scene.frontDoor.IsOpened(), 120f));
        }
        Assert.True(Host.RunUntil(() => scene.gameManager.GetCurrentGameState() != GameManager.GameState.GAMEPLAY, 2f));

        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, scene.gameManager.GetCurrentGameState());
        Assert.Equal(2, UserPrefs.unlockLevelsArrays[0]);
        Assert.Equal(3, UserPrefs.starsAgainstLevel[0]);
        Assert.True(scene.soundManager.stateSounds[(int)GameManager.SoundState.LEVELSUCCESSSOUND].isPlaying);
        Assert.True(scene.bus.GetComponent<EVP.VehicleAudio>().muted);
        Assert.True(scene.busBody.isKinematic);
        Assert.False(scene.hud.activeSelf);
        Assert.Equal("X 3", scene.passengerCountLabel.text);
        Assert.Equal(600, UserPrefs.totalCoins);
    }
}
