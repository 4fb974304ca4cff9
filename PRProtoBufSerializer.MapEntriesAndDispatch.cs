/*
 * Hand-written protobuf-net encoding for a fixed set of game data types: string-keyed map entries,
 * race parameters, driver ranking rows and cup node status, plus the dispatch that routes by
 * integer key. GetKeyImpl turns a Type into an index from the knownTypes table, and Serialize and
 * Deserialize switch on that same index to pick the matching Write or Read overload. Map entries
 * are written as small messages with the key as field 1 and the value as field 2, and nested
 * objects are framed with paired StartSubItem and EndSubItem calls. Every Read merges into the
 * object or pair it is given, skips unknown field numbers and returns when the reader reports no
 * more fields.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

public sealed partial class PRProtoBufSerializer : TypeModel
{
	/// <summary>
	/// Decodes one map entry whose value is a TournamentResults message, merging into the pair
	/// passed in rather than starting empty.
	/// </summary>
	private static KeyValuePair<string, TournamentResults> Read(KeyValuePair<string, TournamentResults> pair, ProtoReader reader)
	{
		// Starting from the incoming key and value means a field missing from the stream leaves
		// that part of the pair as it was.
		string key = pair.Key;
		TournamentResults value = pair.Value;
		int field;
		// ReadFieldHeader returns 0 at the end of the current entry, so the loop consumes exactly
		// the entry's bytes; if a field number repeats, the later value wins.
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				string str = reader.ReadString();
				// A null string leaves the previous key in place instead of overwriting it with
				// null.
				if (str != null)
				{
					key = str;
				}
				break;
			case 2:
				// The value is length-prefixed, so the reader is bracketed with a token;
				// EndSubItem must pair with this StartSubItem or the reader's position for later
				// fields goes wrong.
				SubItemToken token = ProtoReader.StartSubItem(reader);
				// The existing value is passed in so the nested fields merge into it; when it is
				// null the inner Read makes a new object.
				TournamentResults tournamentResult = PRProtoBufSerializer.Read(value, reader);
				ProtoReader.EndSubItem(token, reader);
				if (tournamentResult != null)
				{
					value = tournamentResult;
				}
				break;
			// Unknown field numbers are skipped, so an entry with extra fields still reads.
			default:
				reader.SkipField();
				break;
			}
		}
		// KeyValuePair cannot be changed in place, so a new pair is built from the gathered key
		// and value.
		pair = new KeyValuePair<string, TournamentResults>(key, value);
		return pair;
	}

	/// <summary>
	/// Encodes a string-to-float map entry: the key is left out when null, but the value is always
	/// written, even when it is 0.
	/// </summary>
	private static void Write(KeyValuePair<string, float> pair, ProtoWriter writer)
	{
		string key = pair.Key;
		if (key != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(key, writer);
		}
		float value = pair.Value;
		// Fixed32 stores the float as four raw bytes; for example 1.5f gives the field-2 header
		// followed by exactly four bytes, whatever the value.
		ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
		ProtoWriter.WriteSingle(value, writer);
	}

	/// <summary>
	/// Decodes a string-to-float entry in the same way as the other pair readers, starting from the
	/// incoming pair so absent fields keep their values.
	/// </summary>
	private static KeyValuePair<string, float> Read(KeyValuePair<string, float> pair, ProtoReader reader)
	{
		string key = pair.Key;
		float value = pair.Value;
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				string str = reader.ReadString();
				if (str != null)
				{
					key = str;
				}
				break;
			case 2:
				// No null check is needed here because a float read always yields a value; a
				// repeated field 2 replaces the earlier one.
				value = reader.ReadSingle();
				break;
			default:
				reader.SkipField();
				break;
			}
		}
		pair = new KeyValuePair<string, float>(key, value);
		return pair;
	}

	/// <summary>
	/// Encodes a string-to-long map entry with the key as field 1 when non-null and the value
	/// always as field 2.
	/// </summary>
	private static void Write(KeyValuePair<string, long> pair, ProtoWriter writer)
	{
		string key = pair.Key;
		if (key != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(key, writer);
		}
		long value = pair.Value;
		// The value uses varint encoding, so small non-negative numbers take few bytes, while a
		// negative long such as -1 takes ten bytes.
		ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
		ProtoWriter.WriteInt64(value, writer);
	}

	/// <summary>
	/// Decodes a string-to-long entry, keeping the incoming key or value for any field the stream
	/// does not contain.
	/// </summary>
	private static KeyValuePair<string, long> Read(KeyValuePair<string, long> pair, ProtoReader reader)
	{
		string key = pair.Key;
		long value = pair.Value;
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				string str = reader.ReadString();
				if (str != null)
				{
					key = str;
				}
				break;
			case 2:
				value = reader.ReadInt64();
				break;
			default:
				reader.SkipField();
				break;
			}
		}
		pair = new KeyValuePair<string, long>(key, value);
		return pair;
	}

	/// <summary>
	/// Encodes a string-to-CupNodeStatus entry; unlike the numeric pairs, a null value is left out
	/// entirely, so only the key is written.
	/// </summary>
	private static void Write(KeyValuePair<string, CupNodeStatus> pair, ProtoWriter writer)
	{
		string key = pair.Key;
		if (key != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(key, writer);
		}
		CupNodeStatus value = pair.Value;
		if (value != null)
		{
			// WireType.String marks the nested message as length-delimited, and the sub-item calls
			// that follow produce that length prefix.
			ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
			SubItemToken token = ProtoWriter.StartSubItem(value, writer);
			PRProtoBufSerializer.Write(value, writer);
			ProtoWriter.EndSubItem(token, writer);
		}
	}

	/// <summary>
	/// Decodes a string-to-CupNodeStatus entry, merging any nested field 2 into the current value
	/// through the CupNodeStatus Read.
	/// </summary>
	private static KeyValuePair<string, CupNodeStatus> Read(KeyValuePair<string, CupNodeStatus> pair, ProtoReader reader)
	{
		string key = pair.Key;
		CupNodeStatus value = pair.Value;
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				string str = reader.ReadString();
				if (str != null)
				{
					key = str;
				}
				break;
			case 2:
				SubItemToken token = ProtoReader.StartSubItem(reader);
				// When value is null the inner Read creates the object, so a present field 2
				// always yields a non-null result.
				CupNodeStatus cupNodeStatus = PRProtoBufSerializer.Read(value, reader);
				ProtoReader.EndSubItem(token, reader);
				if (cupNodeStatus != null)
				{
					value = cupNodeStatus;
				}
				break;
			default:
				reader.SkipField();
				break;
			}
		}
		pair = new KeyValuePair<string, CupNodeStatus>(key, value);
		return pair;
	}

	/// <summary>
	/// Encodes RaceParameters as fields 1 to 14, leaving out every field that holds its zero, false
	/// or null value.
	/// </summary>
	private static void Write(RaceParameters item, ProtoWriter writer)
	{
		// Only the exact type is accepted; a subclass instance fails here instead of being written
		// as the base type and losing its extra data.
		if (item.GetType() != typeof(RaceParameters))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(RaceParameters), item.GetType());
		}
		int lapCount = item.LapCount;
		// For example, LapCount 3 writes the field-1 header and varint 3, while LapCount 0 writes
		// nothing, and reading it back leaves the property at whatever a new RaceParameters holds.
		if (lapCount != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(lapCount, writer);
		}
		string trackId = item.TrackId;
		if (trackId != null)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
			ProtoWriter.WriteString(trackId, writer);
		}
		string planetId = item.PlanetId;
		if (planetId != null)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
			ProtoWriter.WriteString(planetId, writer);
		}
		string id = item.Id;
		if (id != null)
		{
			ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
			ProtoWriter.WriteString(id, writer);
		}
		int fieldSize = item.FieldSize;
		if (fieldSize != 0)
		{
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
			ProtoWriter.WriteInt32(fieldSize, writer);
		}
		string name = item.Name;
		if (name != null)
		{
			ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
			ProtoWriter.WriteString(name, writer);
		}
		int price = item.Price;
		if (price != 0)
		{
			ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer);
			ProtoWriter.WriteInt32(price, writer);
		}
		bool isReverse = item.IsReverse;
		// False is never written, so on reading, IsReverse is only set when the stream carries
		// true.
		if (isReverse)
		{
			ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(isReverse, writer);
		}
		float difficultyFactor = item.DifficultyFactor;
		// A comparison with 0f also treats -0f as zero, so negative zero is left out as well.
		if (difficultyFactor != 0f)
		{
			ProtoWriter.WriteFieldHeader(9, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(difficultyFactor, writer);
		}
		float survivalFactor = item.SurvivalFactor;
		if (survivalFactor != 0f)
		{
			ProtoWriter.WriteFieldHeader(10, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(survivalFactor, writer);
		}
		float raceTimeEstimate = item.RaceTimeEstimate;
		if (raceTimeEstimate != 0f)
		{
			ProtoWriter.WriteFieldHeader(11, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(raceTimeEstimate, writer);
		}
		int requiredXPLevel = item.RequiredXPLevel;
		if (requiredXPLevel != 0)
		{
			ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer);
			ProtoWriter.WriteInt32(requiredXPLevel, writer);
		}
		int raceTypeRoadOval = item.RaceTypeRoadOval;
		if (raceTypeRoadOval != 0)
		{
			ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer);
			ProtoWriter.WriteInt32(raceTypeRoadOval, writer);
		}
		float raceOrder = item.RaceOrder;
		if (raceOrder != 0f)
		{
			ProtoWriter.WriteFieldHeader(14, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(raceOrder, writer);
		}
	}

	/// <summary>
	/// Decodes RaceParameters into item, creating it lazily on the first field when item is null,
	/// and returns it once the reader reports no more fields.
	/// </summary>
	private static RaceParameters Read(RaceParameters item, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (field == 1)
			{
				// The instance is created inside each branch, so a caller's existing object is
				// reused and a new one is made only when none was given.
				if (item == null)
				{
					RaceParameters raceParameter = new RaceParameters();
					// The new instance is registered with the reader before any of its fields are
					// set.
					ProtoReader.NoteObject(raceParameter, reader);
					item = raceParameter;
				}
				// Integer fields are set straight from the stream, so an explicit 0 read from the
				// stream overwrites an existing value.
				item.LapCount = reader.ReadInt32();
			}
			else if (field == 2)
			{
				if (item == null)
				{
					RaceParameters raceParameter1 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter1, reader);
					item = raceParameter1;
				}
				string str = reader.ReadString();
				// A null string keeps the current TrackId rather than clearing it.
				if (str != null)
				{
					item.TrackId = str;
				}
			}
			else if (field == 3)
			{
				if (item == null)
				{
					RaceParameters raceParameter3 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter3, reader);
					item = raceParameter3;
				}
				string str1 = reader.ReadString();
				if (str1 != null)
				{
					item.PlanetId = str1;
				}
			}
			else if (field == 4)
			{
				if (item == null)
				{
					RaceParameters raceParameter5 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter5, reader);
					item = raceParameter5;
				}
				string str2 = reader.ReadString();
				if (str2 != null)
				{
					item.Id = str2;
				}
			}
			else if (field == 5)
			{
				if (item == null)
				{
					RaceParameters raceParameter7 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter7, reader);
					item = raceParameter7;
				}
				item.FieldSize = reader.ReadInt32();
			}
			else if (field == 6)
			{
				if (item == null)
				{
					RaceParameters raceParameter8 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter8, reader);
					item = raceParameter8;
				}
				string str3 = reader.ReadString();
				if (str3 != null)
				{
					item.Name = str3;
				}
			}
			else if (field == 7)
			{
				if (item == null)
				{
					RaceParameters raceParameter10 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter10, reader);
					item = raceParameter10;
				}
				item.Price = reader.ReadInt32();
			}
			else if (field == 8)
			{
				if (item == null)
				{
					RaceParameters raceParameter11 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter11, reader);
					item = raceParameter11;
				}
				item.IsReverse = reader.ReadBoolean();
			}
			else if (field == 9)
			{
				if (item == null)
				{
					RaceParameters raceParameter12 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter12, reader);
					item = raceParameter12;
				}
				item.DifficultyFactor = reader.ReadSingle();
			}
			else if (field == 10)
			{
				if (item == null)
				{
					RaceParameters raceParameter13 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter13, reader);
					item = raceParameter13;
				}
				item.SurvivalFactor = reader.ReadSingle();
			}
			else if (field == 11)
			{
				if (item == null)
				{
					RaceParameters raceParameter14 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter14, reader);
					item = raceParameter14;
				}
				item.RaceTimeEstimate = reader.ReadSingle();
			}
			else if (field == 12)
			{
				if (item == null)
				{
					RaceParameters raceParameter15 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter15, reader);
					item = raceParameter15;
				}
				item.RequiredXPLevel = reader.ReadInt32();
			}
			else if (field == 13)
			{
				if (item == null)
				{
					RaceParameters raceParameter16 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter16, reader);
					item = raceParameter16;
				}
				item.RaceTypeRoadOval = reader.ReadInt32();
			}
			else if (field != 14)
			{
				if (item == null)
				{
					RaceParameters raceParameter17 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter17, reader);
					item = raceParameter17;
				}
				reader.SkipField();
			}
			else
			{
				if (item == null)
				{
					RaceParameters raceParameter18 = new RaceParameters();
					ProtoReader.NoteObject(raceParameter18, reader);
					item = raceParameter18;
				}
				item.RaceOrder = reader.ReadSingle();
			}
		}
		// An empty message with no fields still yields a new instance, so this method never
		// returns null.
		if (item == null)
		{
			RaceParameters raceParameter19 = new RaceParameters();
			ProtoReader.NoteObject(raceParameter19, reader);
			item = raceParameter19;
		}
		return item;
	}

	/// <summary>
	/// Encodes a string-to-TournamentParameters entry; the nested value is written as a
	/// length-delimited sub-item and left out when null.
	/// </summary>
	private static void Write(KeyValuePair<string, TournamentParameters> pair, ProtoWriter writer)
	{
		string key = pair.Key;
		if (key != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(key, writer);
		}
		TournamentParameters value = pair.Value;
		if (value != null)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
			SubItemToken token = ProtoWriter.StartSubItem(value, writer);
			PRProtoBufSerializer.Write(value, writer);
			ProtoWriter.EndSubItem(token, writer);
		}
	}

	/// <summary>
	/// Decodes a string-to-TournamentParameters entry, merging a present field 2 into the incoming
	/// value through the TournamentParameters Read.
	/// </summary>
	private static KeyValuePair<string, TournamentParameters> Read(KeyValuePair<string, TournamentParameters> pair, ProtoReader reader)
	{
		string key = pair.Key;
		TournamentParameters value = pair.Value;
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				string str = reader.ReadString();
				if (str != null)
				{
					key = str;
				}
				break;
			case 2:
				SubItemToken token = ProtoReader.StartSubItem(reader);
				TournamentParameters tournamentParameter = PRProtoBufSerializer.Read(value, reader);
				ProtoReader.EndSubItem(token, reader);
				if (tournamentParameter != null)
				{
					value = tournamentParameter;
				}
				break;
			default:
				reader.SkipField();
				break;
			}
		}
		pair = new KeyValuePair<string, TournamentParameters>(key, value);
		return pair;
	}

	/// <summary>
	/// Encodes a string-to-int entry; the key is left out when null and the int is always written
	/// as a varint, even when it is 0.
	/// </summary>
	private static void Write(KeyValuePair<string, int> pair, ProtoWriter writer)
	{
		string key = pair.Key;
		if (key != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(key, writer);
		}
		int value = pair.Value;
		// Negative ints are sign-extended as 64-bit varints, so -1 takes ten bytes, while 300
		// takes two.
		ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
		ProtoWriter.WriteInt32(value, writer);
	}

	/// <summary>
	/// Decodes a string-to-int entry, keeping the incoming key and value for any fields the stream
	/// leaves out.
	/// </summary>
	private static KeyValuePair<string, int> Read(KeyValuePair<string, int> pair, ProtoReader reader)
	{
		string key = pair.Key;
		int value = pair.Value;
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				string str = reader.ReadString();
				if (str != null)
				{
					key = str;
				}
				break;
			case 2:
				value = reader.ReadInt32();
				break;
			default:
				reader.SkipField();
				break;
			}
		}
		pair = new KeyValuePair<string, int>(key, value);
		return pair;
	}

	/// <summary>
	/// Encodes one ranking row: three strings, a float and an int as fields 1 to 5, each left out
	/// when null or zero.
	/// </summary>
	private static void Write(DriverRankingsItem item, ProtoWriter writer)
	{
		if (item.GetType() != typeof(DriverRankingsItem))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(DriverRankingsItem), item.GetType());
		}
		string playerId = item.PlayerId;
		if (playerId != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(playerId, writer);
		}
		string playerName = item.PlayerName;
		if (playerName != null)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
			ProtoWriter.WriteString(playerName, writer);
		}
		string flag = item.Flag;
		if (flag != null)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
			ProtoWriter.WriteString(flag, writer);
		}
		// A zero point total is left out, so a reader sees the same value only if a new
		// DriverRankingsItem also starts at 0.
		float driverPoints = item.DriverPoints;
		if (driverPoints != 0f)
		{
			ProtoWriter.WriteFieldHeader(4, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(driverPoints, writer);
		}
		int driverRanking = item.DriverRanking;
		if (driverRanking != 0)
		{
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
			ProtoWriter.WriteInt32(driverRanking, writer);
		}
	}

	/// <summary>
	/// Decodes a ranking row with the same lazy creation and merge rules as the RaceParameters
	/// Read, and never returns null.
	/// </summary>
	private static DriverRankingsItem Read(DriverRankingsItem item, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (field == 1)
			{
				if (item == null)
				{
					DriverRankingsItem driverRankingsItem = new DriverRankingsItem();
					ProtoReader.NoteObject(driverRankingsItem, reader);
					item = driverRankingsItem;
				}
				string str = reader.ReadString();
				if (str != null)
				{
					item.PlayerId = str;
				}
			}
			else if (field == 2)
			{
				if (item == null)
				{
					DriverRankingsItem driverRankingsItem2 = new DriverRankingsItem();
					ProtoReader.NoteObject(driverRankingsItem2, reader);
					item = driverRankingsItem2;
				}
				string str1 = reader.ReadString();
				if (str1 != null)
				{
					item.PlayerName = str1;
				}
			}
			else if (field == 3)
			{
				if (item == null)
				{
					DriverRankingsItem driverRankingsItem4 = new DriverRankingsItem();
					ProtoReader.NoteObject(driverRankingsItem4, reader);
					item = driverRankingsItem4;
				}
				string str2 = reader.ReadString();
				if (str2 != null)
				{
					item.Flag = str2;
				}
			}
			else if (field == 4)
			{
				if (item == null)
				{
					DriverRankingsItem driverRankingsItem6 = new DriverRankingsItem();
					ProtoReader.NoteObject(driverRankingsItem6, reader);
					item = driverRankingsItem6;
				}
				item.DriverPoints = reader.ReadSingle();
			}
			else if (field != 5)
			{
				if (item == null)
				{
					DriverRankingsItem driverRankingsItem7 = new DriverRankingsItem();
					ProtoReader.NoteObject(driverRankingsItem7, reader);
					item = driverRankingsItem7;
				}
				reader.SkipField();
			}
			else
			{
				if (item == null)
				{
					DriverRankingsItem driverRankingsItem8 = new DriverRankingsItem();
					ProtoReader.NoteObject(driverRankingsItem8, reader);
					item = driverRankingsItem8;
				}
				item.DriverRanking = reader.ReadInt32();
			}
		}
		if (item == null)
		{
			DriverRankingsItem driverRankingsItem9 = new DriverRankingsItem();
			ProtoReader.NoteObject(driverRankingsItem9, reader);
			item = driverRankingsItem9;
		}
		return item;
	}

	/// <summary>
	/// Encodes CupNodeStatus as fields 1 to 3, leaving out a zero try count, a zero freeze rating
	/// and a false completion flag.
	/// </summary>
	private static void Write(CupNodeStatus item, ProtoWriter writer)
	{
		if (item.GetType() != typeof(CupNodeStatus))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(CupNodeStatus), item.GetType());
		}
		int tryCount = item.TryCount;
		if (tryCount != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(tryCount, writer);
		}
		float freezeRating = item.FreezeRating;
		if (freezeRating != 0f)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(freezeRating, writer);
		}
		// Only true is written, so a reader never turns IsCompleted from true back to false while
		// merging into an existing object.
		bool isCompleted = item.IsCompleted;
		if (isCompleted)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(isCompleted, writer);
		}
	}

	/// <summary>
	/// Decodes CupNodeStatus into item, creating it on first need, and builds an empty one at the
	/// end if the stream had no fields.
	/// </summary>
	private static CupNodeStatus Read(CupNodeStatus item, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (field == 1)
			{
				if (item == null)
				{
					CupNodeStatus cupNodeStatus = new CupNodeStatus();
					ProtoReader.NoteObject(cupNodeStatus, reader);
					item = cupNodeStatus;
				}
				item.TryCount = reader.ReadInt32();
			}
			else if (field == 2)
			{
				if (item == null)
				{
					CupNodeStatus cupNodeStatus1 = new CupNodeStatus();
					ProtoReader.NoteObject(cupNodeStatus1, reader);
					item = cupNodeStatus1;
				}
				item.FreezeRating = reader.ReadSingle();
			}
			else if (field != 3)
			{
				if (item == null)
				{
					CupNodeStatus cupNodeStatus2 = new CupNodeStatus();
					ProtoReader.NoteObject(cupNodeStatus2, reader);
					item = cupNodeStatus2;
				}
				reader.SkipField();
			}
			else
			{
				if (item == null)
				{
					CupNodeStatus cupNodeStatus3 = new CupNodeStatus();
					ProtoReader.NoteObject(cupNodeStatus3, reader);
					item = cupNodeStatus3;
				}
				item.IsCompleted = reader.ReadBoolean();
			}
		}
		if (item == null)
		{
			CupNodeStatus cupNodeStatus4 = new CupNodeStatus();
			ProtoReader.NoteObject(cupNodeStatus4, reader);
			item = cupNodeStatus4;
		}
		return item;
	}

	/// <summary>
	/// Maps a type to its index in knownTypes, which is the key Serialize and Deserialize switch
	/// on, or returns -1 when the type has no entry.
	/// </summary>
	protected override int GetKeyImpl(Type key)
	{
		int index;
		if (PRProtoBufSerializer.knownTypes.TryGetValue(key, out index))
		{
			return index;
		}
		return -1;
	}

	/// <summary>
	/// Routes a value to the Write overload for its key by casting it to that key's type; each case
	/// number must match the index knownTypes gives that type.
	/// </summary>
	protected override void Serialize(int key, object value, ProtoWriter dest)
	{
		// A key with no case writes nothing and raises no error.
		switch (key)
		{
			case 0:
				PRProtoBufSerializer.Write((VMessage)value, dest);
			
				break;
			
			case 1:
				PRProtoBufSerializer.Write((PlanetParameters)value, dest);
			
				break;
			
			case 2:
				PRProtoBufSerializer.Write((TrackParameters)value, dest);
			
				break;
			
			case 3:
				PRProtoBufSerializer.Write((Lap)value, dest);
			
				break;
			
			case 4:
				PRProtoBufSerializer.Write((Data_Quaternion)value, dest);
			
				break;
			
			case 5:
				PRProtoBufSerializer.Write((Data_Vector3)value, dest);
			
				break;
			
			case 6:
				PRProtoBufSerializer.Write((GhostCaptureFrame)value, dest);
			
				break;
			
			case 7:
				PRProtoBufSerializer.Write((GhostCaptureData)value, dest);
			
				break;
			
			case 8:
				PRProtoBufSerializer.Write((RaceData)value, dest);
			
				break;
			
			case 9:
				PRProtoBufSerializer.Write((CareerData)value, dest);
			
				break;
			
			case 10:
				PRProtoBufSerializer.Write((TrackSurfaceData)value, dest);
			
				break;
			
			case 11:
				PRProtoBufSerializer.Write((TournamentParameters)value, dest);
			
				break;
			
			case 12:
				PRProtoBufSerializer.Write((TeamData)value, dest);
			
				break;
			
			case 13:
				PRProtoBufSerializer.Write((TournamentResults)value, dest);
			
				break;
			
			case 14:
				PRProtoBufSerializer.Write((TournamentData)value, dest);
			
				break;
			
			case 15:
				PRProtoBufSerializer.Write((TournamentSaved)value, dest);
			
				break;
			
			case 16:
				PRProtoBufSerializer.Write((TournamentParticipant)value, dest);
			
				break;
			
			case 17:
				PRProtoBufSerializer.Write((TeamMember)value, dest);
			
				break;
			
			case 18:
				PRProtoBufSerializer.Write((TeamCupData)value, dest);
			
				break;
			
			case 19:
				PRProtoBufSerializer.Write((BestRaceTimes)value, dest);
			
				break;
			
			case 20:
				PRProtoBufSerializer.Write((BestRaceTimesItem)value, dest);
			
				break;
			
			case 21:
				PRProtoBufSerializer.Write((SkillRankings)value, dest);
			
				break;
			
			case 22:
				PRProtoBufSerializer.Write((SkillRankingsItem)value, dest);
			
				break;
			
			case 23:
				PRProtoBufSerializer.Write((PlayerData)value, dest);
			
				break;
			
			case 24:
				PRProtoBufSerializer.Write((CareerNode)value, dest);
			
				break;
			
			case 25:
				PRProtoBufSerializer.Write((CareerMapDecoration)value, dest);
			
				break;
			
			case 26:
				PRProtoBufSerializer.Write((ScoringParameters)value, dest);
			
				break;
			
			case 27:
				PRProtoBufSerializer.Write((ResponseCode)value, dest);
			
				break;
			
			case 28:
				PRProtoBufSerializer.Write((DriverRankings)value, dest);
			
				break;
			
			case 29:
				PRProtoBufSerializer.Write((RaceEvent)value, dest);
			
				break;
			
			case 30:
				PRProtoBufSerializer.Write((RaceResult)value, dest);
			
				break;
			
			// Pair keys pass the boxed pair, which is unboxed by the cast; a null value here would
			// throw, since a KeyValuePair cannot be null.
			case 31:
				PRProtoBufSerializer.Write((KeyValuePair<string, TournamentResults>)value, dest);
			
				break;
			
			case 32:
				PRProtoBufSerializer.Write((KeyValuePair<string, float>)value, dest);
			
				break;
			
			case 33:
				PRProtoBufSerializer.Write((KeyValuePair<string, long>)value, dest);
			
				break;
			
			case 34:
				PRProtoBufSerializer.Write((KeyValuePair<string, CupNodeStatus>)value, dest);
			
				break;
			
			case 35:
				PRProtoBufSerializer.Write((RaceParameters)value, dest);
			
				break;
			
			case 36:
				PRProtoBufSerializer.Write((KeyValuePair<string, TournamentParameters>)value, dest);
			
				break;
			
			case 37:
				PRProtoBufSerializer.Write((KeyValuePair<string, int>)value, dest);
			
				break;
			
			case 38:
				PRProtoBufSerializer.Write((DriverRankingsItem)value, dest);
			
				break;
			
			case 39:
				PRProtoBufSerializer.Write((CupNodeStatus)value, dest);
			
				break;
			
		}
	}

	/// <summary>
	/// Routes to the Read for the key and returns the result boxed as object, merging into value
	/// when one is given.
	/// </summary>
	protected override object Deserialize(int key, object value, ProtoReader source)
	{
		switch (key)
		{
			case 0:
				return PRProtoBufSerializer.Read((VMessage)value, source);
			
			case 1:
				return PRProtoBufSerializer.Read((PlanetParameters)value, source);
			
			case 2:
				return PRProtoBufSerializer.Read((TrackParameters)value, source);
			
			case 3:
				return PRProtoBufSerializer.Read((Lap)value, source);
			
			case 4:
				return PRProtoBufSerializer.Read((Data_Quaternion)value, source);
			
			case 5:
				return PRProtoBufSerializer.Read((Data_Vector3)value, source);
			
			case 6:
				return PRProtoBufSerializer.Read((GhostCaptureFrame)value, source);
			
			case 7:
				return PRProtoBufSerializer.Read((GhostCaptureData)value, source);
			
			case 8:
				return PRProtoBufSerializer.Read((RaceData)value, source);
			
			case 9:
				return PRProtoBufSerializer.Read((CareerData)value, source);
			
			case 10:
				return PRProtoBufSerializer.Read((TrackSurfaceData)value, source);
			
			case 11:
				return PRProtoBufSerializer.Read((TournamentParameters)value, source);
			
			case 12:
				return PRProtoBufSerializer.Read((TeamData)value, source);
			
			case 13:
				return PRProtoBufSerializer.Read((TournamentResults)value, source);
			
			case 14:
				return PRProtoBufSerializer.Read((TournamentData)value, source);
			
			case 15:
				return PRProtoBufSerializer.Read((TournamentSaved)value, source);
			
			case 16:
				return PRProtoBufSerializer.Read((TournamentParticipant)value, source);
			
			case 17:
				return PRProtoBufSerializer.Read((TeamMember)value, source);
			
			case 18:
				return PRProtoBufSerializer.Read((TeamCupData)value, source);
			
			case 19:
				return PRProtoBufSerializer.Read((BestRaceTimes)value, source);
			
			case 20:
				return PRProtoBufSerializer.Read((BestRaceTimesItem)value, source);
			
			case 21:
				return PRProtoBufSerializer.Read((SkillRankings)value, source);
			
			case 22:
				return PRProtoBufSerializer.Read((SkillRankingsItem)value, source);
			
			case 23:
				return PRProtoBufSerializer.Read((PlayerData)value, source);
			
			case 24:
				return PRProtoBufSerializer.Read((CareerNode)value, source);
			
			case 25:
				return PRProtoBufSerializer.Read((CareerMapDecoration)value, source);
			
			case 26:
				return PRProtoBufSerializer.Read((ScoringParameters)value, source);
			
			// Keys 27 and 29 to 34, 36 and 37 go through object-taking helpers that check for null
			// before casting, so a missing value does not stop the read.
			case 27:
				return PRProtoBufSerializer.ReadResponseCode(value, source);
			
			case 28:
				return PRProtoBufSerializer.Read((DriverRankings)value, source);
			
			case 29:
				return PRProtoBufSerializer.ReadRaceEvent(value, source);
			
			case 30:
				return PRProtoBufSerializer.ReadRaceResult(value, source);
			
			case 31:
				return PRProtoBufSerializer.ReadTournamentResultsPair(value, source);
			
			case 32:
				return PRProtoBufSerializer.ReadFloatPair(value, source);
			
			case 33:
				return PRProtoBufSerializer.ReadLongPair(value, source);
			
			case 34:
				return PRProtoBufSerializer.ReadCupNodeStatusPair(value, source);
			
			case 35:
				return PRProtoBufSerializer.Read((RaceParameters)value, source);
			
			case 36:
				return PRProtoBufSerializer.ReadTournamentParametersPair(value, source);
			
			case 37:
				return PRProtoBufSerializer.ReadIntPair(value, source);
			
			case 38:
				return PRProtoBufSerializer.Read((DriverRankingsItem)value, source);
			
			case 39:
				return PRProtoBufSerializer.Read((CupNodeStatus)value, source);
			
		}
		// An unknown key returns null instead of throwing.
		return null;
	}

	/// <summary>
	/// Reads a ResponseCode, merging into the given value when present and otherwise starting from
	/// the type's default value.
	/// </summary>
	internal static object ReadResponseCode(object value, ProtoReader reader)
	{
		if (value != null)
		{
			return PRProtoBufSerializer.Read((ResponseCode)value, reader);
		}
		return PRProtoBufSerializer.Read(default(ResponseCode), reader);
	}

	/// <summary>
	/// Reads a RaceEvent, casting the given value when there is one and otherwise passing the
	/// type's default value.
	/// </summary>
	internal static object ReadRaceEvent(object value, ProtoReader reader)
	{
		if (value != null)
		{
			return PRProtoBufSerializer.Read((RaceEvent)value, reader);
		}
		return PRProtoBufSerializer.Read(default(RaceEvent), reader);
	}

	/// <summary>
	/// Reads a RaceResult, using the same null check as the other helpers before choosing the
	/// overload's starting value.
	/// </summary>
	internal static object ReadRaceResult(object value, ProtoReader reader)
	{
		if (value != null)
		{
			return PRProtoBufSerializer.Read((RaceResult)value, reader);
		}
		return PRProtoBufSerializer.Read(default(RaceResult), reader);
	}

	/// <summary>
	/// Unboxing null to a KeyValuePair would throw a NullReferenceException, so a null value falls
	/// back to an empty pair.
	/// </summary>
	internal static object ReadTournamentResultsPair(object value, ProtoReader reader)
	{
		if (value != null)
		{
			return PRProtoBufSerializer.Read((KeyValuePair<string, TournamentResults>)value, reader);
		}
		// The empty pair has a null key and a null value, so the result holds only what the stream
		// supplies.
		return PRProtoBufSerializer.Read(new KeyValuePair<string, TournamentResults>(), reader);
	}

	/// <summary>
	/// Reads a string-to-float entry; with no value it starts from a null key and 0f.
	/// </summary>
	internal static object ReadFloatPair(object value, ProtoReader reader)
	{
		if (value != null)
		{
			return PRProtoBufSerializer.Read((KeyValuePair<string, float>)value, reader);
		}
		return PRProtoBufSerializer.Read(new KeyValuePair<string, float>(), reader);
	}

	/// <summary>
	/// Reads a string-to-long entry; with no value it starts from a null key and 0.
	/// </summary>
	internal static object ReadLongPair(object value, ProtoReader reader)
	{
		if (value != null)
		{
			return PRProtoBufSerializer.Read((KeyValuePair<string, long>)value, reader);
		}
		return PRProtoBufSerializer.Read(new KeyValuePair<string, long>(), reader);
	}

	/// <summary>
	/// Reads a string-to-CupNodeStatus entry, starting from a null key and a null value when none
	/// is given.
	/// </summary>
	internal static object ReadCupNodeStatusPair(object value, ProtoReader reader)
	{
		if (value != null)
		{
			return PRProtoBufSerializer.Read((KeyValuePair<string, CupNodeStatus>)value, reader);
		}
		return PRProtoBufSerializer.Read(new KeyValuePair<string, CupNodeStatus>(), reader);
	}

	/// <summary>
	/// Reads a string-to-TournamentParameters entry; when value is null the nested Read creates the
	/// parameters if field 2 is present.
	/// </summary>
	internal static object ReadTournamentParametersPair(object value, ProtoReader reader)
	{
		if (value != null)
		{
			return PRProtoBufSerializer.Read((KeyValuePair<string, TournamentParameters>)value, reader);
		}
		return PRProtoBufSerializer.Read(new KeyValuePair<string, TournamentParameters>(), reader);
	}

	/// <summary>
	/// Reads a string-to-int entry; with no value it starts from a null key and 0, so an entry
	/// without field 2 comes back as 0.
	/// </summary>
	internal static object ReadIntPair(object value, ProtoReader reader)
	{
		if (value != null)
		{
			return PRProtoBufSerializer.Read((KeyValuePair<string, int>)value, reader);
		}
		return PRProtoBufSerializer.Read(new KeyValuePair<string, int>(), reader);
	}
}
