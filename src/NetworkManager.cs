using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using System;

public delegate void OnServerMessage(StatusCodes statusCode, JSONObject obj);

public class ServerEvent
{
    public OnServerMessage method;
    public NetworkMessageType type;

    public ServerEvent(OnServerMessage v, NetworkMessageType t)
    {
        method = v;
        type = t;
    }
}

public class ClientEvent
{
    public NetworkManager.OnReceive method;
    public MessageTarget target;

    public ClientEvent(NetworkManager.OnReceive v, MessageTarget t)
    {
        method = v;
        target = t;
    }
}

public class NetworkMessage       
{

    /// <summary>
    /// Every packet is exactly this many bytes. Send pads the JSON with spaces up to this size, so
    /// the JSON plus the token must fit in 272 UTF-8 bytes or the padding array gets a negative
    /// length.
    /// </summary>
    public const int BUFFER_SIZE = 272;

    public const string DIRECTION_KEY = "d";
    public const string TOKEN_KEY = "to";
    public const string TARGET_KEY = "tar";
    public const string LOAD_LEVEL_KEY = "lvl";
    public const string STATUS_KEY = "s";
    public const string MESSAGE_TYPE_KEY = "ty";
    public const string USER_NAME_KEY = "un";
    public const string USER_PASS_KEY = "up";
    public const string ROOM_NAME_KEY = "rn";
    public const string ROOM_PASS_KEY = "rp";
    public const string CHAT_KEY = "chat";
    public const string NUMBERS_KEY = "nums";
    public const string PAWN_KEY = "pawn";
    public const string ROOM_LIST_KEY = "rl";
    public const string ROOM_LIST_NAME_KEY = "rln";
    public const string ROOM_LIST_COUNT_KEY = "rlc";
    public const string ROOM_COUNT_KEY = "rc";
    public const string PAYLOAD_KEY = "pl";
    public const string ROOM_LOCK_KEY = "rk";
    public const string ROLLTYPE_KEY = "rolt";

    public static string token = string.Empty;

    /// <summary>
    /// Builds a 20-digit decimal token. Byte values 250 and above are rejected so that each digit
    /// 0-9 comes from exactly 25 byte values and the digits are equally likely.
    /// </summary>
    public static void GenerateToken()
    {

        token = string.Empty;

        System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
        byte[] digit = new byte[1];

        for (int i = 0; i < 20; i++)
        {
            do
            {
                rng.GetBytes(digit);
            } while (digit[0] >= 250);

            token += (digit[0] % 10).ToString();
        } 

     }   

    /// <summary>
    /// This function parses a JSON Object to a string, converts it to bytes, then sends it to the sevrer
    /// </summary>
    public static void Send(JSONObject obj, Socket client)
    {
        // Adds the token to the caller's object, so that object is changed.
        obj.AddField(NetworkMessage.TOKEN_KEY, NetworkMessage.token);

        SocketAsyncEventArgs e = new SocketAsyncEventArgs();
        e.Completed += OnCompeleted;
        System.Text.Encoding encoding = new System.Text.UTF8Encoding();

        // Logs only messages that carry no user or room password.
        if (!obj.HasField(USER_PASS_KEY) && !obj.HasField(ROOM_PASS_KEY))
		    Debug.Log ("sent : " + obj.Print ());
        List<byte> packet = new List<byte>(encoding.GetBytes(obj.Print()));
        byte[] space = new byte[BUFFER_SIZE - packet.Count];

        for (int i = 0; i < space.Length; i++)
            space[i] = 32;

        packet.AddRange(space);

        // Sends asynchronously; completion is handled only by OnCompeleted storing the args.
        e.SetBuffer(packet.ToArray(), 0, BUFFER_SIZE);
        client.SendAsync(e);
        
    }


    public static void Receive(Socket client)
    {
        SocketAsyncEventArgs e = new SocketAsyncEventArgs();
        e.Completed += OnCompeleted;

        byte[] buffer = new byte[BUFFER_SIZE];

        e.SetBuffer(buffer, 0, BUFFER_SIZE);
        // A receive that completes at once raises no Completed event.
        if (!client.ReceiveAsync(e))
            OnCompeleted(client, e);
    }

    /// <summary>
    /// Send and receive both report here, so socketArgs holds whichever operation finished last.
    /// </summary>
    static void OnCompeleted(object sender, SocketAsyncEventArgs e)
    {
        NetworkManager.socketArgs = e;
    }

    





    public static void BroadcastObject(JSONObject obj)
    {
		Debug.Log (obj.Print ());
        int msgDir = 0;

        obj.GetField(ref msgDir, DIRECTION_KEY);

        // A client-to-server message is ignored; a client-to-client one carries another client's
        // message inside the payload field. Any other value throws.
        switch ((MessageDirection)msgDir)
        {
            case MessageDirection.DirectionClientToServer:
            break;
            case MessageDirection.DirectionServerToClient:
                HandleServerToClient(obj);
            break;
            case MessageDirection.DirectionClientToClient:
                JSONObject payload = obj.GetField(PAYLOAD_KEY);
                Debug.Log("payload : " + payload.Print());
                HandleClientToClient(payload);
                break;
            default:
                throw new UnityException("something went wrong received a message I can't parse :(");
        }
    }

    static void HandleServerToClient(JSONObject obj)
    {   
        int msgType = 0;    
        obj.GetField(ref msgType, MESSAGE_TYPE_KEY);

        // A missing type means no handler can match, so the message is dropped.
        if (msgType == 0)
            return; 

        int status = 0;
        obj.GetField(ref status, STATUS_KEY);
        StatusCodes code = (StatusCodes)status;

        List<ServerEvent> events = NetworkManager.Instance.serverEvents;
        // Removes one null entry per call; entries whose method is null are pruned during the
        // loop.
        events.Remove(null);
        for (int i = 0; i < events.Count; i++)
        {
            if((int)events[i].type == msgType)
            {
                if (events[i].method == null)
                {
                    events.Remove(events[i]);
                    // Steps back after a removal so the shifted element is still visited.
                    i--;
                }
                else
                {
                    events[i].method(code, obj);
                }
            }
        }
    }

    static void HandleClientToClient(JSONObject obj)
    {
        int msgTarget = 0;
        obj.GetField(ref msgTarget, TARGET_KEY);

        if (msgTarget == 0)
            throw new UnityException("I don't understant what other clients say ! :(");

        List<ClientEvent> events = NetworkManager.Instance.clientEvents;
        events.Remove(null);

        for (int i = 0; i < events.Count; i++)
        {
            if (msgTarget == (int)events[i].target)
            {
                if (events[i].method == null)
                {
                    events.Remove(events[i]);
                    i--;
                }
                else
                {
                    events[i].method(obj);
                }

            }
        }
    }
}

/// <summary>
/// Keeps the connection to the game server: sends messages, hands received frames to
/// NetworkMessage.BroadcastObject and holds the handlers bound to them. Sending does nothing while
/// not connected, so the offline game runs through the same calls.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    public delegate void OnReceive(JSONObject obj);

    public static NetworkManager Instance;
    public static bool connected;
    /// <summary>
    /// The last finished send or receive, stored by NetworkMessage on a socket thread and taken in
    /// Update.
    /// </summary>
    public static SocketAsyncEventArgs socketArgs;

    public string serverAddress = "127.0.0.1";
    public int serverPort = 7777;

    public List<ServerEvent> serverEvents = new List<ServerEvent>();
    public List<ClientEvent> clientEvents = new List<ClientEvent>();
    public VoidDelegate onConnected;
    public VoidDelegate onDisconnected;

    /// <summary>
    /// Handlers bound before the manager exists (item assets bind when they load).
    /// </summary>
    static List<ClientEvent> earlyEvents = new List<ClientEvent>();

    Socket socket;
    List<byte> received = new List<byte>();
    bool answered;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        clientEvents.AddRange(earlyEvents);
        earlyEvents.Clear();
    }

    public void Connect()
    {
        NetworkMessage.GenerateToken();
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket.NoDelay = true;
        try
        {
            socket.Connect(serverAddress, serverPort);
        }
        catch (SocketException)
        {
            // Refused: the game stays offline, and the lobby's alive test breaks back to the menu.
            socket.Close();
            if (onDisconnected != null)
                onDisconnected();
            return;
        }
        received.Clear();
        socketArgs = null;
        connected = true;
        NetworkMessage.Receive(socket);
        if (onConnected != null)
            onConnected();
    }

    void Update()
    {
        SocketAsyncEventArgs e = socketArgs;
        if (e == null || !connected)
            return;
        socketArgs = null;
        // A finished send is not a frame. A closed connection stops receiving; the alive test then
        // breaks the game.
        if (e.LastOperation != SocketAsyncOperation.Receive || e.SocketError != SocketError.Success || e.BytesTransferred == 0)
            return;
        received.AddRange(new ArraySegment<byte>(e.Buffer, 0, e.BytesTransferred));
        NetworkMessage.Receive(socket);

        // Frames are BUFFER_SIZE bytes; a short read waits for the rest.
        while (received.Count >= NetworkMessage.BUFFER_SIZE)
        {
            string text = System.Text.Encoding.UTF8.GetString(received.GetRange(0, NetworkMessage.BUFFER_SIZE).ToArray());
            received.RemoveRange(0, NetworkMessage.BUFFER_SIZE);
            answered = true;
            NetworkMessage.BroadcastObject(new JSONObject(text.TrimEnd(' ', '\0')));
        }
    }

    public static void Bind(NetworkMessageType type, OnServerMessage method)
    {
        Instance.serverEvents.Add(new ServerEvent(method, type));
    }

    public static void BindReceive(MessageTarget target, OnReceive method)
    {
        BindReceive(new ClientEvent(method, target));
    }

    public static void BindReceive(ClientEvent e)
    {
        if (Instance == null)
            earlyEvents.Add(e);
        else
            Instance.clientEvents.Add(e);
    }

    /// <summary>
    /// Clears the method of target's handlers with that name; the dispatch loops drop them.
    /// </summary>
    public static void UnBindReceive(object target, string methodName)
    {
        foreach (ClientEvent e in Instance.clientEvents)
        {
            if (e.method != null && e.method.Target == target && e.method.Method.Name == methodName)
                e.method = null;
        }
    }

    public void SendObject(JSONObject obj, MessageDirection dir, MessageTarget target)
    {
        obj.AddField(NetworkMessage.TARGET_KEY, (int)target);
        Send(obj, dir);
    }

    public void SendObject(JSONObject obj, MessageDirection dir, NetworkMessageType type)
    {
        obj.AddField(NetworkMessage.MESSAGE_TYPE_KEY, (int)type);
        Send(obj, dir);
    }

    void Send(JSONObject obj, MessageDirection dir)
    {
        if (!connected)
            return;
        obj.AddField(NetworkMessage.DIRECTION_KEY, (int)dir);
        NetworkMessage.Send(obj, socket);
    }

    public static void SendInts(MessageTarget target, params int[] nums)
    {
        JSONObject arr = new JSONObject(JSONObject.Type.ARRAY);
        foreach (int n in nums)
            arr.Add(n);
        JSONObject obj = new JSONObject();
        obj.AddField(NetworkMessage.NUMBERS_KEY, arr);
        Instance.SendObject(obj, MessageDirection.DirectionClientToClient, target);
    }

    /// <summary>
    /// Every CONNECTION_TEST_DELAY seconds: breaks the game when nothing came in since the last
    /// test, else sends a request without a type, which the server answers and nobody handles.
    /// </summary>
    public void BeginAliveTest()
    {
        answered = true;
        StopAliveTest();
        InvokeRepeating("AliveTest", GameSettings.CONNECTION_TEST_DELAY, GameSettings.CONNECTION_TEST_DELAY);
    }

    public void StopAliveTest()
    {
        CancelInvoke("AliveTest");
    }

    void AliveTest()
    {
        if (!answered)
        {
            BreakGame("Lost the connection to the server");
            return;
        }
        answered = false;
        Send(new JSONObject(), MessageDirection.DirectionClientToServer);
    }

    public void Disconnect()
    {
        if (!connected)
            return;
        connected = false;
        socket.Close();
        // Replies of this connection's requests no longer come; a lobby opened later binds anew.
        serverEvents.Clear();
        if (onDisconnected != null)
            onDisconnected();
    }

    /// <summary>
    /// Leaves the online game: back to the main menu, which shows the reason.
    /// </summary>
    public void BreakGame(string reason)
    {
        StopAliveTest();
        Disconnect();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        StartCoroutine(ShowReason(reason));
    }

    System.Collections.IEnumerator ShowReason(string reason)
    {
        // The menu scene loads at the next frame.
        yield return null;
        MainMenu.Instance.ShowErrorMessage(reason);
    }
}
