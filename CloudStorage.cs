/*
 * Keeps one TCP connection to the game server and turns calls such as LoadCareerData into request
 * messages whose replies complete a RequestHandle. Connect attaches the singleton to the main loop
 * and starts a thread that connects, sends a handshake, and then reads replies, matching each one
 * to m_pending by MessageNumber. Completions and status changes are queued in m_mainThreadWork and
 * run by Update. m_lock guards everything the main thread, the connection thread and the reconnect
 * timer share. A dropped line fails every pending request with a default value and, unless
 * stopped, arms a retry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UniversalIO;

/// <summary>
/// The game's client for its server. Messages are VMessages written by PRProtoBufSerializer, each
/// behind a 4-byte length in network order; a reply carries the MessageNumber of its request. The
/// connection lives on its own thread, and answers are handed to the main thread through
/// MainLoopHelper, always in a later frame than the request.
/// </summary>
public class CloudStorage : MainLoopExtension
{
    /// <summary>
    /// Offline is both the start value and the result of any dropped line. WrongVersion comes only
    /// from a handshake refused for the client's version, after which no reconnect happens.
    /// </summary>
    public enum ServerConnectionStatus
    {
        Offline,
        Online,
        WrongVersion,
    }

    public delegate void OnServerAvailabilityChanged(ServerConnectionStatus status);

    /// <summary>
    /// Completes once, on the main thread, with the answer, or with the type's default when offline
    /// or on an error reply.
    /// </summary>
    public class RequestHandle<T>
    {
        public delegate void RequestCompleted<U>(U data);
        public event RequestCompleted<T> OnRequestComplete;

        /// <summary>
        /// The handlers are taken and cleared before the call. A second Complete therefore does
        /// nothing, and a handler that subscribes again from inside the callback is not called for
        /// this answer. Request always defers Complete to a later frame, so a caller can subscribe
        /// after the request method returns without missing the result.
        /// </summary>
        internal void Complete(T data)
        {
            RequestCompleted<T> handlers = OnRequestComplete;
            OnRequestComplete = null;
            if (handlers != null)
                handlers(data);
        }
    }

    /// <summary>
    /// The server's address and port: a setting the start passes.
    /// </summary>
    public static string ServerAddress;
    public static int ServerPort;
    /// <summary>
    /// Delay in milliseconds from going Offline to the next connection attempt. Each drop arms it
    /// once; it does not repeat.
    /// </summary>
    public static int ReconnectIntervalMs = 5000;

    private static CloudStorage s_instance;

    public static CloudStorage Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new CloudStorage();
            return s_instance;
        }
    }

    public event OnServerAvailabilityChanged ServerAvailabilityChanged;

    private readonly object m_lock = new object();
    /// <summary>
    /// Reply callbacks keyed by MessageNumber. An entry leaves when its reply arrives, or when
    /// Disconnected drains the table and calls it with null.
    /// </summary>
    private readonly Dictionary<int, Action<VMessage>> m_pending = new Dictionary<int, Action<VMessage>>();
    /// <summary>
    /// Each entry pairs work with the frame it was queued in. Update runs it only in a later frame.
    /// </summary>
    private readonly List<KeyValuePair<int, Action>> m_mainThreadWork = new List<KeyValuePair<int, Action>>();
    private Socket m_socket;
    private Timer m_reconnectTimer;
    private bool m_connecting;
    private bool m_reconnect;
    private bool m_attached;
    private bool m_statusReported;
    private int m_messageNumber;
    /// <summary>
    /// Frame of the last Connect. Status reports are held back until after the frame that follows
    /// it.
    /// </summary>
    private int m_connectFrame;
    private string m_clientId;
    private ServerConnectionStatus m_status = ServerConnectionStatus.Offline;
    /// <summary>
    /// m_status is what the connection thread knows and what Request checks. m_reportedStatus
    /// trails it and changes only when the main thread runs a queued report.
    /// </summary>
    private ServerConnectionStatus m_reportedStatus = ServerConnectionStatus.Offline;

    private CloudStorage()
    {
    }

    /// <summary>
    /// The status as the main thread has last been told it.
    /// </summary>
    public static ServerConnectionStatus ServerAvailability
    {
        get { return Instance.m_reportedStatus; }
    }

    /// <summary>
    /// Opens the connection and shakes hands; while offline it keeps retrying until StopReconnect.
    /// </summary>
    public static void Connect()
    {
        CloudStorage cs = Instance;
        if (!cs.m_attached)
        {
            MainLoopHelper.Attach(cs);
            cs.m_attached = true;
        }
        // Null when no id was ever saved. Only the handshake sends this id.
        cs.m_clientId = PlayerPrefs.GetString("clientId", null);
        cs.m_reconnect = true;
        cs.m_connectFrame = Time.frameCount;
        // StartConnection returns at once while a connection is being made or is online, so
        // calling Connect again opens no second socket.
        cs.StartConnection();
    }

    public void StopReconnect()
    {
        // Clearing the flag stops SetStatus from arming the timer and stops StartConnection from
        // starting a thread. An open connection stays open.
        lock (m_lock)
        {
            m_reconnect = false;
            if (m_reconnectTimer != null)
                m_reconnectTimer.Stop();
        }
    }

    public static long GetServerTimeNow()
    {
        // Reads the device's clock as UTC Unix seconds; no message goes to the server.
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static void SaveClientId(string clientId)
    {
        PlayerPrefs.SetString("clientId", clientId);
        PlayerPrefs.Save();
        // The id is used from the next handshake on. A connection that is already online keeps the
        // id it shook hands with.
        Instance.m_clientId = clientId;
    }

    public static RequestHandle<CareerData> LoadCareerData(string clientId)
    {
        return Request(new VMessage { MessageType = VMessage.MT_GET_CAREER, ClientId = clientId }, m => m.CareerData);
    }

    public static RequestHandle<List<CareerData>> LoadFBFriendsWithIds(List<string> fbIds)
    {
        return Request(new VMessage { MessageType = VMessage.MT_GET_FRIENDS_WITH_FB_IDS, GenericIds = fbIds }, m => m.CareerList ?? new List<CareerData>());
    }

    public static RequestHandle<GameParameters> LoadGameParameters()
    {
        // An empty planet list becomes null, so callers need to test PlanetParameters only for
        // null.
        return Request(new VMessage { MessageType = VMessage.MT_GET_PARAMETERS }, m => new GameParameters {
            PlanetParameters = m.PlanetParameters != null && m.PlanetParameters.Count > 0 ? m.PlanetParameters : null,
            ScoringParameters = m.ScoringParameters,
        });
    }

    public static RequestHandle<BestRaceTimes> LoadBestRaceTimes(string raceId, float personalBest, uint filter)
    {
        return Request(new VMessage { MessageType = VMessage.MT_GET_BESTRACETIMES, RaceId = raceId, PersonalBest = personalBest, Filter = filter }, m => m.BestRaceTimes);
    }

    public static RequestHandle<BestRaceTimes> LoadFriendsBestRaceTimes(string raceId, uint filter, List<string> friendIds)
    {
        return Request(new VMessage { MessageType = VMessage.MT_GET_FRIENDSBESTRACETIMES, RaceId = raceId, Filter = filter, GenericIds = friendIds }, m => m.BestRaceTimes);
    }

    public static RequestHandle<BestRaceTimesItem> LoadRaceRecord(string raceId)
    {
        return Request(new VMessage { MessageType = VMessage.MT_GET_RACERECORD, RaceId = raceId }, m => m.RaceRecord);
    }

    public static RequestHandle<BestTimeRanking> LoadBestTimeRanking(string raceId, float time)
    {
        // RaceId comes from the argument rather than the reply, so the result names the race asked
        // about.
        return Request(new VMessage { MessageType = VMessage.MT_GET_BESTTIMERANKING, RaceId = raceId, PersonalBest = time },
            m => new BestTimeRanking { RaceId = raceId, Ranking = m.Ranking });
    }

    public static RequestHandle<int> LoadDriverRanking(float driverPoints)
    {
        return Request(new VMessage { MessageType = VMessage.MT_GET_DRIVERRANKING, DriverPoints = driverPoints }, m => m.Ranking);
    }

    public static RequestHandle<DriverRankings> LoadDriverRankings(float driverPoints, uint filter)
    {
        return Request(new VMessage { MessageType = VMessage.MT_GET_DRIVERRANKINGS, DriverPoints = driverPoints, Filter = filter }, m => m.DriverRankings);
    }

    public static RequestHandle<DriverRankings> LoadFriendsDriverRankings(uint filter, List<string> friendIds)
    {
        return Request(new VMessage { MessageType = VMessage.MT_GET_FRIENDSDRIVERRANKINGS, Filter = filter, GenericIds = friendIds }, m => m.DriverRankings);
    }

    /// <summary>
    /// Ghosts of the race near the rating; a count of 0 leaves the number to the server.
    /// </summary>
    public static RequestHandle<List<RaceData>> LoadRaceData(string raceId, float skillRating, int count)
    {
        // The wanted count travels in the request's Ranking field.
        return Request(new VMessage { MessageType = VMessage.MT_GET_GHOSTS, RaceId = raceId, SkillRating = skillRating, Ranking = count }, m => m.RaceData);
    }

    /// <summary>
    /// The replays stored under these ids, without those of excludePlayerId when it is given.
    /// </summary>
    public static RequestHandle<List<RaceData>> LoadRaceDataWithIds(List<string> raceDataIds, string excludePlayerId)
    {
        // The filter runs on the main thread inside the completion. For example, replays from
        // players P1 and P2 with excludePlayerId P2 leave only those of P1.
        return Request(new VMessage { MessageType = VMessage.MT_GET_GHOSTS_WITH_REPLAY_IDS, RaceDataIds = raceDataIds },
            m => m.RaceData.FindAll(rd => excludePlayerId == null || rd.PlayerId != excludePlayerId));
    }

    public static RequestHandle<List<RaceData>> LoadReferenceRaces(string raceId, float skillRating)
    {
        return Request(new VMessage { MessageType = VMessage.MT_GET_REFERENCERACES, RaceId = raceId, SkillRating = skillRating }, m => m.RaceData);
    }

    /// <summary>
    /// The race's replays of the last challengeLength seconds.
    /// </summary>
    public static RequestHandle<List<RaceData>> LoadChallengeRaces(string raceId, uint challengeLength)
    {
        return Request(new VMessage { MessageType = VMessage.MT_GET_CHALLENGERACES, RaceId = raceId, ChallengeLength = challengeLength }, m => m.RaceData);
    }

    public static RequestHandle<List<TournamentData>> LoadTournament(string tournamentId, float freezeRating, int tryCount)
    {
        // The frozen rating travels in SkillRating and the try count in Difficulty.
        return Request(new VMessage { MessageType = VMessage.MT_GET_TOURNAMENT, TournamentId = tournamentId, SkillRating = freezeRating, Difficulty = tryCount }, m => m.TournamentData);
    }

    /// <summary>
    /// Completes with the ids the server stored the replay under.
    /// </summary>
    public static RequestHandle<List<string>> StoreRaceData(RaceData rd)
    {
        VMessage message = new VMessage { MessageType = VMessage.MT_STORE_GHOSTS };
        message.RaceData.Add(rd);
        return Request(message, m => m.RaceDataIds ?? new List<string>());
    }

    public static void StoreCareerData(CareerData data)
    {
        // The handle is dropped, so the caller never learns whether the server accepted the
        // career. While offline, nothing is kept for a later send.
        Request(new VMessage { MessageType = VMessage.MT_STORE_CAREER, CareerData = data }, m => m);
    }

    public static void StoreRaceRecord(BestRaceTimesItem record)
    {
        Request(new VMessage { MessageType = VMessage.MT_STORE_RACE_RECORD, RaceRecord = record }, m => m);
    }

    public static void StoreTournamentData(TournamentData data)
    {
        // data.Parameters must be set, because its Id is copied into TournamentId beside the
        // tournament itself.
        VMessage message = new VMessage { MessageType = VMessage.MT_STORE_TOURNAMENTS, TournamentId = data.Parameters.Id };
        message.TournamentData.Add(data);
        Request(message, m => m);
    }

    /// <summary>
    /// Sends the message and completes the handle with the answer taken out of an OK reply.
    /// </summary>
    private static RequestHandle<T> Request<T>(VMessage message, Func<VMessage, T> answer)
    {
        CloudStorage cs = Instance;
        RequestHandle<T> handle = new RequestHandle<T>();
        // Completions are tagged with the calling frame. Even the immediate offline failure
        // therefore runs in Update of a later frame, never inside this call.
        int frame = Time.frameCount;
        // A missing reply and any code other than OK both give default(T): null for class results
        // and 0 for LoadDriverRanking. The answer delegate runs on the main thread when the queued
        // work runs.
        Action<VMessage> reply = m => cs.OnMainThread(frame, () => handle.Complete(m != null && m.ResponseCode == ResponseCode.OK ? answer(m) : default(T)));
        lock (cs.m_lock)
        {
            // The number is used up even when the message is never sent. The handshake draws from
            // the same counter, so keys in m_pending stay distinct.
            message.MessageNumber = ++cs.m_messageNumber;
            // Sending under m_lock keeps two threads from interleaving frame bytes on the socket.
            if (cs.m_status != ServerConnectionStatus.Online || !cs.Send(message))
            {
                reply(null);
                return handle;
            }
            // The entry is registered before the lock is released. The connection thread takes the
            // same lock to look up replies, so even a fast reply finds its entry.
            cs.m_pending[message.MessageNumber] = reply;
        }
        return handle;
    }

    private void OnMainThread(int afterFrame, Action work)
    {
        lock (m_lock)
            m_mainThreadWork.Add(new KeyValuePair<int, Action>(afterFrame, work));
    }

    /// <summary>
    /// Runs, on the main thread, the work handed over in earlier frames.
    /// </summary>
    public void Update()
    {
        // Due work is collected under the lock and run after it, so the connection thread is not
        // held up by callbacks. Work queued by a callback waits for a later Update.
        List<Action> due = new List<Action>();
        lock (m_lock)
        {
            for (int i = 0; i < m_mainThreadWork.Count; )
            {
                // The test is strictly earlier: work queued in frame 100 runs in the first Update
                // of frame 101 or later.
                if (m_mainThreadWork[i].Key < Time.frameCount)
                {
                    due.Add(m_mainThreadWork[i].Value);
                    // i stays put after RemoveAt because the next entry has moved into slot i.
                    m_mainThreadWork.RemoveAt(i);
                }
                else
                    ++i;
            }
        }
        foreach (Action work in due)
            work();
    }

    private void SetStatus(ServerConnectionStatus status)
    {
        lock (m_lock)
        {
            m_status = status;
            if (status == ServerConnectionStatus.Offline && m_reconnect)
            {
                // One timer is created and then re-armed on each drop. With a period of -1 it
                // fires once per arming and calls StartConnection.
                if (m_reconnectTimer == null)
                    m_reconnectTimer = new Timer(state => StartConnection(), null, ReconnectIntervalMs, -1);
                else
                    m_reconnectTimer.Change(ReconnectIntervalMs, -1);
            }
        }
        // Reported from the second frame after Connect on, so that the start-up, which builds the
        // game's hub a frame after connecting, hears the first result.
        OnMainThread(m_connectFrame + 1, () => {
            // The first report always goes out, even Offline, which equals the initial value.
            // After that, a status equal to the last one reported is dropped.
            if (m_statusReported && m_reportedStatus == status)
                return;
            m_statusReported = true;
            m_reportedStatus = status;
            if (ServerAvailabilityChanged != null)
                ServerAvailabilityChanged(status);
        });
    }

    private void StartConnection()
    {
        lock (m_lock)
        {
            // m_connecting is set under the lock before the thread starts and cleared only in
            // Disconnected. That keeps a second connection thread from starting while one is at
            // work.
            if (m_connecting || m_status == ServerConnectionStatus.Online || !m_reconnect)
                return;
            m_connecting = true;
        }
        new UniversalIO.Thread(Run).Start();
    }

    /// <summary>
    /// The connection's thread: connects, shakes hands, then reads replies until the line drops.
    /// </summary>
    private void Run()
    {
        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try
        {
            socket.Connect(ServerAddress, ServerPort);
            lock (m_lock)
            {
                // The socket is published only after Connect succeeds. Until the handshake sets
                // Online, Request still refuses to send.
                m_socket = socket;
                // The handshake callback is registered before sending and inside the same lock, as
                // Request does for ordinary messages.
                m_pending[++m_messageNumber] = Handshaken;
                Send(new VMessage { MessageType = VMessage.MT_HANDSHAKE, Version = global::Version.PROTOCOL_A, ClientId = m_clientId, MessageNumber = m_messageNumber });
            }
            while (true)
            {
                VMessage message = Receive(socket);
                if (message == null)
                    break;
                Action<VMessage> reply;
                lock (m_lock)
                {
                    // A reply whose number has no pending entry is read and dropped.
                    if (m_pending.TryGetValue(message.MessageNumber, out reply))
                        m_pending.Remove(message.MessageNumber);
                }
                // Callbacks run on this thread. Request's callbacks only queue work for the main
                // thread, while Handshaken acts here directly.
                if (reply != null)
                    reply(message);
            }
        }
        catch (Exception e)
        {
            Debug.Log("Server connection: " + e.Message);
        }
        // Reached after a clean close and after any exception, so pending requests are always
        // failed and the status is updated.
        Disconnected(socket);
    }

    private void Handshaken(VMessage reply)
    {
        // A line lost before the answer leaves the handshake without one; Disconnected then
        // reports Offline.
        if (reply == null)
            return;
        switch (reply.ResponseCode)
        {
            case ResponseCode.OK_HANDSHAKE:
                if (reply.ClientId != null)
                    m_clientId = reply.ClientId;
                SetStatus(ServerConnectionStatus.Online);
                break;
            case ResponseCode.NEW_VERSION_AVAILABLE:
            case ResponseCode.GO_OFFLINE_OLD_CLIENT:
                // StopReconnect comes first so no retry is armed. Closing the socket ends Receive
                // in Run, and Disconnected then keeps WrongVersion instead of reporting Offline.
                StopReconnect();
                SetStatus(ServerConnectionStatus.WrongVersion);
                m_socket.Close();
                break;
            default:
                // Other codes, such as ERROR or GO_OFFLINE_BUSY, close the line. Disconnected then
                // reports Offline, and while reconnecting is on, a retry follows
                // ReconnectIntervalMs later.
                m_socket.Close();
                break;
        }
    }

    /// <summary>
    /// Requests still waiting complete with nothing; the status goes Offline unless the version
    /// was wrong.
    /// </summary>
    private void Disconnected(Socket socket)
    {
        List<Action<VMessage>> orphans;
        lock (m_lock)
        {
            socket.Close();
            // m_socket is cleared only if it is still the socket this thread used.
            if (m_socket == socket)
                m_socket = null;
            // Callbacks are copied and the table cleared under the lock, then called outside it
            // with null. Each ordinary callback queues a default completion, and the handshake's
            // callback returns at once.
            orphans = new List<Action<VMessage>>(m_pending.Values);
            m_pending.Clear();
            m_connecting = false;
        }
        foreach (Action<VMessage> orphan in orphans)
            orphan(null);
        if (m_status != ServerConnectionStatus.WrongVersion)
            SetStatus(ServerConnectionStatus.Offline);
    }

    // Called with m_lock held.
    private bool Send(VMessage message)
    {
        if (m_socket == null)
            return false;
        MemoryStream body = new MemoryStream();
        new PRProtoBufSerializer().Serialize(body, message);
        byte[] frame = new byte[4 + body.Length];
        // The prefix is four big-endian bytes whatever the host's byte order. For example, a
        // 300-byte body is preceded by 00 00 01 2C.
        byte[] length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)body.Length));
        Array.Copy(length, frame, 4);
        Array.Copy(body.ToArray(), 0, frame, 4, (int)body.Length);
        try
        {
            // Socket.Send may accept fewer bytes than offered, so the loop sends the remainder
            // until the whole frame is out.
            for (int sent = 0; sent < frame.Length; )
            {
                byte[] rest = new byte[frame.Length - sent];
                Array.Copy(frame, sent, rest, 0, rest.Length);
                sent += m_socket.Send(rest, rest.Length, SocketFlags.None);
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Server connection: " + e.Message);
            // A false result makes Request complete the handle with default(T) at once.
            return false;
        }
    }

    /// <summary>
    /// The next message, or null once the server has closed the line.
    /// </summary>
    private static VMessage Receive(Socket socket)
    {
        byte[] length = ReadExactly(socket, 4);
        if (length == null)
            return null;
        // The prefix is turned back from network order to give the body length. A line that closes
        // inside the body yields null, like a clean close.
        byte[] body = ReadExactly(socket, IPAddress.NetworkToHostOrder(BitConverter.ToInt32(length, 0)));
        if (body == null)
            return null;
        return ObjectReadWriter.DeserializeObject<VMessage>(body);
    }

    private static byte[] ReadExactly(Socket socket, int count)
    {
        byte[] data = new byte[count];
        int read = 0;
        while (read < count)
        {
            byte[] chunk = new byte[count - read];
            int n = socket.Receive(chunk, chunk.Length, SocketFlags.None);
            // Zero bytes means the peer closed the line. Bytes already read for this message are
            // discarded.
            if (n == 0)
                return null;
            Array.Copy(chunk, 0, data, read, n);
            read += n;
        }
        return data;
    }
}
