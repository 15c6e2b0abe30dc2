/*
 * Serializable holder of one vehicle object.
 */
using UnityEngine;

[System.Serializable]
public class MenuVehicle
{
    public GameObject vehicle;
}
