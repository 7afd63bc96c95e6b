/*
 * Serializable holder for UI effect objects, set in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class UI_FX
{
    public GameObject upgradeOpened;
}
