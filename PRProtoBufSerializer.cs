/*
 * Turns a VMessage into protobuf wire data through protobuf-net's ProtoWriter, with every field
 * written by hand rather than by a runtime-built model. The static constructor gives each of forty
 * message, enum and key/value types a distinct integer key from 0 to 39. Write emits a VMessage's
 * scalar, string and repeated fields in field-number order. For each nested object it calls Write
 * inside a StartSubItem/EndSubItem pair, so the object becomes one length-delimited field. The
 * writer passed in is shared across the whole nested walk, so the calls must run in the order
 * shown.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

public sealed partial class PRProtoBufSerializer : TypeModel
{
	/// <summary>
	/// Holds one integer key per type, filled once by the static constructor and never changed
	/// afterwards.
	/// </summary>
	private static readonly Dictionary<Type, int> knownTypes;

	public PRProtoBufSerializer()
	{
	}

	static PRProtoBufSerializer()
	{
		// The capacity of 40 matches the number of entries below, so filling the table never
		// resizes it. Dictionary.Add throws on a repeated type, so each type can appear only once.
		knownTypes = new Dictionary<Type, int>(40);
		knownTypes.Add(typeof(VMessage), 0);
		knownTypes.Add(typeof(PlanetParameters), 1);
		knownTypes.Add(typeof(TrackParameters), 2);
		knownTypes.Add(typeof(Lap), 3);
		knownTypes.Add(typeof(Data_Quaternion), 4);
		knownTypes.Add(typeof(Data_Vector3), 5);
		knownTypes.Add(typeof(GhostCaptureFrame), 6);
		knownTypes.Add(typeof(GhostCaptureData), 7);
		knownTypes.Add(typeof(RaceData), 8);
		knownTypes.Add(typeof(CareerData), 9);
		knownTypes.Add(typeof(TrackSurfaceData), 10);
		knownTypes.Add(typeof(TournamentParameters), 11);
		knownTypes.Add(typeof(TeamData), 12);
		knownTypes.Add(typeof(TournamentResults), 13);
		knownTypes.Add(typeof(TournamentData), 14);
		knownTypes.Add(typeof(TournamentSaved), 15);
		knownTypes.Add(typeof(TournamentParticipant), 16);
		knownTypes.Add(typeof(TeamMember), 17);
		knownTypes.Add(typeof(TeamCupData), 18);
		knownTypes.Add(typeof(BestRaceTimes), 19);
		knownTypes.Add(typeof(BestRaceTimesItem), 20);
		knownTypes.Add(typeof(SkillRankings), 21);
		knownTypes.Add(typeof(SkillRankingsItem), 22);
		knownTypes.Add(typeof(PlayerData), 23);
		knownTypes.Add(typeof(CareerNode), 24);
		knownTypes.Add(typeof(CareerMapDecoration), 25);
		knownTypes.Add(typeof(ScoringParameters), 26);
		knownTypes.Add(typeof(ResponseCode), 27);
		knownTypes.Add(typeof(DriverRankings), 28);
		knownTypes.Add(typeof(RaceEvent), 29);
		knownTypes.Add(typeof(RaceResult), 30);
		// Closed generic KeyValuePair types count as distinct types, so each string-keyed pair
		// shape here takes its own key.
		knownTypes.Add(typeof(KeyValuePair<string, TournamentResults>), 31);
		knownTypes.Add(typeof(KeyValuePair<string, float>), 32);
		knownTypes.Add(typeof(KeyValuePair<string, long>), 33);
		knownTypes.Add(typeof(KeyValuePair<string, CupNodeStatus>), 34);
		knownTypes.Add(typeof(RaceParameters), 35);
		knownTypes.Add(typeof(KeyValuePair<string, TournamentParameters>), 36);
		knownTypes.Add(typeof(KeyValuePair<string, int>), 37);
		knownTypes.Add(typeof(DriverRankingsItem), 38);
		knownTypes.Add(typeof(CupNodeStatus), 39);
	}

	/// <summary>
	/// Writes a VMessage as protobuf fields in ascending field-number order. A field holding its
	/// default value (0, null or ERROR) is left out, so a reader must take a missing field as that
	/// default.
	/// </summary>
	private static void Write(VMessage message, ProtoWriter dest)
	{
		// Only an exact VMessage is accepted, because only VMessage's own fields are written. An
		// instance of a subclass throws instead of losing its extra data.
		if (message.GetType() != typeof(VMessage))
		{
			ThrowUnexpectedSubtype(typeof(VMessage), message.GetType());
		}
		uint messageType = message.MessageType;
		if (messageType != 0u)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteUInt32(messageType, dest);
		}
		ResponseCode responseCode = message.ResponseCode;
		// ERROR is the default and is never written, so it has no wire value of its own here.
		if (responseCode != ResponseCode.ERROR)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
			// Maps each named enum member to a fixed wire number from 1 to 5, so the bytes don't
			// depend on the enum's numeric values. For example, OK writes field 2 as a varint with
			// value 1. Any other value, such as an out-of-range cast integer, goes to
			// ThrowEnumException.
			switch (responseCode)
			{
			case ResponseCode.OK:
				ProtoWriter.WriteInt32(1, dest);
				break;
			case ResponseCode.GO_OFFLINE_OLD_CLIENT:
				ProtoWriter.WriteInt32(2, dest);
				break;
			case ResponseCode.GO_OFFLINE_BUSY:
				ProtoWriter.WriteInt32(3, dest);
				break;
			case ResponseCode.NEW_VERSION_AVAILABLE:
				ProtoWriter.WriteInt32(4, dest);
				break;
			case ResponseCode.OK_HANDSHAKE:
				ProtoWriter.WriteInt32(5, dest);
				break;
			default:
				ProtoWriter.ThrowEnumException(dest, responseCode);
				break;
			}
		}
		// A negative int written as a varint is sign-extended to 64 bits, so it takes ten bytes on
		// the wire.
		int messageNumber = message.MessageNumber;
		if (messageNumber != 0)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
			ProtoWriter.WriteInt32(messageNumber, dest);
		}
		long session = message.Session;
		if (session != 0)
		{
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, dest);
			ProtoWriter.WriteInt64(session, dest);
		}
		// Version is a repeated field written unpacked, with one header per element. For [1, 2, 3]
		// this writes three separate field-5 entries. A null or empty array writes nothing, so the
		// reader sees the same result for both.
		int[] version = message.Version;
		if (version != null)
		{
			foreach (int versionPart in version)
			{
				ProtoWriter.WriteFieldHeader(5, WireType.Variant, dest);
				ProtoWriter.WriteInt32(versionPart, dest);
			}
		}
		string clientId = message.ClientId;
		if (clientId != null)
		{
			ProtoWriter.WriteFieldHeader(7, WireType.String, dest);
			ProtoWriter.WriteString(clientId, dest);
		}
		string globalId = message.GlobalId;
		if (globalId != null)
		{
			ProtoWriter.WriteFieldHeader(8, WireType.String, dest);
			ProtoWriter.WriteString(globalId, dest);
		}
		string counterId = message.CounterId;
		if (counterId != null)
		{
			ProtoWriter.WriteFieldHeader(9, WireType.String, dest);
			ProtoWriter.WriteString(counterId, dest);
		}
		string raceId = message.RaceId;
		if (raceId != null)
		{
			ProtoWriter.WriteFieldHeader(10, WireType.String, dest);
			ProtoWriter.WriteString(raceId, dest);
		}
		// Each RaceData element becomes its own length-delimited field 11 entry. A reader rebuilds
		// the list by collecting every occurrence of that field.
		if (message.RaceData != null)
		{
			foreach (RaceData raceItem in message.RaceData)
			{
				ProtoWriter.WriteFieldHeader(11, WireType.String, dest);
				// The token has to reach the matching EndSubItem on the same writer, which then
				// fills in the length of the nested bytes. The nested Write must finish before
				// that happens.
				SubItemToken token = ProtoWriter.StartSubItem(raceItem, dest);
				Write(raceItem, dest);
				ProtoWriter.EndSubItem(token, dest);
			}
		}
		// Single nested objects use the same sub-item wrapping as list elements, but they are
		// written once, and only when they are not null.
		if (message.BestRaceTimes != null)
		{
			ProtoWriter.WriteFieldHeader(12, WireType.String, dest);
			SubItemToken token = ProtoWriter.StartSubItem(message.BestRaceTimes, dest);
			Write(message.BestRaceTimes, dest);
			ProtoWriter.EndSubItem(token, dest);
		}
		if (message.SkillRankings != null)
		{
			ProtoWriter.WriteFieldHeader(13, WireType.String, dest);
			SubItemToken token = ProtoWriter.StartSubItem(message.SkillRankings, dest);
			Write(message.SkillRankings, dest);
			ProtoWriter.EndSubItem(token, dest);
		}
		if (message.CareerData != null)
		{
			ProtoWriter.WriteFieldHeader(14, WireType.String, dest);
			SubItemToken token = ProtoWriter.StartSubItem(message.CareerData, dest);
			Write(message.CareerData, dest);
			ProtoWriter.EndSubItem(token, dest);
		}
		float personalBest = message.PersonalBest;
		if (personalBest != 0f)
		{
			// Floats use Fixed32, which is always four bytes whatever the value.
			ProtoWriter.WriteFieldHeader(15, WireType.Fixed32, dest);
			ProtoWriter.WriteSingle(personalBest, dest);
		}
		float skillRating = message.SkillRating;
		// SkillRating is skipped at -1 instead of 0, so a rating of 0 is written explicitly. A
		// reader must take an absent field 16 as -1, not 0.
		if (skillRating != -1f)
		{
			ProtoWriter.WriteFieldHeader(16, WireType.Fixed32, dest);
			ProtoWriter.WriteSingle(skillRating, dest);
		}
		if (message.RaceRecord != null)
		{
			ProtoWriter.WriteFieldHeader(17, WireType.String, dest);
			SubItemToken token = ProtoWriter.StartSubItem(message.RaceRecord, dest);
			Write(message.RaceRecord, dest);
			ProtoWriter.EndSubItem(token, dest);
		}
		string geoIpFlag = message.GeoIpFlag;
		if (geoIpFlag != null)
		{
			ProtoWriter.WriteFieldHeader(18, WireType.String, dest);
			ProtoWriter.WriteString(geoIpFlag, dest);
		}
		// Repeated strings follow the same unpacked pattern as Version, with one field 19 header
		// per id.
		if (message.RaceDataIds != null)
		{
			foreach (string raceDataId in message.RaceDataIds)
			{
				ProtoWriter.WriteFieldHeader(19, WireType.String, dest);
				ProtoWriter.WriteString(raceDataId, dest);
			}
		}
		// Repeated nested messages, with each tournament wrapped in its own sub-item.
		if (message.TournamentData != null)
		{
			foreach (TournamentData tournament in message.TournamentData)
			{
				ProtoWriter.WriteFieldHeader(20, WireType.String, dest);
				SubItemToken token = ProtoWriter.StartSubItem(tournament, dest);
				Write(tournament, dest);
				ProtoWriter.EndSubItem(token, dest);
			}
		}
		string tournamentId = message.TournamentId;
		if (tournamentId != null)
		{
			ProtoWriter.WriteFieldHeader(21, WireType.String, dest);
			ProtoWriter.WriteString(tournamentId, dest);
		}
		int ranking = message.Ranking;
		if (ranking != 0)
		{
			ProtoWriter.WriteFieldHeader(22, WireType.Variant, dest);
			ProtoWriter.WriteInt32(ranking, dest);
		}
		// Repeated strings, with one field 23 header per id.
		if (message.GenericIds != null)
		{
			foreach (string genericId in message.GenericIds)
			{
				ProtoWriter.WriteFieldHeader(23, WireType.String, dest);
				ProtoWriter.WriteString(genericId, dest);
			}
		}
		// Repeated nested messages, with one sub-item per career.
		if (message.CareerList != null)
		{
			foreach (CareerData career in message.CareerList)
			{
				ProtoWriter.WriteFieldHeader(24, WireType.String, dest);
				SubItemToken token = ProtoWriter.StartSubItem(career, dest);
				Write(career, dest);
				ProtoWriter.EndSubItem(token, dest);
			}
		}
		// Unsigned values are written as plain varints, so small values stay short. For example, a
		// filter of 5 takes one byte.
		uint filter = message.Filter;
		if (filter != 0)
		{
			ProtoWriter.WriteFieldHeader(25, WireType.Variant, dest);
			ProtoWriter.WriteUInt32(filter, dest);
		}
		int difficulty = message.Difficulty;
		if (difficulty != 0)
		{
			ProtoWriter.WriteFieldHeader(26, WireType.Variant, dest);
			ProtoWriter.WriteInt32(difficulty, dest);
		}
		uint challengeLength = message.ChallengeLength;
		if (challengeLength != 0)
		{
			ProtoWriter.WriteFieldHeader(27, WireType.Variant, dest);
			ProtoWriter.WriteUInt32(challengeLength, dest);
		}
		// A second 64-bit session value, independent of the one in field 4. It is skipped only
		// when it is 0.
		long playerSession = message.PlayerSession;
		if (playerSession != 0)
		{
			ProtoWriter.WriteFieldHeader(28, WireType.Variant, dest);
			ProtoWriter.WriteInt64(playerSession, dest);
		}
		if (message.ScoringParameters != null)
		{
			ProtoWriter.WriteFieldHeader(29, WireType.String, dest);
			SubItemToken token = ProtoWriter.StartSubItem(message.ScoringParameters, dest);
			Write(message.ScoringParameters, dest);
			ProtoWriter.EndSubItem(token, dest);
		}
		if (message.PlanetParameters != null)
		{
			// Repeated nested messages, with one sub-item per planet.
			foreach (PlanetParameters planetParameter in message.PlanetParameters)
			{
				ProtoWriter.WriteFieldHeader(30, WireType.String, dest);
				SubItemToken token = ProtoWriter.StartSubItem(planetParameter, dest);
				Write(planetParameter, dest);
				ProtoWriter.EndSubItem(token, dest);
			}
		}
		string platform = message.Platform;
		if (platform != null)
		{
			ProtoWriter.WriteFieldHeader(31, WireType.String, dest);
			ProtoWriter.WriteString(platform, dest);
		}
		float driverPoints = message.DriverPoints;
		if (driverPoints != 0f)
		{
			ProtoWriter.WriteFieldHeader(32, WireType.Fixed32, dest);
			ProtoWriter.WriteSingle(driverPoints, dest);
		}
		// This is the highest field number written here, and it is the last step. Nothing follows
		// it within this message's bytes.
		if (message.DriverRankings != null)
		{
			ProtoWriter.WriteFieldHeader(33, WireType.String, dest);
			SubItemToken token = ProtoWriter.StartSubItem(message.DriverRankings, dest);
			Write(message.DriverRankings, dest);
			ProtoWriter.EndSubItem(token, dest);
		}
	}
}
