// Stand-in for the game's server: rooms of up to four clients, room count and lock replies, and relaying of client messages (272-byte JSON frames).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
    const int Size = 272;
    static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    class Client
    {
        public Socket Socket;
        public Room Room;
    }

    class Room
    {
        public List<Client> Clients = new List<Client>();
        public bool Locked;
    }

    readonly object sync = new object();
    readonly List<Room> rooms = new List<Room>();
    TcpListener listener;
    bool stopped;
    int port;

    public GameServer(int port)
    {
        this.port = port;
    }

    public int Port
    {
        get { return port; }
    }

    public void Start()
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(AcceptLoop) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Stop();
        lock (sync)
        {
            stopped = true;
            foreach (Room room in rooms)
            {
                foreach (Client c in room.Clients)
                {
                    try
                    {
                        c.Socket.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception)
                    {
                    }
                    c.Socket.Close();
                }
            }
            rooms.Clear();
        }
    }

    void AcceptLoop()
    {
        while (true)
        {
            Socket socket;
            try
            {
                socket = listener.AcceptSocket();
            }
            catch (Exception)
            {
                return;
            }
            socket.NoDelay = true;
            Client c = new Client { Socket = socket };
            lock (sync)
            {
                if (stopped)
                {
                    socket.Close();
                    return;
                }
                c.Room = rooms.Find(r => !r.Locked && r.Clients.Count < 4);
                if (c.Room == null)
                {
                    c.Room = new Room();
                    rooms.Add(c.Room);
                }
                c.Room.Clients.Add(c);
                Lobby(c.Room, c);
            }
            new Thread(() => Serve(c)) { IsBackground = true }.Start();
        }
    }

    void Serve(Client c)
    {
        byte[] buffer = new byte[Size];
        try
        {
            while (true)
            {
                int n = 0;
                while (n < Size)
                {
                    int read = c.Socket.Receive(buffer, n, Size - n, SocketFlags.None);
                    if (read <= 0)
                    {
                        return;
                    }
                    n += read;
                }
                Handle(c, Encoding.UTF8.GetString(buffer).TrimEnd(' ', '\0'));
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            Leave(c);
        }
    }

    void Leave(Client c)
    {
        lock (sync)
        {
            if (!c.Room.Clients.Remove(c))
            {
                return;
            }
            if (c.Room.Clients.Count == 0)
            {
                rooms.Remove(c.Room);
            }
            c.Socket.Close();
            Lobby(c.Room, c);
        }
    }

    // Tells every client of the room except the one that joined or left the new count; caller holds sync.
    void Lobby(Room room, Client except)
    {
        JsonObject pl = new JsonObject { ["tar"] = 9, ["rc"] = room.Clients.Count };
        SendOthers(room, except, new JsonObject { ["d"] = 3, ["pl"] = pl });
    }

    void SendOthers(Room room, Client except, JsonObject obj)
    {
        foreach (Client other in room.Clients)
        {
            if (other != except)
            {
                Send(other, obj);
            }
        }
    }

    void Handle(Client c, string text)
    {
        JsonObject msg;
        try
        {
            msg = JsonNode.Parse(text) as JsonObject;
        }
        catch (Exception)
        {
            return;
        }
        if (msg == null)
        {
            return;
        }
        int d = Int(msg["d"]);
        int ty = Int(msg["ty"]);
        lock (sync)
        {
            if (d == 1)
            {
                JsonObject reply = new JsonObject { ["d"] = 2, ["ty"] = ty, ["s"] = 1 };
                if (ty == 1)
                {
                    reply["rc"] = c.Room.Clients.Count;
                }
                else if (ty == 2)
                {
                    if (Int(msg["rk"]) == 1)
                    {
                        c.Room.Locked = true;
                    }
                }
                else
                {
                    reply["s"] = 0;
                }
                Send(c, reply);
            }
            else if (d == 3)
            {
                msg.Remove("d");
                msg.Remove("to");
                SendOthers(c.Room, c, new JsonObject { ["d"] = 3, ["pl"] = msg });
            }
        }
    }

    static int Int(JsonNode node)
    {
        int value;
        if (node is JsonValue v && v.TryGetValue(out value))
        {
            return value;
        }
        return 0;
    }

    static void Send(Client c, JsonObject obj)
    {
        byte[] json = Encoding.UTF8.GetBytes(obj.ToJsonString(Options));
        if (json.Length > Size)
        {
            return;
        }
        byte[] frame = new byte[Size];
        Array.Fill(frame, (byte)' ');
        Array.Copy(json, frame, json.Length);
        lock (c)
        {
            try
            {
                c.Socket.Send(frame);
            }
            catch (Exception)
            {
            }
        }
    }

    static void Main(string[] args)
    {
        GameServer server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 0);
        server.Start();
        Console.WriteLine("GameServer listening on port " + server.Port);
        new ManualResetEvent(false).WaitOne();
    }
}
