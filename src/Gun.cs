using UnityEngine;

/// <summary>
/// The player's part that the level switches off and on; its own logic is not in this project.
/// </summary>
public class Gun : MonoBehaviour
{
}
