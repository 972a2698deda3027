/*
 * Holds a chat bubble's object, sender ID, text and followed player.
 */
using UnityEngine;

public class ChatBubble
{
    public GameObject gameObject;
    public int playerID;
    public string text;
    public GameObject playerToFollow;
}
