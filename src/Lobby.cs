/*
 * Runs the online lobby. It connects, polls the server every second for the room's player count
 * and spawns one pawn per player, which then glide toward their spawn points. The first reply
 * fixes this client's slot and marks that pawn as the owner. A client that saw itself alone
 * becomes host and gets the host settings once a second player arrives. Play locks the room, and
 * only a successful lock trims the pawn list and starts the game.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby : MonoBehaviour
{

    public Transform spawn;
    public Transform[] spawnPoints;

    bool host;

    public GameObject hostSettings;
    public GameObject waitingObj;

    public static int numberOfPlayers;

    List<Transform> pawns;

    bool showed;

    int index = -1;

    void Start()
    {
        pawns = new List<Transform>();
        GameSettings.Instance.SetGameType(true);
        NetworkManager.Instance.Connect();
        // This is called directly, so it runs whether or not Connect succeeded.
        OnConnect();
    }

    void OnConnect()
    {

        NetworkManager.Bind(NetworkMessageType.TypeGetRoomState, GetRoomCount);
        InvokeRepeating("CheckRoomCount", 0f, 1f);
        GameSettings.Instance.onLoadLevelReplicated += OnLoadLevelReplicated;
        NetworkManager.Instance.BeginAliveTest();
    
    }

    void CheckRoomCount()
    {
        JSONObject obj = new JSONObject();
        NetworkManager.Instance.SendObject(obj, MessageDirection.DirectionClientToServer, NetworkMessageType.TypeGetRoomState);
    }

    void GetRoomCount(StatusCodes s, JSONObject obj)
    {
        if(s != StatusCodes.StatusOK)
        {
            NetworkManager.Instance.BreakGame("Can't reach the server");
            return;
        }

        // The count stays -1 when the reply has no count field, and IsValidCount rejects that.
        int count = -1;

        obj.GetField(ref count, NetworkMessage.ROOM_COUNT_KEY);

        if (!IsValidCount(count))
            return;

        numberOfPlayers = count;
        GameSettings.numOfPlayers = count;

        Debug.Log(count);

        // index holds this client's slot: 0 for a host that saw itself alone, otherwise the last
        // slot at the first reply, e.g. count 3 gives index 2.
        if (count == 1 && pawns.Count < 1)
        {
            host = true;
            waitingObj.SetActive(true);
            index = 0;
        }
        else if (index == -1)
        {
            index = count - 1;
        }

        for (int i = 0; i < count; i ++)
        {
            if(pawns.Count  <= i)
                Spawn(i);
        }

        if (host && count > 1)
        {
            HostOptions();
        }
        GameSettings.Instance.pawns[index].GetComponent<Pawn>().owner = true;
        NetworkManager.BindReceive(MessageTarget.Lobby, OnRecieve);
    }

    void OnRecieve(JSONObject obj)
    {
        // The count defaults to the current value, so a message without a count changes nothing.
        int count = numberOfPlayers;
        obj.GetField(ref count, NetworkMessage.ROOM_COUNT_KEY);

        if (IsValidCount(count))
            numberOfPlayers = count;

        if (host)
        {
            HostOptions();
        }

        if (pawns.Count >= numberOfPlayers)
            return;

        while (pawns.Count < numberOfPlayers)
        {
            Spawn(pawns.Count);
        }
    }

    bool IsValidCount(int count)
    {
        // Valid counts run from 1 up to the smaller of the pawn list's size and the number of
        // spawn points.
        return count >= 1 && count <= GameSettings.Instance.pawns.Count && count <= spawnPoints.Length;
    }

    void OnLoadLevelReplicated()
    {
        GameSettings.Instance.pawns.Remove(null);
        // Drops pawns past numberOfPlayers from the end of a four-slot list, e.g. 2 players
        // removes index 3, then index 2.
        for (int i = 0; i < 4 - numberOfPlayers; i++)
        {
            if(GameSettings.Instance.pawns.Count > 3- i)
            GameSettings.Instance.pawns.RemoveAt(3 - i);
        }
    }

    void JoinClints()
    {

    }

    void Spawn(int i)
    {
        // Callers pass i equal to pawns.Count, so the new pawn lands at index i. The prefab is
        // loaded from Resources by the pawn's name.
        pawns.Add(Instantiate<GameObject>(Resources.Load<GameObject>("Pawns/" + GameSettings.Instance.pawns[i].name), spawn.position, Quaternion.Euler(0f, 90f, 0f)).transform);
        pawns[i].parent = this.transform;
    }
    
    public void HostOptions()
    {
        if (host && !showed && numberOfPlayers > 1)
        {
            showed = true;
            hostSettings.SetActive(true);
        }
    }

    string level = string.Empty;

    public void Play(string lvl)
    {
        level = lvl;

        JSONObject obj = new JSONObject();
        obj.AddField(NetworkMessage.ROOM_LOCK_KEY, 1);        
        NetworkManager.Bind(NetworkMessageType.TypeSetRoomState, OnRoomLocked);
        NetworkManager.Instance.SendObject(obj, MessageDirection.DirectionClientToServer, NetworkMessageType.TypeSetRoomState);
    }

    void OnRoomLocked(StatusCodes s, JSONObject obj)
    {
        if(s == StatusCodes.StatusOK)
        {
            GameSettings.Instance.selectedLevel = level;
            OnLoadLevelReplicated();
            GameSettings.Instance.StartGame();
        }
    }

    void Update()
    {
        foreach(Transform pawn in pawns)
        {
            // Each pawn moves 1% of the remaining distance every frame, so its speed depends on
            // the frame rate.
            pawn.position = Vector3.Lerp(pawn.position, spawnPoints[pawns.IndexOf(pawn)].position, 0.01f);
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Back();
        }

        if (numberOfPlayers > 1)
        {
            waitingObj.SetActive(false);
        }
    }
    
    public void Back()
    {
        // Leaves the online game as WinScene does.
        NetworkManager.Instance.StopAliveTest();
        NetworkManager.Instance.Disconnect();
        Application.LoadLevel("MainMenu");
    }
}
