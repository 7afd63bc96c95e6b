/*
 * Base type that gives data objects a name, empty by default.
 */
using GameData.Upgrades;
using System;
using UnityEngine;

namespace GameData {
	public class NamedData { public string name = String.Empty; }
}
