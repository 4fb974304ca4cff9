/*
 * Round-trips protobuf messages through ObjectReadWriter and PRProtoBufSerializer and checks that
 * they come back equal. AssertSame walks both object graphs in step, recursing through lists,
 * dictionaries and wire members, and names the path of the first difference. The other tests pin
 * the wire form of ResponseCode and show that unreadable bytes or a missing file give null rather
 * than an exception.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ProtoBuf;
using Xunit;

public class SerializationTests
{
	static string TempFile ()
	{
		// A fresh GUID per call keeps test files apart. Only the name is built here; no file is
		// created.
		return Path.Combine (Path.GetTempPath (), "ser_" + System.Guid.NewGuid ().ToString ("N") + ".bytes");
	}

	// Compares the wire members of two messages: [ProtoMember] properties, or the public fields of
	// plain classes such as Lap, lists element by element and dictionaries key by key.
	static void AssertSame (object expected, object actual, string path)
	{
		// Null must match null, and the message names the path where only one side is missing.
		if (expected == null || actual == null) {
			Assert.True (expected == null && actual == null, path + " is null on one side only");
			return;
		}
		// Strings and value types, enums and floats included, are compared with Equals, so floats
		// must round-trip exactly.
		if (expected is string || expected.GetType ().IsValueType) {
			Assert.True (expected.Equals (actual), path + ": " + expected + " != " + actual);
			return;
		}
		// Keys are taken from the expected side. A key missing from actual reads as null through
		// the IDictionary indexer and fails the null check, and an extra key on the actual side
		// fails the count check.
		if (expected is IDictionary ed) {
			IDictionary ad = (IDictionary)actual;
			Assert.Equal (ed.Count, ad.Count);
			foreach (DictionaryEntry e in ed)
				AssertSame (e.Value, ad [e.Key], path + "[" + e.Key + "]");
			return;
		}
		if (expected is IList el) {
			IList al = (IList)actual;
			// Counts are compared first so the indexed walk below never runs past the end of the
			// actual list.
			Assert.True (el.Count == al.Count, path + " count " + el.Count + " != " + al.Count);
			for (int i = 0; i < el.Count; i++)
				AssertSame (el [i], al [i], path + "[" + i + "]");
			return;
		}
		// For a ProtoContract type only its ProtoMember properties are compared, so its other
		// public fields are ignored. Other types also have every public field walked.
		bool contract = expected.GetType ().GetCustomAttribute<ProtoContractAttribute> () != null;
		foreach (PropertyInfo p in expected.GetType ().GetProperties ())
			if (p.GetCustomAttribute<ProtoMemberAttribute> () != null)
				AssertSame (p.GetValue (expected), p.GetValue (actual), path + "." + p.Name);
		if (!contract)
			foreach (FieldInfo f in expected.GetType ().GetFields ())
				AssertSame (f.GetValue (expected), f.GetValue (actual), path + "." + f.Name);
	}

	[Fact]
	public void MessageWithRaceCareerAndTournamentDataReadsBackEqual ()
	{
		// The race, career and tournament data each carry non-default values with nested lists and
		// dictionaries, so AssertSame reaches every kind of member.
		RaceData race = new RaceData ("SwampTrack2_1", "SwampTrack2", 2) {
			PlayerId = "p1", PlayerName = "Ann", Flag = "fi", PlayerRating = 1012.5f, RaceTime = 61.25f,
			RaceResult = RaceResult.Aborted, IsOfficial = true, Position = 3, Name = "Swamp challenge",
		};
		Lap lap = new Lap { Time = 30.5f };
		lap.CheckpointTimes.AddRange (new[] { 10.25f, 20.5f });
		race.Laps.Add (lap);
		race.CheckpointTimes.AddRange (new[] { 10.25f, 20.5f, 30.5f });
		race.CaptureData = new GhostCaptureData (3, 16, 100);
		// The second frame's 5, 0, -7 must come back as Position (5, 0, -7), as the assert below
		// checks.
		race.CaptureData.Data.Add (new GhostCaptureFrame (new List<int> { 100, -250, 3, 0, 0, 0, 100 }, RaceEvent.Invalid, true));
		race.CaptureData.Data.Add (new GhostCaptureFrame (new List<int> { 5, 0, -7, 1, 0, 0, 100 }, RaceEvent.BreakingHit));

		// PlayerRating and Tickets are set to zero on purpose, and they must still read back as
		// zero.
		CareerData career = new CareerData { PlayerId = "p1", PlayerName = "Ann", PlayerRating = 0, Tickets = 0, XP = 2500, FacebookId = "fb1" };
		career.PersonalBests ["SwampTrack2_1"] = 61.25f;
		career.DailyChallengeTimestamps ["SwampTrack2_1"] = 1765700000L;
		career.CupNodeStatuses ["1"] = new CupNodeStatus { TryCount = 2, FreezeRating = 990f, IsCompleted = true };
		career.TournamentResults ["cup1"] = new TournamentResults { TournamentId = "cup1", PlayerId = "p1", BestFinish = 2 };
		career.RacesPurchased.Add ("SwampTrack2_1");
		career.PlanetsPurchased.Add ("PlanetSwamp");

		// PositionInGraph takes a Data_Vector3 made from a Unity Vector3 by a cast.
		TournamentParameters cup = new TournamentParameters { Id = "cup1", CareerIndex = "1", Prize = 500, PositionInGraph = (Data_Vector3)new UnityEngine.Vector3 (1, 2, 3) };
		cup.RaceIds.Add ("SwampTrack2_1");
		cup.Children.Add ("2");
		TournamentData entry = new TournamentData { Parameters = cup, Score = 40, Position = 1, PlayerData = new PlayerData ("p1", "Ann", 1012.5f, "fi", "t1") };
		entry.RaceDataIds.Add ("replay-7");

		// A SkillRating of -1 is the wire default, not written, and reads back as -1.
		VMessage message = new VMessage { MessageType = VMessage.MT_STORE_CAREER, MessageNumber = 42, CareerData = career, Filter = VMessage.FILTER_LOCAL_DAILY, SkillRating = -1 };
		message.RaceData.Add (race);
		message.TournamentData.Add (entry);

		string path = TempFile ();
		// The message is written to a temp file and read back. The file is deleted before any
		// assert, so a failing test leaves no file behind.
		ObjectReadWriter.SerializeObject (message, path);
		VMessage back = ObjectReadWriter.ReadFile<VMessage> (path);
		File.Delete (path);

		AssertSame (message, back, "VMessage");
		// These check values that AssertSame does not reach: the zero rating, a frame's Position
		// and the race's CurrentLap.
		Assert.Equal (0f, back.CareerData.PlayerRating);
		Assert.Equal (new UnityEngine.Vector3 (5, 0, -7), back.RaceData [0].CaptureData.Data [1].Position);
		Assert.Equal (1, back.RaceData [0].CurrentLap);
	}

	[Fact]
	public void ResponseCodeTravelsAsItsWireNumber ()
	{
		MemoryStream ms = new MemoryStream ();
		new PRProtoBufSerializer ().Serialize (ms, new VMessage { ResponseCode = ResponseCode.OK_HANDSHAKE });
		byte[] bytes = ms.ToArray ();
		// In the protobuf encoding, 0x10 is the key of field 2 with varint type. So ResponseCode
		// is field 2, and OK_HANDSHAKE is written as 5.
		Assert.Equal (new byte[] { 0x10, 0x05 }, new[] { bytes [0], bytes [1] });

		// In the other direction, the value 4 reads back as NEW_VERSION_AVAILABLE. An empty buffer
		// has no field 2 at all, so ResponseCode takes its default, ERROR.
		Assert.Equal (ResponseCode.NEW_VERSION_AVAILABLE, ObjectReadWriter.DeserializeObject<VMessage> (new byte[] { 0x10, 0x04 }).ResponseCode);
		Assert.Equal (ResponseCode.ERROR, ObjectReadWriter.DeserializeObject<VMessage> (new byte[0]).ResponseCode);
	}

	[Fact]
	public void BytesThatAreNoMessageReadBackAsNoObject ()
	{
		// Text that doesn't parse as a message gives null rather than an exception, and reading a
		// path that was never written does the same.
		Assert.Null (ObjectReadWriter.DeserializeObject<VMessage> (System.Text.Encoding.ASCII.GetBytes ("not a message")));
		Assert.Null (ObjectReadWriter.ReadFile<CareerData> (TempFile ()));
	}
}
