/*
 * Checks the HUD widgets: the stop indicator's labels, moving dots and stop blink, the
 * speedometer, steering-driven turn indicators, the passenger count, the happiness icon and the
 * coin label. The indicator, speedometer and turn tests use a fully built level; the others attach
 * one widget to a bare UI object.
 */
using System.Linq;
using CityBus;
using UnityEngine;
using Xunit;

public class HudTests : SceneTest
{
    [Fact]
    public void StopIndicatorShiftsLabelsAndLightsItsDots()
    {
        CityBusLevelScene scene = CityBusLevelScene.Build();
        BusStopIndicatorHandler indicator = scene.stopIndicator;
        Host.Run(0.6f);
        Assert.Equal("Start", indicator.stop1Label.text);
        Assert.Equal("Market", indicator.stop2Label.text);

        Assert.Equal(BusStopIndicationState.Moving, indicator.currentIndicationState);
        int Lit() { return System.Array.FindIndex(indicator.busStopDots, dot => dot.color.Equals(indicator.indicationColor)); }
        int first = Lit();
        // While moving, exactly one dot is lit, and it moves one place within 0.5 s, wrapping over
        // four dots.
        Host.Run(0.5f);
        Assert.Equal((first + 1) % 4, Lit());
        Assert.Single(indicator.busStopDots, dot => dot.color.Equals(indicator.indicationColor));

        indicator.StartMovement();
        indicator.ReachedBusStop2();
        Assert.Equal(BusStopIndicationState.Stop2, indicator.currentIndicationState);
        // At stop 2 the stop-2 marker blinks between the indication colour and red, each phase
        // showing within 1.6 s.
        Assert.True(Host.RunUntil(() => indicator.busStop2.color.Equals(indicator.indicationColor), 1.6f));
        Assert.True(Host.RunUntil(() => indicator.busStop2.color.Equals(indicator.redColor), 1.6f));

        // A new stand shifts the old stop-2 name into stop 1 and returns to Moving.
        indicator.RegisterNextBusStand("Station");
        Assert.Equal("Market", indicator.stop1Label.text);
        Assert.Equal("Station", indicator.stop2Label.text);
        Assert.Equal(BusStopIndicationState.Moving, indicator.currentIndicationState);

        // ReachedBusStop2 and RegisterNextBusStand leave a Stop1 state alone; StartMovement leaves
        // it.
        indicator.currentIndicationState = BusStopIndicationState.Stop1;
        indicator.ReachedBusStop2();
        indicator.RegisterNextBusStand("Depot");
        Assert.Equal(BusStopIndicationState.Stop1, indicator.currentIndicationState);
        indicator.StartMovement();
        Assert.Equal(BusStopIndicationState.Moving, indicator.currentIndicationState);
    }

    [Fact]
    public void SpeedometerShowsTheBusSpeed()
    {
        CityBusLevelScene scene = CityBusLevelScene.Build();
        Host.Frame();
        scene.busBody.velocity = new Vector3(0f, 0f, 10f);
        Host.Frame();
        // A speed of 10 units per second shows as 36, times 3.6, and the dial fill is 0.36.
        Assert.Equal("36", scene.speedometer.meterLabel.text);
        Assert.Equal(0.36f, scene.speedometer.meterSprite.fillAmount, 3);
    }

    [Fact]
    public void AHeldTurnStartsOneIndicatorTween()
    {
        CityBusLevelScene scene = CityBusLevelScene.Build();
        EVP.VehicleController vehicle = scene.bus.GetComponent<EVP.VehicleController>();
        Host.Frame();
        vehicle.m_steerAngle = 20f;
        // A steer angle of 20 held for 0.6 to 0.8 s starts the right indicator, whose tween ends
        // within 2 s; the frame at 5 between turns comes before -20 starts the left one, and
        // ResetIndicators turns it off at once.
        Host.Run(0.6f);
        Assert.False(scene.hudMenu.rightIndicator.enabled);
        Host.Run(0.2f);
        Assert.True(scene.hudMenu.rightIndicator.enabled);
        Assert.False(scene.hudMenu.leftIndicator.enabled);
        Host.Run(1.2f);
        Assert.False(scene.hudMenu.rightIndicator.enabled);

        vehicle.m_steerAngle = 5f;
        Host.Frame();
        vehicle.m_steerAngle = -20f;
        Host.Run(0.8f);
        Assert.True(scene.hudMenu.leftIndicator.enabled);
        scene.hudMenu.ResetIndicators();
        Assert.False(scene.hudMenu.leftIndicator.enabled);
    }

    [Fact]
    public void PassengerCountAddsUp()
    {
        UILabel label = Make<UILabel>();
        PassengerCount count = label.gameObject.AddComponent<PassengerCount>();
        // Counts add up, 3 + 2 giving X 5.
        count.AddPassengers(3);
        count.AddPassengers(2);
        Assert.Equal("X 5", label.text);
    }

    [Fact]
    public void PassengersGetConfusedThenUnhappy()
    {
        // The stored status is reset to 0 on start; the icon becomes confused at the third
        // reduction and unhappy at the fifth.
        UserPrefs.passengerStatus = 4;
        PassengerHappiness happiness = Make<UISprite>().gameObject.AddComponent<PassengerHappiness>();
        UISprite sprite = happiness.GetComponent<UISprite>();
        Host.Frame();
        Assert.Equal("happy", sprite.spriteName);
        Assert.Equal(0, UserPrefs.passengerStatus);
        string[] moods = Enumerable.Range(0, 5).Select(i => { happiness.ReduceHappiness(); return sprite.spriteName; }).ToArray();
        Assert.Equal(new[] { "happy", "happy", "confused", "confused", "unhappy" }, moods);
    }

    [Fact]
    public void CoinsLabelGroupsThousands()
    {
        UILabel label = Make<CoinsLabel>().GetComponent<UILabel>();
        UserPrefs.totalCoins = 12345;
        Host.Frame();
        // Thousands are comma-grouped, and zero coins give an empty label rather than "0".
        Assert.Equal("12,345", label.text);
        UserPrefs.totalCoins = 0;
        Host.Frame();
        Assert.Equal("", label.text);
    }
}
