/*
 * Hides or shows the HUD object it was given.
 */
using UnityEngine;

public class SubMenusManager : SingeltonBase<SubMenusManager>
{
    public GameObject hud;

    public void DisableHud()
    {
        hud.SetActive(false);
    }

    public void EnableHud()
    {
        hud.SetActive(true);
    }
}
