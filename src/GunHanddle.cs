using UnityEngine;

/// <summary>
/// Sits on the level's object; hitPlayer tells that the enemies are firing on the player.
/// </summary>
public class GunHanddle : MonoBehaviour
{
    public static bool hitPlayer;
}
