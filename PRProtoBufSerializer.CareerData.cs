/*
 * Converts CareerData and TrackSurfaceData to and from protocol buffer wire format, using
 * protobuf-net's ProtoWriter and ProtoReader directly inside a TypeModel subclass. Each Write
 * emits a field header and value for every member that is not at its skip value. Each Read loops
 * over field headers until the current message ends and dispatches on the field number. Map
 * entries and frames are framed with StartSubItem/EndSubItem and handed to other Write/Read
 * overloads of this class. Read matches on field numbers only, so the numbers and wire types used
 * in Write must agree with what Read expects.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

public sealed partial class PRProtoBufSerializer : TypeModel {
	/// <summary>
	/// Writes the members in ascending field-number order; number 4 is never written. value must
	/// not be null, because GetType() is called on it first. Scalars at their skip value produce no
	/// bytes: null for strings, 0 for most numbers, and -1 for PlayerRating and Tickets. Read then
	/// leaves those members as the new or passed-in CareerData already has them.
	/// </summary>
	private static void Write(CareerData value, ProtoWriter writer) {
		// Only an exact CareerData passes; a derived instance goes to ThrowUnexpectedSubtype,
		// because only CareerData's own members would be written below.
		if (value.GetType() != typeof(CareerData)) {
			ThrowUnexpectedSubtype(typeof(CareerData), value.GetType());
		}
		string playerId = value.PlayerId;
		if (playerId != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(playerId, writer);
		}
		string playerName = value.PlayerName;
		if (playerName != null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
			ProtoWriter.WriteString(playerName, writer);
		}
		string teamId = value.TeamId;
		if (teamId != null) {
			ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
			ProtoWriter.WriteString(teamId, writer);
		}
		float playerRating = value.PlayerRating;
		// The skip value here is -1, not 0, so a rating of 0 is written and a rating of -1 is not.
		// NaN compares unequal to -1f and is therefore written.
		if (playerRating != -1f) {
			ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(playerRating, writer);
		}
		int xp = value.XP;
		if (xp != 0) {
			ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
			ProtoWriter.WriteInt32(xp, writer);
		}
		int score = value.Score;
		if (score != 0) {
			ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer);
			ProtoWriter.WriteInt32(score, writer);
		}
		string flag = value.Flag;
		if (flag != null) {
			ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
			ProtoWriter.WriteString(flag, writer);
		}
		Dictionary<string, TournamentResults> tournamentResults = value.TournamentResults;
		if (tournamentResults != null) {
            // Each entry becomes its own length-delimited field 9 record, in the dictionary's
            // enumeration order. An empty dictionary writes nothing, so after a round trip it
            // reads back the same as null.
            foreach (KeyValuePair<string, TournamentResults> entry in tournamentResults)
            {
				ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
				// StartSubItem opens the length-prefixed block and EndSubItem closes it after the
				// Write(KeyValuePair) overload has emitted the pair. The token ties the two calls
				// together, and they must nest in order.
				SubItemToken token = ProtoWriter.StartSubItem(null, writer);
				Write(entry, writer);
				ProtoWriter.EndSubItem(token, writer);
			}

		}
		int teamXP = value.TeamXP;
		if (teamXP != 0) {
			ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer);
			ProtoWriter.WriteInt32(teamXP, writer);
		}
		int tickets = value.Tickets;
		// Like PlayerRating, Tickets uses -1 as its skip value, so 0 tickets is written.
		if (tickets != -1) {
			ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer);
			ProtoWriter.WriteInt32(tickets, writer);
		}
		Dictionary<string, float> personalBests = value.PersonalBests;
		if (personalBests != null)
		{
            foreach (KeyValuePair<string, float> entry in personalBests)
            {
				ProtoWriter.WriteFieldHeader(12, WireType.String, writer);
				SubItemToken token = ProtoWriter.StartSubItem(null, writer);
				Write(entry, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
		}
		int racesFinished = value.RacesFinished;
		if (racesFinished != 0) {
			ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer);
			ProtoWriter.WriteInt32(racesFinished, writer);
		}
		int racesWon = value.RacesWon;
		if (racesWon != 0) {
			ProtoWriter.WriteFieldHeader(14, WireType.Variant, writer);
			ProtoWriter.WriteInt32(racesWon, writer);
		}
		List<GhostCaptureFrame> sizeTest = value.SizeTest;
		if (sizeTest != null)
		{
            // Each frame becomes a separate field 15 sub-message. The frame object itself is
            // passed to StartSubItem, whereas the dictionary entries pass null.
            foreach (GhostCaptureFrame frame in sizeTest)
            {
				ProtoWriter.WriteFieldHeader(15, WireType.String, writer);
				SubItemToken token = ProtoWriter.StartSubItem(frame, writer);
				Write(frame, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
		}
		string careerProgress = value.CareerProgress;
		if (careerProgress != null) {
			ProtoWriter.WriteFieldHeader(16, WireType.String, writer);
			ProtoWriter.WriteString(careerProgress, writer);
		}
		string facebookId = value.FacebookId;
		if (facebookId != null) {
			ProtoWriter.WriteFieldHeader(17, WireType.String, writer);
			ProtoWriter.WriteString(facebookId, writer);
		}
		int skillRanking = value.SkillRanking;
		if (skillRanking != 0) {
			ProtoWriter.WriteFieldHeader(18, WireType.Variant, writer);
			ProtoWriter.WriteInt32(skillRanking, writer);
		}
		long creditRefillTimeStamp = value.CreditRefillTimeStamp;
		if (creditRefillTimeStamp != 0L) {
			ProtoWriter.WriteFieldHeader(19, WireType.Variant, writer);
			// WriteInt64 encodes the long as a varint under the Variant wire type, the same type
			// that Read's ReadInt64 expects for field 19.
			ProtoWriter.WriteInt64(creditRefillTimeStamp, writer);
		}
		List<string> racesPurchased = value.RacesPurchased;
		if (racesPurchased != null) {
			// The strings are written unpacked, with one field 20 header per item in list order;
			// duplicates are written as they are.
			foreach (string race in racesPurchased) {
				ProtoWriter.WriteFieldHeader(20, WireType.String, writer);
				ProtoWriter.WriteString(race, writer);
			}
		}
		List<string> planetsPurchased = value.PlanetsPurchased;
		if (planetsPurchased != null) {
			foreach (string planet in planetsPurchased) {
				ProtoWriter.WriteFieldHeader(21, WireType.String, writer);
				ProtoWriter.WriteString(planet, writer);
			}
		}
		Dictionary<string, long> dailyChallengeTimestamps = value.DailyChallengeTimestamps;
		if (dailyChallengeTimestamps != null) {
            foreach (KeyValuePair<string, long> entry in dailyChallengeTimestamps)
            {
				// Written in the same entry-per-record form as fields 9 and 12, so Read rebuilds
				// it with the same do/while and Add pattern.
				ProtoWriter.WriteFieldHeader(22, WireType.String, writer);
				SubItemToken token = ProtoWriter.StartSubItem(null, writer);
				Write(entry, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
		}
		Dictionary<string, CupNodeStatus> cupNodeStatuses = value.CupNodeStatuses;
		if (cupNodeStatuses != null)
		{
            foreach (KeyValuePair<string, CupNodeStatus> entry in cupNodeStatuses)
            {
				ProtoWriter.WriteFieldHeader(23, WireType.String, writer);
				SubItemToken token = ProtoWriter.StartSubItem(null, writer);
				Write(entry, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
		}
		string platform = value.Platform;
		if (platform != null) {
			ProtoWriter.WriteFieldHeader(24, WireType.String, writer);
			ProtoWriter.WriteString(platform, writer);
		}
		int medalsWon = value.MedalsWon;
		if (medalsWon != 0) {
			ProtoWriter.WriteFieldHeader(25, WireType.Variant, writer);
			ProtoWriter.WriteInt32(medalsWon, writer);
		}
		float driverPoints = value.DriverPoints;
		// Unlike PlayerRating, this float uses 0 as its skip value, so both fields use Fixed32
		// encoding but have different defaults.
		if (driverPoints != 0f) {
			ProtoWriter.WriteFieldHeader(26, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(driverPoints, writer);
		}
		int driverRanking = value.DriverRanking;
		if (driverRanking != 0) {
			ProtoWriter.WriteFieldHeader(27, WireType.Variant, writer);
			ProtoWriter.WriteInt32(driverRanking, writer);
		}
	}

	/// <summary>
	/// Fills value, or a new CareerData when value is null, and returns that object. A non-null
	/// value is merged into: members missing from the stream keep their current contents, and
	/// collections are appended to. ReadFieldHeader returns 0 at the end of the message or
	/// sub-item, which ends the loop.
	/// </summary>
	private static CareerData Read(CareerData value, ProtoReader reader) {
		int field;
		while ((field = reader.ReadFieldHeader()) > 0) {
			if (field == 1) {
				// Every branch creates the instance lazily and registers it with NoteObject before
				// reading the payload, so it exists and is noted however the first field turns
				// out.
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				string text = reader.ReadString();
				// A null string leaves the existing PlayerId in place rather than clearing it; the
				// other string fields follow the same rule.
				if (text != null) {
					value.PlayerId = text;
				}
				continue;
			}
			if (field == 2) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.PlayerName = text;
				}
				continue;
			}
			if (field == 3) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.TeamId = text;
				}
				continue;
			}
			if (field == 5) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				// ReadSingle consumes the Fixed32 payload that Write produced for field 5; no -1
				// check is needed here, because any value present on the wire is assigned.
				value.PlayerRating = reader.ReadSingle();
				continue;
			}
			if (field == 6) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				value.XP = reader.ReadInt32();
				continue;
			}
			if (field == 7) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				value.Score = reader.ReadInt32();
				continue;
			}
			if (field == 8) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.Flag = text;
				}
				continue;
			}
			if (field == 9) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				// The caller's dictionary is reused when present, so new entries go into it.
				// dictionary keeps the original reference for the comparison after the loop.
				Dictionary<string, TournamentResults> tournamentResults = value.TournamentResults;
				Dictionary<string, TournamentResults> dictionary = tournamentResults;
				if (tournamentResults == null) {
					tournamentResults = new Dictionary<string, TournamentResults>();
				}
				// FieldNumber is 9 at this point. The do/while handles the first entry, whose
				// header has already been read, and TryReadFieldHeader keeps taking entries only
				// while the next header is also 9.
				int fieldNumber = reader.FieldNumber;
				do {
					Dictionary<string, TournamentResults> target = tournamentResults;
					KeyValuePair<string, TournamentResults> obj = default(KeyValuePair<string, TournamentResults>);
					KeyValuePair<string, TournamentResults> pair = obj;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					// The entry is added through ICollection, which calls Dictionary.Add, so a key
					// that is already present throws ArgumentException. For example, two field 9
					// records with the same key, or one matching a key already in the passed-in
					// dictionary, abort the read.
					KeyValuePair<string, TournamentResults> entry = Read(pair, reader);
					ProtoReader.EndSubItem(token, reader);
					((ICollection<KeyValuePair<string, TournamentResults>>)target).Add(entry);
				}
				while (reader.TryReadFieldHeader(fieldNumber));
				// The property is set only when a new dictionary was created. If the original was
				// non-null, the entries already went into it in place and no assignment is needed.
				Dictionary<string, TournamentResults> dictionary2 = (((object)dictionary != tournamentResults) ? tournamentResults : null);
				if (dictionary2 != null) {
					value.TournamentResults = dictionary2;
				}
				continue;
			}
			if (field == 10) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				value.TeamXP = reader.ReadInt32();
				continue;
			}
			if (field == 11) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				value.Tickets = reader.ReadInt32();
				continue;
			}
			if (field == 12) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				Dictionary<string, float> personalBests = value.PersonalBests;
				Dictionary<string, float> dictionary3 = personalBests;
				if (personalBests == null) {
					personalBests = new Dictionary<string, float>();
				}
				// Same pattern as field 9: consecutive field 12 records are read as key/float
				// pairs, and a duplicate key throws when it is added.
				int fieldNumber = reader.FieldNumber;
				do {
					Dictionary<string, float> target = personalBests;
					KeyValuePair<string, float> obj2 = default(KeyValuePair<string, float>);
					KeyValuePair<string, float> pair = obj2;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					KeyValuePair<string, float> entry = Read(pair, reader);
					ProtoReader.EndSubItem(token, reader);
					((ICollection<KeyValuePair<string, float>>)target).Add(entry);
				}
				while (reader.TryReadFieldHeader(fieldNumber));
				Dictionary<string, float> dictionary4 = (((object)dictionary3 != personalBests) ? personalBests : null);
				if (dictionary4 != null) {
					value.PersonalBests = dictionary4;
				}
				continue;
			}
			if (field == 13) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				value.RacesFinished = reader.ReadInt32();
				continue;
			}
			if (field == 14) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				value.RacesWon = reader.ReadInt32();
				continue;
			}
			if (field == 15) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				// Each frame is read with a null seed, so every Read(GhostCaptureFrame) call
				// builds a new frame rather than filling an existing one.
				List<GhostCaptureFrame> sizeTest = value.SizeTest;
				List<GhostCaptureFrame> list = sizeTest;
				if (sizeTest == null) {
					sizeTest = new List<GhostCaptureFrame>();
				}
				int fieldNumber = reader.FieldNumber;
				do {
					List<GhostCaptureFrame> target = sizeTest;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					GhostCaptureFrame frame = Read((GhostCaptureFrame)null, reader);
					ProtoReader.EndSubItem(token, reader);
					target.Add(frame);
				}
				while (reader.TryReadFieldHeader(fieldNumber));
				// When the list already existed, the frames were appended to it directly; the
				// property is only assigned a list that was created here.
				List<GhostCaptureFrame> list2 = (((object)list != sizeTest) ? sizeTest : null);
				if (list2 != null) {
					value.SizeTest = list2;
				}
				continue;
			}
			if (field == 16) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.CareerProgress = text;
				}
				continue;
			}
			if (field == 17) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.FacebookId = text;
				}
				continue;
			}
			if (field == 18) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				value.SkillRanking = reader.ReadInt32();
				continue;
			}
			if (field == 19) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				// ReadInt64 reverses Write's varint WriteInt64, so timestamps beyond the int range
				// survive the round trip.
				value.CreditRefillTimeStamp = reader.ReadInt64();
				continue;
			}
			if (field == 20) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				List<string> racesPurchased = value.RacesPurchased;
				List<string> list3 = racesPurchased;
				if (racesPurchased == null) {
					racesPurchased = new List<string>();
				}
				int fieldNumber = reader.FieldNumber;
				do {
					// Field 20 records need not be adjacent. If another field comes between them,
					// a later field 20 re-enters this branch, finds the list already on value and
					// appends to it. For example, the field order 20, 20, 21, 20 gives three
					// entries in RacesPurchased.
					racesPurchased.Add(reader.ReadString());
				}
				while (reader.TryReadFieldHeader(fieldNumber));
				List<string> list4 = (((object)list3 != racesPurchased) ? racesPurchased : null);
				if (list4 != null) {
					value.RacesPurchased = list4;
				}
				continue;
			}
			if (field == 21) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				List<string> planetsPurchased = value.PlanetsPurchased;
				List<string> list5 = planetsPurchased;
				if (planetsPurchased == null) {
					planetsPurchased = new List<string>();
				}
				int fieldNumber = reader.FieldNumber;
				do {
					// Read unpacked, one string per header, matching the one-header-per-item form
					// that Write emits for field 21.
					planetsPurchased.Add(reader.ReadString());
				}
				while (reader.TryReadFieldHeader(fieldNumber));
				List<string> list6 = (((object)list5 != planetsPurchased) ? planetsPurchased : null);
				if (list6 != null) {
					value.PlanetsPurchased = list6;
				}
				continue;
			}
			if (field == 22) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				Dictionary<string, long> dailyChallengeTimestamps = value.DailyChallengeTimestamps;
				Dictionary<string, long> dictionary5 = dailyChallengeTimestamps;
				if (dailyChallengeTimestamps == null) {
					dailyChallengeTimestamps = new Dictionary<string, long>();
				}
				int fieldNumber = reader.FieldNumber;
				do {
					Dictionary<string, long> target = dailyChallengeTimestamps;
                    KeyValuePair<string, long> obj = default(KeyValuePair<string, long>);
					KeyValuePair<string, long> pair = obj;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					// Each pair is read from a default KeyValuePair inside its own sub-item; a
					// repeated key throws when it is added, as with fields 9 and 12.
					KeyValuePair<string, long> entry = Read(pair, reader);
					ProtoReader.EndSubItem(token, reader);
					((ICollection<KeyValuePair<string, long>>)target).Add(entry);
				}
				while (reader.TryReadFieldHeader(fieldNumber));
				Dictionary<string, long> dictionary6 = (((object)dictionary5 != dailyChallengeTimestamps) ? dailyChallengeTimestamps : null);
				if (dictionary6 != null) {
					value.DailyChallengeTimestamps = dictionary6;
				}
				continue;
			}
			if (field == 23) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				Dictionary<string, CupNodeStatus> cupNodeStatuses = value.CupNodeStatuses;
				Dictionary<string, CupNodeStatus> dictionary7 = cupNodeStatuses;
				if (cupNodeStatuses == null) {
					cupNodeStatuses = new Dictionary<string, CupNodeStatus>();
				}
				int fieldNumber = reader.FieldNumber;
				do {
					Dictionary<string, CupNodeStatus> target = cupNodeStatuses;
					KeyValuePair<string, CupNodeStatus> obj2 = default(KeyValuePair<string, CupNodeStatus>);
					KeyValuePair<string, CupNodeStatus> pair = obj2;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					// Same entry loop as the other dictionaries, with CupNodeStatus values read by
					// their own KeyValuePair overload.
					KeyValuePair<string, CupNodeStatus> entry = Read(pair, reader);
					ProtoReader.EndSubItem(token, reader);
					((ICollection<KeyValuePair<string, CupNodeStatus>>)target).Add(entry);
				}
				while (reader.TryReadFieldHeader(fieldNumber));
				Dictionary<string, CupNodeStatus> dictionary8 = (((object)dictionary7 != cupNodeStatuses) ? cupNodeStatuses : null);
				if (dictionary8 != null) {
					value.CupNodeStatuses = dictionary8;
				}
				continue;
			}
			if (field == 24) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.Platform = text;
				}
				continue;
			}
			if (field == 25) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				value.MedalsWon = reader.ReadInt32();
				continue;
			}
			if (field == 26) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				value.DriverPoints = reader.ReadSingle();
				continue;
			}
			if (field == 27) {
				if (value == null) {
					CareerData instance = new CareerData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				value.DriverRanking = reader.ReadInt32();
				continue;
			}
			// Unknown numbers, including 4, which Write never emits, still create the instance and
			// are then skipped whole by SkipField.
			if (value == null) {
				CareerData instance = new CareerData();
				ProtoReader.NoteObject(instance, reader);
				value = instance;
			}
			reader.SkipField();
		}
		// An empty message, where ReadFieldHeader returns 0 at once, still produces a new
		// registered CareerData when value is null; Read never returns null.
		if (value == null) {
			CareerData instance = new CareerData();
			ProtoReader.NoteObject(instance, reader);
			value = instance;
		}
		return value;
	}

	/// <summary>
	/// Writes Data unpacked, as one field 1 varint per int, and emits nothing for a null or empty
	/// list. value must not be null. A negative int written by WriteInt32 takes ten bytes as a
	/// standard varint.
	/// </summary>
	private static void Write(TrackSurfaceData value, ProtoWriter writer) {
		if (value.GetType() != typeof(TrackSurfaceData)) {
			ThrowUnexpectedSubtype(typeof(TrackSurfaceData), value.GetType());
		}
		List<int> items = value.Data;
		if (items != null) {
            foreach (int item in items)
            {
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteInt32(item, writer);
			}

		}
	}

	/// <summary>
	/// Accepts field 1 in both packed and unpacked form, so it reads this class's unpacked output
	/// as well as packed input. Other field numbers are skipped, and a null value is replaced by a
	/// new registered instance.
	/// </summary>
	private static TrackSurfaceData Read(TrackSurfaceData value, ProtoReader reader) {
		int field;
		while ((field = reader.ReadFieldHeader()) > 0) {
			if (field == 1) {
				if (value == null) {
					TrackSurfaceData instance = new TrackSurfaceData();
					ProtoReader.NoteObject(instance, reader);
					value = instance;
				}
				List<int> data = value.Data;
				List<int> list = data;
				if (data == null) {
					data = new List<int>();
				}
				// A wire type other than String means unpacked form: one varint per header,
				// consumed while the next header is still field 1.
				if (reader.WireType != WireType.String) {
					int fieldNumber = reader.FieldNumber;
					do {
						data.Add(reader.ReadInt32());
					}
					while (reader.TryReadFieldHeader(fieldNumber));
				} else {
					// The String wire type means packed form: a single length-delimited block of
					// varints. For example, a length of 3 followed by the bytes 01 02 03 adds 1, 2
					// and 3 in one pass.
					SubItemToken token = ProtoReader.StartSubItem(reader);
					// HasSubValue returns false once the block's declared length has been
					// consumed, which ends the loop before EndSubItem closes the block.
					while (ProtoReader.HasSubValue(WireType.Variant, reader)) {
						data.Add(reader.ReadInt32());
					}
					ProtoReader.EndSubItem(token, reader);
				}
				// The new list is assigned only if one was created; an existing Data list has
				// already been appended to in place.
				List<int> list2 = (((object)list != data) ? data : null);
				if (list2 != null) {
					value.Data = list2;
				}
				continue;
			}
			if (value == null) {
				TrackSurfaceData instance = new TrackSurfaceData();
				ProtoReader.NoteObject(instance, reader);
				value = instance;
			}
			reader.SkipField();
		}
		// An empty message with a null value yields a new, empty, registered TrackSurfaceData
		// rather than null.
		if (value == null) {
			TrackSurfaceData instance = new TrackSurfaceData();
			ProtoReader.NoteObject(instance, reader);
			value = instance;
		}
		return value;
	}
}
