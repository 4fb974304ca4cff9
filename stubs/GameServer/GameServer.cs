// Stand-in for the game's server, which is not rebuilt. It listens on 127.0.0.1, speaks the game's
// framing (a 4-byte length in network order, then a VMessage written by PRProtoBufSerializer) and
// keeps what it is sent in memory: careers, race records, driver points, ghosts and cup entries.
// Every answer is computed from what it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Start must be called before any client can connect: it begins listening and runs an accept loop
/// on a background thread, which starts one more thread per client. Each client thread reads whole
/// frames and answers each one in Answer, under one shared lock, so only one client at a time
/// touches the stored data. It then copies the request's message type and number onto the reply.
/// The connection's client id is a local of that thread and only a handshake sets it. Ranked lists
/// are rebuilt from the stored data on every request: filtered by Passes, sorted, then cut by
/// Window.
/// </summary>
public class GameServer
{
    const int BoardSize = 50;
    const long Day = 24 * 3600;

    class Stamped<T>
    {
        public T Value;
        public long Time;
        public string Id;
    }

    readonly int[] m_version;
    readonly string m_scoringFile;
    readonly TcpListener m_listener;
    readonly object m_lock = new object();
    readonly Dictionary<string, Stamped<CareerData>> m_careers = new Dictionary<string, Stamped<CareerData>>();
    readonly Dictionary<string, Dictionary<string, Stamped<BestRaceTimesItem>>> m_records = new Dictionary<string, Dictionary<string, Stamped<BestRaceTimesItem>>>();
    readonly List<Socket> m_clients = new List<Socket>();
    readonly List<Stamped<RaceData>> m_ghosts = new List<Stamped<RaceData>>();
    readonly Dictionary<string, List<TournamentData>> m_cups = new Dictionary<string, List<TournamentData>>();
    int m_nextId;

    /// <param name="version">The protocol version clients must shake hands with.</param>
    /// <param name="scoringFile">The scoring parameters the game ships; none are handed out while it is missing.</param>
    public GameServer(int port, int[] version, string scoringFile)
    {
        m_version = version;
        m_scoringFile = scoringFile;
        m_listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

    public void Start()
    {
        m_listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    /// <summary>Stops listening and drops the clients.</summary>
    public void Stop()
    {
        m_listener.Stop();
        lock (m_lock)
            foreach (Socket client in m_clients)
                client.Close();
    }

    static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

    void Accept()
    {
        try
        {
            while (true)
            {
                Socket client = m_listener.AcceptSocket();
                lock (m_lock)
                    m_clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }

    void Serve(Socket client)
    {
        string clientId = null;
        try
        {
            using (NetworkStream stream = new NetworkStream(client, true))
            {
                while (true)
                {
                    byte[] length = Read(stream, 4);
                    if (length == null)
                        break;
                    byte[] body = Read(stream, IPAddress.NetworkToHostOrder(BitConverter.ToInt32(length, 0)));
                    if (body == null)
                        break;
                    VMessage request = ObjectReadWriter.DeserializeObject<VMessage>(body);
                    VMessage reply;
                    lock (m_lock)
                        reply = Answer(request, ref clientId);
                    reply.MessageType = request.MessageType;
                    reply.MessageNumber = request.MessageNumber;
                    MemoryStream ms = new MemoryStream();
                    new PRProtoBufSerializer().Serialize(ms, reply);
                    stream.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)ms.Length)), 0, 4);
                    ms.WriteTo(stream);
                }
            }
        }
        catch (IOException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }

    static byte[] Read(Stream stream, int count)
    {
        byte[] data = new byte[count];
        for (int read = 0; read < count; )
        {
            int n = stream.Read(data, read, count - read);
            if (n == 0)
                return null;
            read += n;
        }
        return data;
    }

    VMessage Answer(VMessage q, ref string clientId)
    {
        VMessage r = new VMessage { ResponseCode = ResponseCode.OK };
        switch (q.MessageType)
        {
            case VMessage.MT_HANDSHAKE:
                r.ResponseCode = Handshake(q.Version);
                clientId = string.IsNullOrEmpty(q.ClientId) ? "player" + (++m_nextId) + Guid.NewGuid().ToString("N").Substring(0, 8) : q.ClientId;
                r.ClientId = clientId;
                break;
            case VMessage.MT_GET_CAREER:
                r.CareerData = Career(q.ClientId ?? clientId, q.Platform);
                break;
            case VMessage.MT_STORE_CAREER:
                m_careers[q.CareerData.PlayerId] = new Stamped<CareerData> { Value = q.CareerData, Time = Now() };
                break;
            case VMessage.MT_GET_FRIENDS_WITH_FB_IDS:
                r.CareerList = m_careers.Values.Select(c => c.Value).Where(c => c.FacebookId != null && q.GenericIds != null && q.GenericIds.Contains(c.FacebookId)).ToList();
                break;
            case VMessage.MT_GET_PARAMETERS:
                if (File.Exists(m_scoringFile))
                    r.ScoringParameters = ObjectReadWriter.DeserializeObject<ScoringParameters>(File.ReadAllBytes(m_scoringFile));
                break;
            case VMessage.MT_STORE_RACE_RECORD:
                StoreRecord(q.RaceRecord);
                break;
            case VMessage.MT_GET_RACERECORD:
                r.RaceRecord = Records(q.RaceId, 0, null, clientId).FirstOrDefault();
                break;
            case VMessage.MT_GET_BESTTIMERANKING:
                r.Ranking = 1 + Records(q.RaceId, 0, null, clientId).Count(i => i.Time < q.PersonalBest);
                break;
            case VMessage.MT_GET_BESTRACETIMES:
            case VMessage.MT_GET_FRIENDSBESTRACETIMES:
                r.BestRaceTimes = BestTimes(q, clientId);
                break;
            case VMessage.MT_GET_DRIVERRANKING:
                r.Ranking = 1 + m_careers.Values.Count(c => c.Value.DriverPoints > q.DriverPoints);
                break;
            case VMessage.MT_GET_DRIVERRANKINGS:
            case VMessage.MT_GET_FRIENDSDRIVERRANKINGS:
                r.DriverRankings = DriverRankings(q, clientId);
                break;
            case VMessage.MT_STORE_GHOSTS:
                r.RaceDataIds = new List<string>();
                foreach (RaceData rd in q.RaceData)
                {
                    string id = "replay" + (++m_nextId);
                    m_ghosts.Add(new Stamped<RaceData> { Value = rd, Time = Now(), Id = id });
                    r.RaceDataIds.Add(id);
                }
                break;
            case VMessage.MT_GET_GHOSTS:
                r.RaceData = Ghosts(q.RaceId, 0, q.SkillRating, q.Ranking > 0 ? q.Ranking : 19);
                break;
            case VMessage.MT_GET_REFERENCERACES:
                r.RaceData = Ghosts(q.RaceId, 0, q.SkillRating, 9);
                break;
            case VMessage.MT_GET_CHALLENGERACES:
                r.RaceData = Ghosts(q.RaceId, q.ChallengeLength, -1, 19).OrderBy(rd => rd.RaceTime).ToList();
                break;
            case VMessage.MT_GET_GHOSTS_WITH_REPLAY_IDS:
                r.RaceData = (q.RaceDataIds ?? new List<string>()).Select(id => m_ghosts.Find(g => g.Id == id)).Where(g => g != null).Select(g => g.Value).ToList();
                break;
            case VMessage.MT_STORE_TOURNAMENTS:
                foreach (TournamentData td in q.TournamentData)
                {
                    if (!m_cups.ContainsKey(td.Parameters.Id))
                        m_cups[td.Parameters.Id] = new List<TournamentData>();
                    m_cups[td.Parameters.Id].Add(td);
                }
                break;
            case VMessage.MT_GET_TOURNAMENT:
                string requester = clientId;
                List<TournamentData> entries;
                m_cups.TryGetValue(q.TournamentId ?? "", out entries);
                r.TournamentData = (entries ?? new List<TournamentData>())
                    .Where(td => td.PlayerData != null && td.PlayerData.Id != requester)
                    .OrderBy(td => Math.Abs(td.PlayerData.SkillRating - q.SkillRating)).Take(19).ToList();
                break;
            default:
                r.ResponseCode = ResponseCode.ERROR;
                break;
        }
        return r;
    }

    /// <summary>
    /// The same version is welcome; an older major version must go offline, any other difference
    /// is told a new version exists.
    /// </summary>
    ResponseCode Handshake(int[] version)
    {
        if (version != null && version.SequenceEqual(m_version))
            return ResponseCode.OK_HANDSHAKE;
        if (version == null || version.Length == 0 || version[0] < m_version[0])
            return ResponseCode.GO_OFFLINE_OLD_CLIENT;
        return ResponseCode.NEW_VERSION_AVAILABLE;
    }

    /// <summary>
    /// The stored career of the id, or a new one that starts as the game's own first career does.
    /// </summary>
    CareerData Career(string id, string platform)
    {
        Stamped<CareerData> found;
        if (!m_careers.TryGetValue(id, out found))
        {
            found = new Stamped<CareerData> { Time = Now(), Value = new CareerData {
                PlayerId = id, PlayerName = "Driver " + id.Substring(Math.Max(0, id.Length - 4)),
                TeamId = "no_team", Flag = "caldetor", PlayerRating = 1000f, Tickets = 5, Platform = platform,
            } };
            m_careers[id] = found;
        }
        return found.Value;
    }

    void StoreRecord(BestRaceTimesItem item)
    {
        if (!m_records.ContainsKey(item.RaceId))
            m_records[item.RaceId] = new Dictionary<string, Stamped<BestRaceTimesItem>>();
        Stamped<BestRaceTimesItem> old;
        if (!m_records[item.RaceId].TryGetValue(item.PlayerId, out old) || item.Time < old.Value.Time)
            m_records[item.RaceId][item.PlayerId] = new Stamped<BestRaceTimesItem> { Value = item, Time = Now() };
    }

    // Filters go by tens per scope (0 global, 1 the player's flag, 2 friends) and by ones per
    // period (0 all time, 1 the last day).
    bool Passes(uint filter, string flag, string playerId, long stamp, List<string> friends, string clientId)
    {
        if (filter % 10 == 1 && Now() - stamp > Day)
            return false;
        Stamped<CareerData> own;
        if (filter / 10 == 1)
            return clientId != null && m_careers.TryGetValue(clientId, out own) && flag == own.Value.Flag;
        if (filter / 10 == 2)
            return playerId == clientId || (friends != null && friends.Contains(playerId));
        return true;
    }

    List<BestRaceTimesItem> Records(string raceId, uint filter, List<string> friends, string clientId)
    {
        Dictionary<string, Stamped<BestRaceTimesItem>> race;
        if (raceId == null || !m_records.TryGetValue(raceId, out race))
            return new List<BestRaceTimesItem>();
        return race.Values.Where(s => Passes(filter, s.Value.Flag, s.Value.PlayerId, s.Time, friends, clientId))
            .Select(s => s.Value).OrderBy(i => i.Time).ToList();
    }

    /// <summary>
    /// The top three, and fifty entries from rank 1, or around the player's rank when that is
    /// further down.
    /// </summary>
    static List<T> Window<T>(List<T> sorted, int playerRank, out int start)
    {
        start = playerRank <= BoardSize ? 1 : playerRank - BoardSize / 2;
        return sorted.Skip(start - 1).Take(BoardSize).ToList();
    }

    BestRaceTimes BestTimes(VMessage q, string clientId)
    {
        List<BestRaceTimesItem> sorted = Records(q.RaceId, q.Filter, q.GenericIds, clientId);
        for (int i = 0; i < sorted.Count; i++)
            sorted[i].TimeRanking = i + 1;
        int start;
        int rank = q.PersonalBest > 0 ? 1 + sorted.Count(i => i.Time < q.PersonalBest) : sorted.Count + 1;
        BestRaceTimes times = new BestRaceTimes { RaceId = q.RaceId, TheRest = Window(sorted, rank, out start) };
        times.TheRestRangeStart = start;
        times.Top3 = sorted.Take(3).ToList();
        return times;
    }

    DriverRankings DriverRankings(VMessage q, string clientId)
    {
        List<DriverRankingsItem> sorted = m_careers.Values
            .Where(c => Passes(q.Filter, c.Value.Flag, c.Value.PlayerId, c.Time, q.GenericIds, clientId))
            .OrderByDescending(c => c.Value.DriverPoints)
            .Select((c, i) => new DriverRankingsItem { PlayerId = c.Value.PlayerId, PlayerName = c.Value.PlayerName, Flag = c.Value.Flag, DriverPoints = c.Value.DriverPoints, DriverRanking = i + 1 })
            .ToList();
        int start;
        int rank = 1 + sorted.Count(i => i.DriverPoints > q.DriverPoints);
        DriverRankings rankings = new DriverRankings { TheRest = Window(sorted, rank, out start) };
        rankings.TheRestRangeStart = start;
        rankings.Top3 = sorted.Take(3).ToList();
        return rankings;
    }

    /// <summary>
    /// The race's replays with capture data, each player's best, nearest in rating first; with a
    /// time span only those stored within it.
    /// </summary>
    List<RaceData> Ghosts(string raceId, uint withinSeconds, float rating, int count)
    {
        return m_ghosts.Where(g => g.Value.RaceId == raceId && g.Value.CaptureData != null && (withinSeconds == 0 || Now() - g.Time <= withinSeconds))
            .GroupBy(g => g.Value.PlayerId)
            .Select(p => p.OrderBy(g => g.Value.RaceTime).First().Value)
            .OrderBy(rd => rating < 0 ? 0 : Math.Abs(rd.PlayerRating - rating))
            .Take(count).ToList();
    }
}
