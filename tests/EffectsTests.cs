/*
 * Exercises small standalone effect and helper components, each on a bare object built for the
 * test: parking completion, a pedestrian fleeing on contact, cloth colliders, scrolling arrows,
 * key-driven impulses, explode-part blending, a clamped needle, a mirrored reflection probe and
 * depth-of-field focus. Each test sets the component's inputs, advances frames or time, then
 * checks the resulting transform, material, animator or physics values.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class EffectsTests : SceneTest
{
    [Fact]
    public void ParkingCompletesTheLevelAfterAMoment()
    {
        BoxCollider lot = Make<BoxCollider>("Lot");
        lot.isTrigger = true;
        ParkingLotController parking = lot.gameObject.AddComponent<ParkingLotController>();
        lot.gameObject.AddComponent<WheelControllerGenericNew>();
        lot.gameObject.AddComponent<ParkingLotType>();
        Host.Frame();
        // The flag is set at once but the state changes only after about 0.2 s: still gameplay at
        // 0.18 s, complete by 0.22 s.
        parking.ParkingComplete();
        Assert.True(parking.isParkingComplete);
        Host.Run(0.18f);
        Assert.Equal(GameManager.GameState.GAMEPLAY, SingeltonBase<GameManager>.Instance.GetCurrentGameState());
        Host.Run(0.04f);
        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, SingeltonBase<GameManager>.Instance.GetCurrentGameState());

        // A Player2 car entering the lot is logged, and moving it out and back during gameplay
        // must not throw.
        GameObject car = new GameObject("Car") { tag = "Player2" };
        car.AddComponent<BoxCollider>();
        car.AddComponent<Rigidbody>().isKinematic = true;
        Host.Frame();
        Assert.Contains("Player2", logs);
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
        car.transform.position = new Vector3(0f, 0f, 5f);
        Host.Frame();
        car.transform.position = Vector3.zero;
        Host.Frame();
        NoExceptions();
    }

    [Fact]
    public void APedestrianTouchedByThePlayerRunsAwayForASecond()
    {
        Animator animator = Make<Animator>("Pedestrian");
        animator.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        CarCollision collision = animator.gameObject.AddComponent<CarCollision>();
        collision.animator = animator;
        collision.ped = animator.gameObject.AddComponent<PedestrianController>();
        GameObject player = new GameObject("Player") { tag = "Player2" };
        // With the player at (0.5, 0, -0.5), the pedestrian turns to face (-0.5, 0, 0.5)
        // normalised, runs at Speed 5 with its controller off, and gets the controller back
        // between 0.95 and 1.05 s.
        player.transform.position = new Vector3(0.5f, 0f, -0.5f);
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>();
        Host.Frame();

        Assert.False(collision.ped.enabled);
        Assert.Equal(5f, animator.GetFloat("Speed"));
        Near(new Vector3(-0.5f, 0f, 0.5f).normalized, animator.transform.forward);
        Host.Run(0.95f);
        Assert.False(collision.ped.enabled);
        Host.Run(0.1f);
        Assert.True(collision.ped.enabled);
    }

    [Fact]
    public void ClothCollidesWithTheCube()
    {
        CapsuleCollider cube = Make<CapsuleCollider>("Cube");
        Cloth cloth = Make<Cloth>("Flag");
        cloth.gameObject.AddComponent<ClothScript>();
        Host.Frame();
        // The scene's capsule collider is handed to the cloth.
        Assert.Equal(new[] { cube }, cloth.capsuleColliders);
    }

    [Fact]
    public void ArrowsScrollBySpeedEachFrame()
    {
        MeshRenderer arrows = Make<MeshRenderer>();
        // An offset of 0.15 after 0.06 s is three steps of 0.05, so the offset grows by speed once
        // per frame, not per second.
        arrows.gameObject.AddComponent<DirectionArrows>().speed = 0.05f;
        Host.Run(0.06f);
        Assert.Equal(0.15f, arrows.material.mainTextureOffset.x, 4);
    }

    [Fact]
    public void EachKeyPressAddsTheImpulse()
    {
        EVP.RigidbodyImpulse impulse = Make<EVP.RigidbodyImpulse>();
        impulse.direction = new Vector3(0f, 2f, 0f);
        Rigidbody body = impulse.GetComponent<Rigidbody>();
        body.isKinematic = true;
        Host.Frame();
        // Each E press adds the impulse once: direction 2 gives a velocity of 6 after one press
        // and 12 after two, even on a kinematic body.
        Host.PressKey(KeyCode.E);
        Host.Frame();
        Host.Frame();
        Near(new Vector3(0f, 6f, 0f), body.velocity);
        Host.PressKey(KeyCode.E);
        Host.Frame();
        Near(new Vector3(0f, 12f, 0f), body.velocity);
    }

    [Fact]
    public void ExplodeOffsetBlendsThePoseAndHoldsAtTheEnds()
    {
        ExplodePart part = Make<ExplodePart>();
        part.InitialTransform = new ExplodePart.TransformParams { Position = Vector3.zero, Rotation = Quaternion.identity, Scale = Vector3.one };
        part.FinalTransform = new ExplodePart.TransformParams { Position = new Vector3(0f, 4f, 0f), Rotation = Quaternion.Euler(0f, 90f, 0f), Scale = Vector3.one * 3f };
        // An offset of 0.5 blends halfway: position 0 to 4 gives 2, yaw 0 to 90 gives 45, scale 1
        // to 3 gives 2; offsets above 1 or below 0 hold the final or initial pose.
        part.ApplyExplodeOffset(0.5f);
        Near(new Vector3(0f, 2f, 0f), part.transform.localPosition);
        Near(new Vector3(0f, 45f, 0f), part.transform.localEulerAngles);
        Near(Vector3.one * 2f, part.transform.localScale);
        part.ApplyExplodeOffset(7f);
        Near(new Vector3(0f, 4f, 0f), part.transform.localPosition);
        part.ApplyExplodeOffset(-1f);
        Near(Vector3.zero, part.transform.localPosition);
    }

    [Fact]
    public void NeedleAngleIsTheClampedValue()
    {
        RMPNeedleController needle = Make<RMPNeedleController>("Needle");
        Host.Frame();
        // The default angle is 270, and a needleValue of -200 is clamped so the angle stops at
        // 220.
        Assert.Equal(270f, needle.transform.eulerAngles.z, 2);
        SetField(needle, "needleValue", -200f);
        Host.Frame();
        Assert.Equal(220f, needle.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void ReflectionProbeMirrorsTheCamera()
    {
        Camera camera = Make<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(1f, 3f, 2f);
        ReflectionProbe probe = Make<ReflectionProbe>("Probe");
        probe.gameObject.AddComponent<RealtimeReflection>();
        Host.Frame();
        // The probe takes the camera's position with Y negated, a mirror across the y = 0 plane.
        Near(new Vector3(1f, -3f, 2f), probe.transform.position);
    }

    [Fact]
    public void FocusEasesTowardWhatTheCameraSees()
    {
        Camera camera = Make<Camera>("Camera");
        DepthOfField depth = camera.gameObject.AddComponent<DepthOfField>();
        depth.focalLength = 0f;
        CameraFocus focus = camera.gameObject.AddComponent<CameraFocus>();
        SetField(focus, "m_camera", camera);
        SetField(focus, "m_depthOfField", depth);
        SetField(focus, "m_focusDelay", 5f);
        Make<BoxCollider>("Wall").transform.position = new Vector3(0f, 0f, 10.5f);
        // The wall's near face is 10 ahead (a unit box centred at 10.5); with a 5 s delay the
        // focal length eases from 0 to 1 after one frame and about 10 after 2 s.
        Host.Frame();
        Assert.Equal(1f, depth.focalLength, 3);
        Host.Run(2f);
        Assert.Equal(10f, depth.focalLength, 2);

        // Turned away so nothing is hit, the focal length keeps its last value.
        camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Host.Frame();
        Assert.Equal(10f, depth.focalLength, 2);
    }
}
