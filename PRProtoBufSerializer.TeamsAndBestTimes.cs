/*
 * Converts tournament, team, cup and best-time records to and from the protobuf wire format
 * through static Write and Read overloads on the serializer model. Each Write first checks that
 * the object is exactly the declared type. It then emits numbered fields in ascending order and
 * leaves out null strings, null lists and zero numbers. Each Read walks field headers until the
 * current message ends, creates the object lazily on the first field, and fills properties by
 * field number. Nested records and list entries are framed by matched StartSubItem/EndSubItem
 * calls, and the overloads call one another for the nested types.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

	
public sealed partial class PRProtoBufSerializer: ProtoBuf.Meta.TypeModel {
	/// <summary>
	/// Builds or fills a TournamentSaved from the current message. Passing null gets a fresh
	/// object, and passing an instance merges the stream into it.
	/// </summary>
	static TournamentSaved Read(TournamentSaved value, ProtoReader reader) {
		int field;
		// ReadFieldHeader returns 0 at the end of the enclosing sub-item or stream, which ends the
		// loop. Each branch below must consume exactly its field's payload, or the next header
		// would be misread.
		while ((field = reader.ReadFieldHeader()) > 0) {
			SubItemToken token;
			if (field == 1) {
				// The object is created on the first field seen. NoteObject registers it with the
				// reader before any nested content is read, so reference tracking can resolve it.
				// This same block repeats in every branch.
				if (value == null) {
					TournamentSaved created = new TournamentSaved();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				// The existing TournamentData is passed in, so the nested message merges into it
				// instead of replacing it. The property is reassigned only when the nested Read
				// returns an object, which covers a property that started out null.
				TournamentData tournamentData = value.TournamentData;
				// StartSubItem reads the length prefix and limits the reader to that nested
				// message. EndSubItem must follow, even for an empty message, to restore the outer
				// limit.
				token = ProtoReader.StartSubItem(reader);
				TournamentData readData = Read(tournamentData, reader);
				ProtoReader.EndSubItem(token, reader);
				if (readData != null) {
					value.TournamentData = readData;
					continue;
				}
				continue;
			} else {
				List<TournamentParticipant> participantStates;
				List<TournamentParticipant> originalStates;
				if (field == 2) {
					if (value == null) {
						TournamentSaved created = new TournamentSaved();
						ProtoReader.NoteObject(created, reader);
						value = created;
					}
					// Repeated entries are appended to the current list. Reading into an object
					// whose ParticipantStates already holds items keeps those items and adds the
					// new ones after them.
					participantStates = value.ParticipantStates;
					originalStates = participantStates;
					if (participantStates == null) {
						participantStates = new List<TournamentParticipant>();
					}
					// The do/while consumes a run of consecutive entries that share this field
					// number. For example, three participants in a row produce three Read calls
					// here. TryReadFieldHeader stops at the first header with another number and
					// leaves that header for the outer loop.
					int fieldNumber = reader.FieldNumber;
					do {
						List<TournamentParticipant> target = participantStates;
						token = ProtoReader.StartSubItem(reader);
						// Null is passed, so each element is a new participant and never a merge
						// into an earlier element.
						TournamentParticipant tournamentParticipant = Read((TournamentParticipant)null, reader);
						ProtoReader.EndSubItem(token, reader);
						target.Add(tournamentParticipant);
					} while (reader.TryReadFieldHeader(fieldNumber));
					// The list is written back only when it was created above; a list the property
					// already held was filled in place. If field 2 appears again later in the
					// stream, not adjacent, this branch runs again and appends to the list that is
					// now stored.
					List<TournamentParticipant> result = (!(originalStates == participantStates)) ? participantStates : null;
					if (result != null) {
						value.ParticipantStates = result;
						continue;
					}
					continue;
				} else if (field == 3) {
					if (value == null) {
						TournamentSaved created = new TournamentSaved();
						ProtoReader.NoteObject(created, reader);
						value = created;
					}
					// Same append-and-write-back rule as field 2, with each entry read as a full
					// TournamentData message.
					List<TournamentData> participants = value.Participants;
					List<TournamentData> originalParticipants = participants;
					if (participants == null) {
						participants = new List<TournamentData>();
					}
					int fieldNumber = reader.FieldNumber;
					do {
						List<TournamentData> target = participants;
						token = ProtoReader.StartSubItem(reader);
						TournamentData tournamentData2 = Read((TournamentData)null, reader);
						ProtoReader.EndSubItem(token, reader);
						target.Add(tournamentData2);
					} while (reader.TryReadFieldHeader(fieldNumber));
					List<TournamentData> result = (!(originalParticipants == participants)) ? participants : null;
					if (result != null) {
						value.Participants = result;
						continue;
					}
					continue;
				} else if (field == 4) {
					if (value == null) {
						TournamentSaved created = new TournamentSaved();
						ProtoReader.NoteObject(created, reader);
						value = created;
					}
					// A later field 4 in the same message overwrites this value, so the last one
					// in the stream wins.
					value.IsParticipantsReady = reader.ReadBoolean();
					continue;
				} else if (field == 5) {
					if (value == null) {
						TournamentSaved created = new TournamentSaved();
						ProtoReader.NoteObject(created, reader);
						value = created;
					}
					List<int> warmUps = value.WarmUpsAvailable;
					List<int> originalWarmUps = warmUps;
					if (warmUps == null) {
						warmUps = new List<int>();
					}
					// Integer lists may arrive unpacked, with one varint per header, or packed, as
					// one length-delimited block; the wire type tells them apart. For
					// WarmUpsAvailable [1, 2], unpacked is header 40 then 1, then header 40 then
					// 2. Packed is header 42, length 2, then the bytes 1 and 2.
					if (reader.WireType != WireType.String) {
						int fieldNumber = reader.FieldNumber;
						do {
							warmUps.Add(reader.ReadInt32());
						} while (reader.TryReadFieldHeader(fieldNumber));
					} else {
						SubItemToken packedToken = ProtoReader.StartSubItem(reader);
						// HasSubValue reports whether bytes remain inside the packed block, so
						// varints are read until the block length is used up. An empty block adds
						// nothing, but the list is still created if it was null.
						while (ProtoReader.HasSubValue(WireType.Variant, reader)) {
							warmUps.Add(reader.ReadInt32());
						}
						ProtoReader.EndSubItem(packedToken, reader);
					}
					// As with the other lists, the property is assigned only when the list was
					// created here.
					List<int> result = (!(originalWarmUps == warmUps)) ? warmUps : null;
					if (result != null) {
						value.WarmUpsAvailable = result;
						continue;
					}
					continue;
				} else {
					// An unknown field number still creates the object. SkipField then discards
					// the payload according to its wire type, so data carrying fields this code
					// does not know can still be read.
					if (value == null) {
						TournamentSaved created = new TournamentSaved();
						ProtoReader.NoteObject(created, reader);
						value = created;
					}
					reader.SkipField();
					continue;
				}
			}
		}
		// This is reached when the message had no fields at all. Creating an object here means
		// callers never get null back.
		if (value == null) {
			TournamentSaved created = new TournamentSaved();
			ProtoReader.NoteObject(created, reader);
			value = created;
		}
		return value;
	}

	/// <summary>
	/// Writes a participant as fields 1 to 5. A subclass instance is rejected with an exception,
	/// because only the exact type's fields are written. Null strings and zero integers are left
	/// out, so after reading, those properties keep whatever a new TournamentParticipant starts
	/// with.
	/// </summary>
	static void Write(TournamentParticipant value, ProtoWriter writer) {
		if (((object)value).GetType() != typeof(TournamentParticipant)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(TournamentParticipant), ((object)value).GetType());
		}
		string id = value.Id;
		if (id != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(id, writer);
		}
		string name = value.Name;
		if (name != null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
			ProtoWriter.WriteString(name, writer);
		}
		string flag = value.Flag;
		if (flag != null) {
			ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
			ProtoWriter.WriteString(flag, writer);
		}
		// Int32 values go out as varints. A score of 100 encodes as the single byte 100, while any
		// negative value takes ten bytes because it is sign-extended to 64 bits.
		int cumulativeScore = value.CumulativeScore;
		if (cumulativeScore != 0) {
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
			ProtoWriter.WriteInt32(cumulativeScore, writer);
		}
		int latestRacePoints = value.LatestRacePoints;
		if (latestRacePoints != 0) {
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
			ProtoWriter.WriteInt32(latestRacePoints, writer);
		}
	}

	/// <summary>
	/// Mirror of the Write above: field numbers 1 to 5 map back to the same properties. Fields may
	/// arrive in any order, and a field seen twice keeps the last value.
	/// </summary>
	static TournamentParticipant Read(TournamentParticipant value, ProtoReader reader) {
		int field;
		while ((field = reader.ReadFieldHeader()) > 0) {
			if (field == 1) {
				if (value == null) {
					TournamentParticipant created = new TournamentParticipant();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				// The null check leaves Id unchanged when ReadString yields no string.
				string text = reader.ReadString();
				if (text != null) {
					value.Id = text;
					continue;
				}
				continue;
			} else if (field == 2) {
				if (value == null) {
					TournamentParticipant created = new TournamentParticipant();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.Name = text;
					continue;
				}
				continue;
			} else if (field == 3) {
				if (value == null) {
					TournamentParticipant created = new TournamentParticipant();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.Flag = text;
					continue;
				}
				continue;
			} else if (field == 4) {
				if (value == null) {
					TournamentParticipant created = new TournamentParticipant();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				value.CumulativeScore = reader.ReadInt32();
				continue;
			} else if (field == 5) {
				if (value == null) {
					TournamentParticipant created = new TournamentParticipant();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				value.LatestRacePoints = reader.ReadInt32();
				continue;
			} else {
				if (value == null) {
					TournamentParticipant created = new TournamentParticipant();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				reader.SkipField();
				continue;
			}
		}
		// The same empty-message rule as the other Read overloads applies, so a non-null
		// participant is returned either way.
		if (value == null) {
			TournamentParticipant created = new TournamentParticipant();
			ProtoReader.NoteObject(created, reader);
			value = created;
		}
		return value;
	}

	/// <summary>
	/// Writes a team member as fields 1 to 4, with the same exact-type check. Null strings and a
	/// TeamXP of 0 are left out.
	/// </summary>
	static void Write(TeamMember value, ProtoWriter writer) {
		if (((object)value).GetType() != typeof(TeamMember)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(TeamMember), ((object)value).GetType());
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
		string flag = value.Flag;
		if (flag != null) {
			ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
			ProtoWriter.WriteString(flag, writer);
		}
		int teamXP = value.TeamXP;
		if (teamXP != 0) {
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
			ProtoWriter.WriteInt32(teamXP, writer);
		}
	}

	/// <summary>
	/// Reads the four TeamMember fields. Each header is dispatched on its number alone, so field
	/// order on the wire does not matter.
	/// </summary>
	static TeamMember Read(TeamMember value, ProtoReader reader) {
		int field;
		while ((field = reader.ReadFieldHeader()) > 0) {
			if (field == 1) {
				if (value == null) {
					TeamMember created = new TeamMember();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.PlayerId = text;
					continue;
				}
				continue;
			} else if (field == 2) {
				if (value == null) {
					TeamMember created = new TeamMember();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.PlayerName = text;
					continue;
				}
				continue;
			} else if (field == 3) {
				if (value == null) {
					TeamMember created = new TeamMember();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.Flag = text;
					continue;
				}
				continue;
			} else if (field == 4) {
				if (value == null) {
					TeamMember created = new TeamMember();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				value.TeamXP = reader.ReadInt32();
				continue;
			} else {
				if (value == null) {
					TeamMember created = new TeamMember();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				reader.SkipField();
				continue;
			}
		}
		if (value == null) {
			TeamMember created = new TeamMember();
			ProtoReader.NoteObject(created, reader);
			value = created;
		}
		return value;
	}

	/// <summary>
	/// Writes a cup as id, name and level. It then writes one sub-message per CupEvents entry and
	/// one per map decoration.
	/// </summary>
	static void Write(TeamCupData value, ProtoWriter writer) {
		if (((object)value).GetType() != typeof(TeamCupData)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(TeamCupData), ((object)value).GetType());
		}
		string teamCupId = value.TeamCupId;
		if (teamCupId != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(teamCupId, writer);
		}
		string teamCupName = value.TeamCupName;
		if (teamCupName != null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
			ProtoWriter.WriteString(teamCupName, writer);
		}
		int level = value.Level;
		if (level != 0) {
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteInt32(level, writer);
		}
		// Each dictionary entry becomes its own field 4 sub-message holding the key and value,
		// written by the KeyValuePair overload in the dictionary's enumeration order. A null
		// dictionary and an empty one both write nothing, so the two cannot be told apart after
		// reading.
		Dictionary<string, TournamentParameters> cupEvents = value.CupEvents;
		if (cupEvents != null) {
			foreach (KeyValuePair<string, TournamentParameters> totalValue in cupEvents) {
				ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
				// Null is passed as the instance because a KeyValuePair is a struct with no object
				// identity to track, unlike the list items below.
				SubItemToken token = ProtoWriter.StartSubItem(null, writer);
				Write(totalValue, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
		}
		List<CareerMapDecoration> mapDecorations = value.MapDecorations;
		// Returning early here is equivalent to skipping the loop, because MapDecorations is the
		// last field written.
		if (mapDecorations == null) {
			return;
		}
		foreach (CareerMapDecoration item in mapDecorations) {
			ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
			// The item is handed to StartSubItem, and the nested Write fills the sub-message
			// before EndSubItem closes it with its length.
			SubItemToken itemToken = ProtoWriter.StartSubItem(item, writer);
			Write(item, writer);
			ProtoWriter.EndSubItem(itemToken, writer);
		}
	}

	/// <summary>
	/// Rebuilds a TeamCupData, merging into the given instance when one is passed. The dictionary
	/// and list fields follow the same create-if-null, append and write-back rule as the other Read
	/// overloads.
	/// </summary>
	static TeamCupData Read(TeamCupData value, ProtoReader reader) {
		int field;
		while ((field = reader.ReadFieldHeader()) > 0) {
			if (field == 1) {
				if (value == null) {
					TeamCupData created = new TeamCupData();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.TeamCupId = text;
					continue;
				}
				continue;
			} else if (field == 2) {
				if (value == null) {
					TeamCupData created = new TeamCupData();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.TeamCupName = text;
					continue;
				}
				continue;
			} else if (field == 3) {
				if (value == null) {
					TeamCupData created = new TeamCupData();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				value.Level = reader.ReadInt32();
				continue;
			} else if (field == 4) {
				if (value == null) {
					TeamCupData created = new TeamCupData();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				// Each entry is read as a key/value sub-message, starting from a default pair, and
				// then added through ICollection.Add. On a Dictionary this behaves like Add(key,
				// value): a key already present throws instead of overwriting, whether it came
				// from an earlier entry in the stream or from the existing dictionary.
				Dictionary<string, TournamentParameters> tentative = value.CupEvents;
				Dictionary<string, TournamentParameters> tcD = tentative;
				if (tentative == null) {
					tentative = new Dictionary<string, TournamentParameters>();
				}
				int fieldNumber = reader.FieldNumber;
				do {
					Dictionary<string, TournamentParameters> target = tentative;
					KeyValuePair<string, TournamentParameters> emptyPair = default(KeyValuePair<string, TournamentParameters>);
					KeyValuePair<string, TournamentParameters> totalValue = emptyPair;
					SubItemToken tc2 = ProtoReader.StartSubItem(reader);
					KeyValuePair<string, TournamentParameters> item = Read(totalValue, reader);
					ProtoReader.EndSubItem(tc2, reader);
					((ICollection<KeyValuePair<string, TournamentParameters>>)target).Add(item);
				} while (reader.TryReadFieldHeader(fieldNumber));
				// The dictionary is assigned back only when it was created here, as with the
				// lists.
				Dictionary<string, TournamentParameters> result = (!(tcD == tentative)) ? tentative : null;
				if (result != null) {
					value.CupEvents = result;
					continue;
				}
				continue;
			} else if (field == 5) {
				if (value == null) {
					TeamCupData created = new TeamCupData();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				List<CareerMapDecoration> tentative2 = value.MapDecorations;
				List<CareerMapDecoration> original = tentative2;
				if (tentative2 == null) {
					tentative2 = new List<CareerMapDecoration>();
				}
				int fieldNumber = reader.FieldNumber;
				do {
					List<CareerMapDecoration> target = tentative2;
					var subItemToken = ProtoReader.StartSubItem(reader);
					CareerMapDecoration item = Read((CareerMapDecoration)null, reader);
					ProtoReader.EndSubItem(subItemToken, reader);
					target.Add(item);
				} while (reader.TryReadFieldHeader(fieldNumber));
				// ReferenceEquals gives the same identity test as the == used for the other lists,
				// since List does not overload ==.
				List<CareerMapDecoration> result = (!(object.ReferenceEquals(original, tentative2))) ? tentative2 : null;
				if (result != null) {
					value.MapDecorations = result;
					continue;
				}
				continue;
			} else {
				if (value == null) {
					TeamCupData created = new TeamCupData();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				reader.SkipField();
				continue;
			}
		}
		if (value == null) {
			TeamCupData created = new TeamCupData();
			ProtoReader.NoteObject(created, reader);
			value = created;
		}
		return value;
	}

	/// <summary>
	/// Writes the race id, then each Top3 entry as field 2, each TheRest entry as field 3, and
	/// finally TheRestRangeStart. Both lists hold the same item type and are kept apart only by
	/// their field numbers.
	/// </summary>
	static void Write(BestRaceTimes value, ProtoWriter writer) {
		if (((object)value).GetType() != typeof(BestRaceTimes)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(BestRaceTimes), ((object)value).GetType());
		}
		string raceId = value.RaceId;
		if (raceId != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(raceId, writer);
		}
		List<BestRaceTimesItem> top = value.Top3;
		if (top != null) {
			foreach (BestRaceTimesItem topItem in top) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				SubItemToken token = ProtoWriter.StartSubItem(topItem, writer);
				Write(topItem, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
		}
		List<BestRaceTimesItem> theRest = value.TheRest;
		if (theRest != null) {
			foreach (BestRaceTimesItem item in theRest) {
				ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
				SubItemToken itemToken = ProtoWriter.StartSubItem(item, writer);
				Write(item, writer);
				ProtoWriter.EndSubItem(itemToken, writer);
			}
		}
		// A value of 0 is omitted, so after reading, the property holds whatever a new
		// BestRaceTimes starts with.
		int theRestRangeStart = value.TheRestRangeStart;
		if (theRestRangeStart != 0) {
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
			ProtoWriter.WriteInt32(theRestRangeStart, writer);
		}
	}

	/// <summary>
	/// Rebuilds BestRaceTimes by routing items on field number 2 or 3, so each item comes back in
	/// the list it was written from. Entries within one list keep their stream order.
	/// </summary>
	static BestRaceTimes Read(BestRaceTimes value, ProtoReader reader) {
		int field;
		while ((field = reader.ReadFieldHeader()) > 0) {
			if (field == 1) {
				if (value == null) {
					BestRaceTimes created = new BestRaceTimes();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.RaceId = text;
					continue;
				}
				continue;
			} else if (field == 2) {
				if (value == null) {
					BestRaceTimes created = new BestRaceTimes();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				List<BestRaceTimesItem> tentative = value.Top3;
				List<BestRaceTimesItem> original = tentative;
				if (tentative == null) {
					tentative = new List<BestRaceTimesItem>();
				}
				int fieldNumber = reader.FieldNumber;
				do {
					List<BestRaceTimesItem> target = tentative;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					// Null is passed, so every ranking entry is a separate new item.
					BestRaceTimesItem item = Read((BestRaceTimesItem)null, reader);
					ProtoReader.EndSubItem(token, reader);
					target.Add(item);
				} while (reader.TryReadFieldHeader(fieldNumber));
				List<BestRaceTimesItem> result = (!(original == tentative)) ? tentative : null;
				if (result != null) {
					value.Top3 = result;
					continue;
				}
				continue;
			} else if (field == 3) {
				if (value == null) {
					BestRaceTimes created = new BestRaceTimes();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				List<BestRaceTimesItem> tentative = value.TheRest;
				List<BestRaceTimesItem> original = tentative;
				if (tentative == null) {
					tentative = new List<BestRaceTimesItem>();
				}
				int fieldNumber = reader.FieldNumber;
				do {
					List<BestRaceTimesItem> target = tentative;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					BestRaceTimesItem item = Read((BestRaceTimesItem)null, reader);
					ProtoReader.EndSubItem(token, reader);
					target.Add(item);
				} while (reader.TryReadFieldHeader(fieldNumber));
				List<BestRaceTimesItem> result = (!(original == tentative)) ? tentative : null;
				if (result != null) {
					value.TheRest = result;
					continue;
				}
				continue;
			} else if (field == 4) {
				if (value == null) {
					BestRaceTimes created = new BestRaceTimes();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				value.TheRestRangeStart = reader.ReadInt32();
				continue;
			} else {
				if (value == null) {
					BestRaceTimes created = new BestRaceTimes();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				reader.SkipField();
				continue;
			}
		}
		if (value == null) {
			BestRaceTimes created = new BestRaceTimes();
			ProtoReader.NoteObject(created, reader);
			value = created;
		}
		return value;
	}

	/// <summary>
	/// Writes one timed entry as fields 1 to 6, with the same exact-type check and the same
	/// omission of nulls and zeros.
	/// </summary>
	static void Write(BestRaceTimesItem value, ProtoWriter writer) {
		if (((object)value).GetType() != typeof(BestRaceTimesItem)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(BestRaceTimesItem), ((object)value).GetType());
		}
		string raceId = value.RaceId;
		if (raceId != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			ProtoWriter.WriteString(raceId, writer);
		}
		string playerId = value.PlayerId;
		if (playerId != null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
			ProtoWriter.WriteString(playerId, writer);
		}
		string playerName = value.PlayerName;
		if (playerName != null) {
			ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
			ProtoWriter.WriteString(playerName, writer);
		}
		string flag = value.Flag;
		if (flag != null) {
			ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
			ProtoWriter.WriteString(flag, writer);
		}
		// Time is written under wire type Fixed32 as a four-byte little-endian IEEE single, with
		// header 45 for field 5. Because -0f compares equal to 0f, a negative zero is left out
		// like zero, while NaN compares unequal and is written.
		float time = value.Time;
		if (time != 0f) {
			ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(time, writer);
		}
		int timeRanking = value.TimeRanking;
		if (timeRanking != 0) {
			ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
			ProtoWriter.WriteInt32(timeRanking, writer);
		}
	}

	/// <summary>
	/// Reads the six BestRaceTimesItem fields into a lazily created item. Unknown fields are
	/// skipped, and an empty message gives a new item.
	/// </summary>
	static BestRaceTimesItem Read(BestRaceTimesItem value, ProtoReader reader) {
		int field;
		while ((field = reader.ReadFieldHeader()) > 0) {
			if (field == 1) {
				if (value == null) {
					BestRaceTimesItem created = new BestRaceTimesItem();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.RaceId = text;
					continue;
				}
				continue;
			} else if (field == 2) {
				if (value == null) {
					BestRaceTimesItem created = new BestRaceTimesItem();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.PlayerId = text;
					continue;
				}
				continue;
			} else if (field == 3) {
				if (value == null) {
					BestRaceTimesItem created = new BestRaceTimesItem();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.PlayerName = text;
					continue;
				}
				continue;
			} else if (field == 4) {
				if (value == null) {
					BestRaceTimesItem created = new BestRaceTimesItem();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				string text = reader.ReadString();
				if (text != null) {
					value.Flag = text;
					continue;
				}
				continue;
			} else if (field == 5) {
				if (value == null) {
					BestRaceTimesItem created = new BestRaceTimesItem();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				// ReadSingle consumes the four-byte Fixed32 payload that the matching Write
				// produces.
				value.Time = reader.ReadSingle();
				continue;
			} else if (field == 6) {
				if (value == null) {
					BestRaceTimesItem created = new BestRaceTimesItem();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				// TimeRanking is stored as read, with no check against the item's position in Top3
				// or TheRest.
				value.TimeRanking = reader.ReadInt32();
				continue;
			} else {
				if (value == null) {
					BestRaceTimesItem created = new BestRaceTimesItem();
					ProtoReader.NoteObject(created, reader);
					value = created;
				}
				reader.SkipField();
				continue;
			}
		}
		if (value == null) {
			BestRaceTimesItem created = new BestRaceTimesItem();
			ProtoReader.NoteObject(created, reader);
			value = created;
		}
		return value;
	}

	/// <summary>
	/// Uses the same layout as BestRaceTimes minus the race id, so the field numbers shift down by
	/// one: Top3 is 1, TheRest is 2 and TheRestRangeStart is 3. Entries go through the
	/// SkillRankingsItem Write overload, one sub-message each.
	/// </summary>
	static void Write(SkillRankings value, ProtoWriter writer) {
		if (((object)value).GetType() != typeof(SkillRankings)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(SkillRankings), ((object)value).GetType());
		}
		List<SkillRankingsItem> top = value.Top3;
		if (top != null) {
			foreach (SkillRankingsItem topItem in top) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				SubItemToken token = ProtoWriter.StartSubItem(topItem, writer);
				Write(topItem, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
		}
		List<SkillRankingsItem> theRest = value.TheRest;
		if (theRest != null) {
			foreach (SkillRankingsItem item in theRest) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				SubItemToken itemToken = ProtoWriter.StartSubItem(item, writer);
				Write(item, writer);
				ProtoWriter.EndSubItem(itemToken, writer);
			}
		}
		// A value of 0 is omitted here as well, using varint encoding like the other integer
		// fields.
		int theRestRangeStart = value.TheRestRangeStart;
		if (theRestRangeStart != 0) {
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteInt32(theRestRangeStart, writer);
		}
	}
}
