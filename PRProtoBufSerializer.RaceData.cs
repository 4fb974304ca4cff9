/*
 * Converts race records, their ghost capture data and three-float vectors to and from the protobuf
 * wire format, using protobuf-net's low-level ProtoWriter and ProtoReader. Each Write emits only
 * properties that differ from a default, under fixed field numbers, and each Read loops over field
 * headers, dispatches on the number and skips unknown fields. Nested messages are framed by
 * StartSubItem/EndSubItem token pairs, and the RaceData routines hand off to the GhostCaptureData
 * and Lap routines, which in turn hand off to GhostCaptureFrame. Every Read creates its target
 * only when it sees the first field, registers it with NoteObject, and returns a fresh empty
 * object for a message with no fields.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed partial class PRProtoBufSerializer : TypeModel
{
	/// <summary>
	/// Fields 1, 2 and 3 fill X, Y and Z as 32-bit floats. A caller-supplied vector is updated in
	/// place, so a message holding only field 2 changes Y and leaves the caller's X and Z as they
	/// were.
	/// </summary>
	private static Data_Vector3 Read(Data_Vector3 vector, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			// The target is created lazily inside the loop so that a non-null argument is merged
			// into rather than replaced. A new instance is noted with the reader before any of its
			// fields are set.
			if (vector == null)
			{
				vector = new Data_Vector3();
				ProtoReader.NoteObject(vector, reader);
			}
			if (field == 1)
			{
				vector.X = reader.ReadSingle();
				continue;
			}
			if (field == 2)
			{
				vector.Y = reader.ReadSingle();
				continue;
			}
			if (field == 3)
			{
				vector.Z = reader.ReadSingle();
				continue;
			}
			reader.SkipField();
		}
		// A zero-length message never enters the loop, so this still gives the caller a non-null
		// object.
		if (vector == null)
		{
			vector = new Data_Vector3();
			ProtoReader.NoteObject(vector, reader);
		}
		return vector;
	}

	private static void Write(GhostCaptureFrame frame, ProtoWriter writer)
	{
		// Subclasses are rejected outright because only GhostCaptureFrame's own fields would be
		// written, and their extra state would be lost silently.
		if (frame.GetType() != typeof(GhostCaptureFrame))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GhostCaptureFrame), frame.GetType());
		}
		List<int> positionRotationShadowPositionRotation = frame.PositionRotationShadowPositionRotation;
		if (positionRotationShadowPositionRotation != null)
		{
			// This writes a packed list: one length-delimited field 1 whose payload is the bare
			// varints. SetPackedField makes the per-item headers inside emit nothing. A non-null
			// empty list still produces a zero-length field 1, so the reader rebuilds an empty
			// list rather than leaving the property null.
			ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
			SubItemToken subItemToken = ProtoWriter.StartSubItem(positionRotationShadowPositionRotation, writer);
			ProtoWriter.SetPackedField(1, writer);
			foreach (int value in positionRotationShadowPositionRotation)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteInt32(value, writer);
			}
			ProtoWriter.EndSubItem(subItemToken, writer);
		}
		RaceEvent frameEvent = frame.FrameEvent;
		// The zero value is the default and is not written at all. Values 1 to 5 go out as
		// varints. Any other value throws after the field header has been written.
		if (frameEvent != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
			int eventValue = (int)frameEvent;
			if (eventValue >= 0 && eventValue <= 5)
			{
				ProtoWriter.WriteInt32(eventValue, writer);
			}
			else
			{
				ProtoWriter.ThrowEnumException(writer, frameEvent);
			}
		}
		bool isKeyframe = frame.IsKeyframe;
		// False is the default, so only true is written.
		if (isKeyframe)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(isKeyframe, writer);
		}
	}

	private static GhostCaptureFrame Read(GhostCaptureFrame frame, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (frame == null)
			{
				frame = new GhostCaptureFrame();
				ProtoReader.NoteObject(frame, reader);
			}
			if (field == 1)
			{
				List<int> existing = frame.PositionRotationShadowPositionRotation;
				// Incoming values are appended to a list the object already holds. The property is
				// reassigned only when a new list had to be created.
				List<int> values = existing ?? new List<int>();
				// Both encodings are accepted: a packed blob, or a run of separate varint fields.
				// TryReadFieldHeader consumes the next header only when it carries the same
				// number, so a run like 1,1,1 is read in one pass.
				if (reader.WireType == WireType.String)
				{
					SubItemToken subItemToken = ProtoReader.StartSubItem(reader);
					while (ProtoReader.HasSubValue(WireType.Variant, reader))
					{
						values.Add(reader.ReadInt32());
					}
					ProtoReader.EndSubItem(subItemToken, reader);
				}
				else
				{
					int fieldNumber = reader.FieldNumber;
					do
					{
						values.Add(reader.ReadInt32());
					}
					while (reader.TryReadFieldHeader(fieldNumber));
				}
				if (existing != values)
				{
					frame.PositionRotationShadowPositionRotation = values;
				}
				continue;
			}
			if (field == 2)
			{
				int eventValue = reader.ReadInt32();
				// This is the same 0 to 5 range that Write allows, so any value Write emits reads
				// back, and anything else aborts the read.
				if (eventValue < 0 || eventValue > 5)
				{
					reader.ThrowEnumException(typeof(RaceEvent), eventValue);
				}
				frame.FrameEvent = (RaceEvent)eventValue;
				continue;
			}
			if (field == 3)
			{
				frame.IsKeyframe = reader.ReadBoolean();
				continue;
			}
			reader.SkipField();
		}
		if (frame == null)
		{
			frame = new GhostCaptureFrame();
			ProtoReader.NoteObject(frame, reader);
		}
		return frame;
	}

	/// <summary>
	/// CaptureInterval and PrecisionFactor are written only when non-zero. Each frame goes out as
	/// its own length-delimited field 2, in list order.
	/// </summary>
	private static void Write(GhostCaptureData captureData, ProtoWriter writer)
	{
		if (captureData.GetType() != typeof(GhostCaptureData))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GhostCaptureData), captureData.GetType());
		}
		int captureInterval = captureData.CaptureInterval;
		if (captureInterval != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(captureInterval, writer);
		}
		List<GhostCaptureFrame> data = captureData.Data;
		if (data != null)
		{
			foreach (GhostCaptureFrame frame in data)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				SubItemToken subItemToken = ProtoWriter.StartSubItem(frame, writer);
				// The frame body is written between the tokens, and EndSubItem fills in the length
				// prefix for that frame.
				Write(frame, writer);
				ProtoWriter.EndSubItem(subItemToken, writer);
			}
		}
		int precisionFactor = captureData.PrecisionFactor;
		if (precisionFactor != 0)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteInt32(precisionFactor, writer);
		}
	}

	private static GhostCaptureData Read(GhostCaptureData captureData, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (captureData == null)
			{
				captureData = new GhostCaptureData();
				ProtoReader.NoteObject(captureData, reader);
			}
			if (field == 1)
			{
				captureData.CaptureInterval = reader.ReadInt32();
				continue;
			}
			if (field == 2)
			{
				List<GhostCaptureFrame> existing = captureData.Data;
				List<GhostCaptureFrame> frames = existing ?? new List<GhostCaptureFrame>();
				int fieldNumber = reader.FieldNumber;
				// This is a do-while because the first field-2 header has already been read. A
				// later, non-adjacent field 2 re-enters this branch and appends to the same list.
				do
				{
					SubItemToken subItemToken = ProtoReader.StartSubItem(reader);
					// Passing default makes every frame a new instance instead of merging it into
					// an earlier one.
					GhostCaptureFrame frame = Read(default(GhostCaptureFrame), reader);
					ProtoReader.EndSubItem(subItemToken, reader);
					frames.Add(frame);
				}
				while (reader.TryReadFieldHeader(fieldNumber));
				if (existing != frames)
				{
					captureData.Data = frames;
				}
				continue;
			}
			if (field == 3)
			{
				captureData.PrecisionFactor = reader.ReadInt32();
				continue;
			}
			reader.SkipField();
		}
		if (captureData == null)
		{
			captureData = new GhostCaptureData();
			ProtoReader.NoteObject(captureData, reader);
		}
		return captureData;
	}

	/// <summary>
	/// Fields 1 to 15 are written in ascending order. Numeric fields are skipped at their default,
	/// strings and lists are skipped when null, and sub-messages are framed with the shared
	/// subItemToken.
	/// </summary>
	private static void Write(RaceData race, ProtoWriter writer)
	{
		if (race.GetType() != typeof(RaceData))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(RaceData), race.GetType());
		}
		int maxLapCount = race.MaxLapCount;
		if (maxLapCount != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(maxLapCount, writer);
		}
		int position = race.Position;
		if (position != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
			ProtoWriter.WriteInt32(position, writer);
		}
		SubItemToken subItemToken;
		List<Lap> laps = race.Laps;
		if (laps != null)
		{
			foreach (Lap lap in laps)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
				subItemToken = ProtoWriter.StartSubItem(lap, writer);
				Write(lap, writer);
				ProtoWriter.EndSubItem(subItemToken, writer);
			}
		}
		float raceTime = race.RaceTime;
		// Floats use Fixed32, four bytes each. A RaceTime of exactly 0 is omitted.
		if (raceTime != 0f)
		{
			ProtoWriter.WriteFieldHeader(4, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(raceTime, writer);
		}
		string name = race.Name;
		// Only null is omitted, so an empty string is still written and read back as empty.
		if (name != null)
		{
			ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
			ProtoWriter.WriteString(name, writer);
		}
		string trackId = race.TrackId;
		if (trackId != null)
		{
			ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
			ProtoWriter.WriteString(trackId, writer);
		}
		string raceId = race.RaceId;
		if (raceId != null)
		{
			ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
			ProtoWriter.WriteString(raceId, writer);
		}
		string playerId = race.PlayerId;
		if (playerId != null)
		{
			ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
			ProtoWriter.WriteString(playerId, writer);
		}
		float playerRating = race.PlayerRating;
		// PlayerRating is omitted at -1, not 0, so a rating of 0 is written. When the field is
		// absent, Read leaves the property at whatever the target object already holds.
		if (playerRating != -1f)
		{
			ProtoWriter.WriteFieldHeader(9, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(playerRating, writer);
		}
		GhostCaptureData captureData = race.CaptureData;
		if (captureData != null)
		{
			ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
			subItemToken = ProtoWriter.StartSubItem(captureData, writer);
			Write(captureData, writer);
			ProtoWriter.EndSubItem(subItemToken, writer);
		}
		string playerName = race.PlayerName;
		if (playerName != null)
		{
			ProtoWriter.WriteFieldHeader(11, WireType.String, writer);
			ProtoWriter.WriteString(playerName, writer);
		}
		string flag = race.Flag;
		if (flag != null)
		{
			ProtoWriter.WriteFieldHeader(12, WireType.String, writer);
			ProtoWriter.WriteString(flag, writer);
		}
		RaceResult raceResult = race.RaceResult;
		// Only 1 and 2 are written, because 0 is the default and any value outside 0 to 2 throws.
		if (raceResult != 0)
		{
			ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer);
			int resultValue = (int)raceResult;
			if (resultValue >= 0 && resultValue <= 2)
			{
				ProtoWriter.WriteInt32(resultValue, writer);
			}
			else
			{
				ProtoWriter.ThrowEnumException(writer, raceResult);
			}
		}
		List<float> checkpointTimes = race.CheckpointTimes;
		if (checkpointTimes != null)
		{
			// Checkpoint times are written unpacked, as one Fixed32 field 14 per value. An empty
			// list therefore writes nothing and reads back as null or as the existing list, unlike
			// the packed frame list.
			foreach (float checkpointTime in checkpointTimes)
			{
				ProtoWriter.WriteFieldHeader(14, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(checkpointTime, writer);
			}
		}
		bool isOfficial = race.IsOfficial;
		if (isOfficial)
		{
			ProtoWriter.WriteFieldHeader(15, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(isOfficial, writer);
		}
	}

	/// <summary>
	/// Fields map one-to-one onto Write's numbering. Lists append to existing contents, and the
	/// nested capture data merges into the object already present.
	/// </summary>
	private static RaceData Read(RaceData race, ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (race == null)
			{
				race = new RaceData();
				ProtoReader.NoteObject(race, reader);
			}
			if (field == 1)
			{
				race.MaxLapCount = reader.ReadInt32();
				continue;
			}
			if (field == 2)
			{
				race.Position = reader.ReadInt32();
				continue;
			}
			if (field == 3)
			{
				List<Lap> existing = race.Laps;
				List<Lap> laps = existing ?? new List<Lap>();
				int fieldNumber = reader.FieldNumber;
				do
				{
					SubItemToken subItemToken = ProtoReader.StartSubItem(reader);
					// Each lap starts from a fresh instance, as with the frames read in
					// GhostCaptureData.
					Lap lap = Read(default(Lap), reader);
					ProtoReader.EndSubItem(subItemToken, reader);
					laps.Add(lap);
				}
				while (reader.TryReadFieldHeader(fieldNumber));
				if (existing != laps)
				{
					race.Laps = laps;
				}
				continue;
			}
			if (field == 4)
			{
				race.RaceTime = reader.ReadSingle();
				continue;
			}
			if (field == 5)
			{
				// Strings are assigned only when non-null, so a property keeps its current value
				// if the reader yields no string.
				string text = reader.ReadString();
				if (text != null)
				{
					race.Name = text;
				}
				continue;
			}
			if (field == 6)
			{
				string text = reader.ReadString();
				if (text != null)
				{
					race.TrackId = text;
				}
				continue;
			}
			if (field == 7)
			{
				string text = reader.ReadString();
				if (text != null)
				{
					race.RaceId = text;
				}
				continue;
			}
			if (field == 8)
			{
				string text = reader.ReadString();
				if (text != null)
				{
					race.PlayerId = text;
				}
				continue;
			}
			if (field == 9)
			{
				race.PlayerRating = reader.ReadSingle();
				continue;
			}
			if (field == 10)
			{
				GhostCaptureData existingCapture = race.CaptureData;
				SubItemToken subItemToken = ProtoReader.StartSubItem(reader);
				// The existing capture object is passed in, so its fields are updated in place,
				// and repeated field-10 entries merge into one object instead of replacing it.
				GhostCaptureData captureData = Read(existingCapture, reader);
				ProtoReader.EndSubItem(subItemToken, reader);
				if (captureData != null)
				{
					race.CaptureData = captureData;
				}
				continue;
			}
			if (field == 11)
			{
				string text = reader.ReadString();
				if (text != null)
				{
					race.PlayerName = text;
				}
				continue;
			}
			if (field == 12)
			{
				string text = reader.ReadString();
				if (text != null)
				{
					race.Flag = text;
				}
				continue;
			}
			if (field == 13)
			{
				int resultValue = reader.ReadInt32();
				if (resultValue < 0 || resultValue > 2)
				{
					reader.ThrowEnumException(typeof(RaceResult), resultValue);
				}
				race.RaceResult = (RaceResult)resultValue;
				continue;
			}
			if (field == 14)
			{
				List<float> existing = race.CheckpointTimes;
				List<float> checkpointTimes = existing ?? new List<float>();
				// A length-delimited header means a packed blob of four-byte floats. Otherwise
				// consecutive Fixed32 field-14 entries are read in one pass, which matches what
				// Write emits.
				if (reader.WireType == WireType.String)
				{
					SubItemToken subItemToken = ProtoReader.StartSubItem(reader);
					while (ProtoReader.HasSubValue(WireType.Fixed32, reader))
					{
						checkpointTimes.Add(reader.ReadSingle());
					}
					ProtoReader.EndSubItem(subItemToken, reader);
				}
				else
				{
					int fieldNumber = reader.FieldNumber;
					do
					{
						checkpointTimes.Add(reader.ReadSingle());
					}
					while (reader.TryReadFieldHeader(fieldNumber));
				}
				if (existing != checkpointTimes)
				{
					race.CheckpointTimes = checkpointTimes;
				}
				continue;
			}
			if (field == 15)
			{
				race.IsOfficial = reader.ReadBoolean();
				continue;
			}
			reader.SkipField();
		}
		// A race message with no fields still returns a new, noted RaceData.
		if (race == null)
		{
			race = new RaceData();
			ProtoReader.NoteObject(race, reader);
		}
		return race;
	}
}
