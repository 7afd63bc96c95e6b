/*
 * A serializable holder of four GameObject references in two numbered pairs.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponSwitcherIcons {
    public GameObject pUsed1;
    public GameObject pFree1;
    public GameObject pUsed2;
    public GameObject pFree2;
}
