using UnityEngine;

/// <summary>
/// Sits on a player's object; GameManager.players holds one per player in the world.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    // The item ids the player wears; index 4 holds the wings.
    public int[] clothes = new int[5];
}
