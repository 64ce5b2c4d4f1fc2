using UnityEngine;

/// <summary>
/// A shot on an enemy's body adds one to count and sets Hit; ScoreManager clears Hit once it has
/// paid the cash.
/// </summary>
public class Hit_Body : MonoBehaviour
{
    public static int count;
    public static bool Hit;
}
