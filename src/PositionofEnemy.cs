/*
 * Holds a serializable list of Vector3 positions, editable on a GameObject.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PositionofEnemy : MonoBehaviour {


    public List<Vector3> Positions = new List<Vector3>();

}
