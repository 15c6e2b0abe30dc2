using UnityEngine;

public class WheelControllerGenericNew : MonoBehaviour
{
    public void levelCompleted(float delay)
    {
        Invoke("LevelComplete", delay);
    }

    void LevelComplete()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.LEVELSUCCESSSOUND, GameManager.GameState.LEVELCOMPLETE);
    }
}
