// Stand-in for the game's server, which can't be had here. It is not the server: it runs no game
// rules and sends no replies of its own. It takes each packet with its sender's id, writes one
// line to the console and keeps the packets in the order received, so that a host can read what
// reached the server. The server's replies are the host's calls to the scripts' receive methods.
using System;
using System.Collections.Generic;

public class GameServer
{
    public class Packet
    {
        public int fromClient;
        public string name;
        public object[] args;

        public override string ToString() => name + "(" + string.Join(", ", args) + ")";
    }

    public readonly List<Packet> received = new List<Packet>();

    public void Receive(int _fromClient, string _packetName, object[] _args)
    {
        Packet packet = new Packet { fromClient = _fromClient, name = _packetName, args = _args };
        received.Add(packet);
        Console.WriteLine("[Server] from client " + _fromClient + ": " + packet);
    }
}
