/*
 * Moves one step forward or back through a list of menu objects, hiding the current one and
 * showing the new one. Steps past either end are ignored, so currentMenu stays in range as long as
 * it starts in range.
 */
using UnityEngine;

/// <summary>
/// Shows one menu of its list at a time.
/// </summary>
public class MenuManager : SingeltonBase<MenuManager>
{
    public GameObject[] menus = new GameObject[0];
    public int currentMenu;

    public void SwitchNextMenu()
    {
        SwitchMenu(currentMenu + 1);
    }

    public void SwitchPreviousMenu()
    {
        SwitchMenu(currentMenu - 1);
    }

    void SwitchMenu(int newMenu)
    {
        if (newMenu < 0 || newMenu >= menus.Length)
        {
            return;
        }
        menus[currentMenu].SetActive(false);
        currentMenu = newMenu;
        menus[currentMenu].SetActive(true);
    }
}
