using UnityEngine;

/// <summary>
/// The client's connection to the game server. In this build the server is a stand-in
/// (stubs/GameServer) that keeps what it receives.
/// </summary>
public class Client : MonoBehaviour
{
    public static Client instance;

    // The local player's id, which the server gives on joining.
    public int myId = 0;
    public GameServer server = new GameServer();

    void Awake()
    {
        if (instance == null) instance = this;
    }

    /// <summary>
    /// Hands one packet, its name and its arguments in order, to the server with myId.
    /// </summary>
    public void SendData(string _packetName, params object[] _args)
    {
        server.Receive(myId, _packetName, _args);
    }
}
