/*
 * Hand-written protobuf-net read and write routines extend TypeModel for several game data types,
 * and each overload is chosen by the static type of its first argument. ScoringParameters and
 * DriverRankings are read field by field. Each creates the target object lazily on the first field
 * and merges into any instance passed in: scalars are overwritten and collections are appended to.
 * Repeated fields are read with a do/while that keeps consuming headers while the same field
 * number follows. Every nested message is bracketed by a StartSubItem/EndSubItem token pair. The
 * enum routines map each ResponseCode, RaceEvent and RaceResult member to a fixed wire integer and
 * back.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed partial class PRProtoBufSerializer : global::ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// Builds or updates a ScoringParameters from the reader's current message. The loop ends when
    /// ReadFieldHeader returns zero or less, at the end of the stream or sub-item. A non-null
    /// instance passed in is updated in place. A scalar field that appears twice keeps the last
    /// value read, and list and dictionary fields append to whatever collection the instance
    /// already holds.
    /// </summary>
    private static global::ScoringParameters Read(global::ScoringParameters instance, global::ProtoBuf.ProtoReader source)
    {
        int fieldNumber;
        // Each branch ends with continue, so a recognised field never reaches the SkipField
        // fallback at the bottom of the loop.
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            if (fieldNumber == 1)
            {
                // The object is created only when a field actually arrives and is registered with
                // the reader through NoteObject before any property is set. Every branch repeats
                // this guard because any field may be the first one in the message.
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                var old = instance.XpLevelLimits;
                // Reusing the existing list merges rather than replaces. For example, an instance
                // already holding [10, 20] that reads wire values 30 and 40 ends with [10, 20, 30,
                // 40].
                var list = old ?? new global::System.Collections.Generic.List<int>();
                // Two encodings of a repeated int are accepted. A length-delimited (String) wire
                // type means a packed block of varints. Anything else means unpacked, with each
                // element carrying its own header for this field.
                if (source.WireType != global::ProtoBuf.WireType.String)
                {
                    // The current field number is captured so TryReadFieldHeader consumes the next
                    // header only if it repeats this field. Otherwise the header is left for the
                    // outer loop.
                    var repeatedField = source.FieldNumber;
                    // A do/while is used because the header for the first element has already been
                    // read, so one value must be read before checking for more.
                    do list.Add(source.ReadInt32());
                    while (source.TryReadFieldHeader(repeatedField));
                }
                else
                {
                    // StartSubItem reads the packed block's length prefix and returns a token that
                    // limits the following reads to that block.
                    var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // Values are read as varints while bytes remain inside the packed block. An
                    // empty block adds nothing but still leaves a non-null list.
                    while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, source))
                    {
                        list.Add(source.ReadInt32());
                    }

                    // EndSubItem must receive the same token, and it returns the reader to the
                    // enclosing message. Skipping it would leave the reader's length limit
                    // pointing at the packed block.
                    global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                }
                // The setter runs only when a new list was created. If the property already held a
                // list, it was filled in place and reference equality skips the assignment.
                if (list != old) instance.XpLevelLimits = list;
                continue;
            }

            if (fieldNumber == 2)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // ReadSingle reads a 32-bit float, and the property takes the raw value with no
                // range check. The same pattern holds for every float field below.
                instance.PracticeXpMultiplier = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 3)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.CheckpointPositionXpFactor = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 4)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.FinishPositionXpFactor = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 5)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.NoDamageXpFactor = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 6)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearDistanceToPrice_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 7)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearDistanceToPrice_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 8)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.DistanceUnitScale = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 9)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearDistanceToReward_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 10)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearDistanceToReward_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 11)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // ReadInt32 reads a varint into an int. A negative value is accepted as is.
                instance.WelcomeBackIntervalInS = source.ReadInt32();
                continue;
            }

            if (fieldNumber == 12)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // This is also an integer field, read with ReadInt32 rather than ReadSingle, so a
                // float on the wire here would not be decoded as intended.
                instance.WelcomeBackRefillFactor = source.ReadInt32();
                continue;
            }

            if (fieldNumber == 13)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.QuadXpToRacePrice_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 14)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.QuadXpToRacePrice_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 15)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.QuadXpToRacePrice_c = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 16)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearXpToRaceRewardFactor_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 17)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearXpToRaceRewardFactor_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 18)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearXpToPracticeReward_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 19)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearXpToPracticeReward_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 20)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearLevelUpReward_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 21)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearLevelUpReward_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 22)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.QuickRacePriceExtra = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 23)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // A repeated message field has no packed form, so unlike field 1 there is no
                // wire-type branch. Every element is a length-delimited sub-message.
                var old = instance.TimeToRatingMap;
                var list = old ?? new global::System.Collections.Generic.List<global::Data_Vector3>();
                var repeatedField = source.FieldNumber;
                do
                {
                    var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // Passing a typed null selects the Data_Vector3 overload and makes it create a
                    // fresh element for each entry instead of merging into one.
                    var item = Read((global::Data_Vector3)null, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                    // Elements are appended in wire order, so the list's order matches the order
                    // the entries were encoded.
                    list.Add(item);
                }
                while (source.TryReadFieldHeader(repeatedField));
                // The list is assigned only when it was newly created here, the same rule used for
                // XpLevelLimits.
                if (list != old) instance.TimeToRatingMap = list;
                continue;
            }

            if (fieldNumber == 24)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // Each map entry arrives as its own sub-message under field 24 and is decoded into
                // a KeyValuePair<string, int> by another Read overload.
                var old = instance.RacePrices;
                var dict = old ?? new global::System.Collections.Generic.Dictionary<string, int>();
                var repeatedField = source.FieldNumber;
                do
                {
                    var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // default(KeyValuePair<string, int>) only selects the overload, because a
                    // struct cannot be null and the entry is rebuilt from the wire.
                    var item = Read(default(global::System.Collections.Generic.KeyValuePair<string, int>), source);
                    // This closes the entry's sub-item before the pair is added, so the reader is
                    // positioned at the next header when TryReadFieldHeader runs.
                    global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                    ((global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<string, int>>)dict).Add(item);
                }
                while (source.TryReadFieldHeader(repeatedField));
                // Entries go through ICollection<KeyValuePair>.Add, and on Dictionary that throws
                // ArgumentException for a key already present. A key repeated in the stream, or
                // one already in an existing dictionary, therefore aborts the read.
                if (dict != old) instance.RacePrices = dict;
                continue;
            }

            if (fieldNumber == 25)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // This follows the same entry-by-entry map reading as RacePrices, under field 25,
                // with the same behaviour for duplicate keys.
                var old = instance.PlanetPrices;
                var dict = old ?? new global::System.Collections.Generic.Dictionary<string, int>();
                var repeatedField = source.FieldNumber;
                do
                {
                    var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    var item = Read(default(global::System.Collections.Generic.KeyValuePair<string, int>), source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                    ((global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<string, int>>)dict).Add(item);
                }
                while (source.TryReadFieldHeader(repeatedField));
                if (dict != old) instance.PlanetPrices = dict;
                continue;
            }

            if (fieldNumber == 26)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearRaceOrderToRacePrice_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 27)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearRaceOrderToRacePrice_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 28)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // ReadInt64 reads this interval as a 64-bit varint, unlike WelcomeBackIntervalInS,
                // which is read as a 32-bit int.
                instance.DailyChallengeIntervalInS = source.ReadInt64();
                continue;
            }

            if (fieldNumber == 29)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearXpToDailyChallengeRaceRewardFactor_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 30)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearXpToDailyChallengeRaceRewardFactor_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 31)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // This is another 64-bit varint field, read the same way as
                // DailyChallengeIntervalInS.
                instance.DailyChallengeTimeSpanInS = source.ReadInt64();
                continue;
            }

            if (fieldNumber == 32)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // This is a 64-bit varint read like the other two long interval fields.
                instance.InterstitialIntervalInS = source.ReadInt64();
                continue;
            }

            if (fieldNumber == 33)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.HardHitThreshold = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 34)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // This dictionary is read the same way as the other two maps. It is merged into an
                // existing dictionary when the instance already has one.
                var old = instance.IAPBundles;
                var dict = old ?? new global::System.Collections.Generic.Dictionary<string, int>();
                var repeatedField = source.FieldNumber;
                do
                {
                    var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    var item = Read(default(global::System.Collections.Generic.KeyValuePair<string, int>), source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                    ((global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<string, int>>)dict).Add(item);
                }
                while (source.TryReadFieldHeader(repeatedField));
                if (dict != old) instance.IAPBundles = dict;
                continue;
            }

            if (fieldNumber == 35)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.VideoAdRewardMultiplier = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 36)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // ReadBoolean decodes a varint, where zero means false and any non-zero value
                // means true.
                instance.SortVideoFirst = source.ReadBoolean();
                continue;
            }

            if (fieldNumber == 37)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.SortIAPAsceding = source.ReadBoolean();
                continue;
            }

            if (fieldNumber == 38)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.FreeRacesOrderLimit = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 39)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearChallengeRewardRelativeFinishFactor_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 40)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearChallengeRewardRelativeFinishFactor_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 41)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearRaceRewardRelativeFinishFactor_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 42)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearRaceRewardRelativeFinishFactor_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 43)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearCupRewardRelativeFinishFactor_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 44)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearCupRewardRelativeFinishFactor_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 45)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.ShowBannerAds = source.ReadBoolean();
                continue;
            }

            if (fieldNumber == 46)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // ReadString decodes a length-prefixed UTF-8 string, and an empty string on the
                // wire is assigned.
                var featuredRace = source.ReadString();
                // A null result leaves the existing FeaturedRace untouched, so merging into an
                // instance never clears this property.
                if (featuredRace != null) instance.FeaturedRace = featuredRace;
                continue;
            }

            if (fieldNumber == 47)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearFinishingPosToDriverPoints_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 48)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearFinishingPosToDriverPoints_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 49)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearRatingToDriverPointsFactor_a = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 50)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                instance.LinearRatingToDriverPointsFactor_b = source.ReadSingle();
                continue;
            }

            if (fieldNumber == 51)
            {
                if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // This is read as a 32-bit varint, like the other integer settings.
                instance.CareerUnlockXPLevel = source.ReadInt32();
                continue;
            }
            // For an unrecognised field number, the object is still created so the result is never
            // null. SkipField then advances past the field according to its wire type.
            if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            source.SkipField();
        }

        // An empty message, one with no fields at all, still yields a new ScoringParameters rather
        // than null.
        if (instance == null) { instance = new global::ScoringParameters(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
        return instance;
    }

    /// <summary>
    /// Writes a ResponseCode as field 1 with varint wire type, so it is wrapped like a one-field
    /// message instead of being a bare value. Each member maps to a fixed number; for example,
    /// GO_OFFLINE_BUSY is written as 3 and OK_HANDSHAKE as 5. Any other value, such as an undefined
    /// cast integer, goes to ThrowEnumException after the header has already been written.
    /// </summary>
    private static void Write(global::ResponseCode value, global::ProtoBuf.ProtoWriter dest)
    {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        if (value == global::ResponseCode.ERROR) global::ProtoBuf.ProtoWriter.WriteInt32(0, dest);
        else if (value == global::ResponseCode.OK) global::ProtoBuf.ProtoWriter.WriteInt32(1, dest);
        else if (value == global::ResponseCode.GO_OFFLINE_OLD_CLIENT) global::ProtoBuf.ProtoWriter.WriteInt32(2, dest);
        else if (value == global::ResponseCode.GO_OFFLINE_BUSY) global::ProtoBuf.ProtoWriter.WriteInt32(3, dest);
        else if (value == global::ResponseCode.NEW_VERSION_AVAILABLE) global::ProtoBuf.ProtoWriter.WriteInt32(4, dest);
        else if (value == global::ResponseCode.OK_HANDSHAKE) global::ProtoBuf.ProtoWriter.WriteInt32(5, dest);
        else ProtoBuf.ProtoWriter.ThrowEnumException(dest, value);
    }
    /// <summary>
    /// Decodes a ResponseCode from the current varint. No header is read here, so the caller must
    /// already have consumed the field header that the matching Write emits. The incoming value
    /// argument only selects the overload and is overwritten.
    /// </summary>
    private static global::ResponseCode Read(global::ResponseCode value, global::ProtoBuf.ProtoReader source)
    {
        // This assignment gives value a definite state on every path, including the default
        // branch, whose call the compiler cannot see as ending the method.
        value = default(global::ResponseCode);
        int wireValue = source.ReadInt32();
        // The switch is the exact inverse of the Write mapping. For example, wire value 2 yields
        // GO_OFFLINE_OLD_CLIENT, and wire value 6 falls to the default branch.
        switch (wireValue)
        {
            case 0:
                value = global::ResponseCode.ERROR;
                break;
            case 1:
                value = global::ResponseCode.OK;
                break;
            case 2:
                value = global::ResponseCode.GO_OFFLINE_OLD_CLIENT;
                break;
            case 3:
                value = global::ResponseCode.GO_OFFLINE_BUSY;
                break;
            case 4:
                value = global::ResponseCode.NEW_VERSION_AVAILABLE;
                break;
            case 5:
                value = global::ResponseCode.OK_HANDSHAKE;
                break;
            default:
                // An unknown wire number is reported through ThrowEnumException together with the
                // enum type and the raw value.
                source.ThrowEnumException(typeof(global::ResponseCode), wireValue);
                break;
        }
        return value;
    }

    /// <summary>
    /// Serializes a DriverRankings. The exact-type check rejects derived instances, because only
    /// the base type's fields are written. Top3 entries go out as repeated field 1 and TheRest
    /// entries as field 2, each as a length-delimited sub-message written by the DriverRankingsItem
    /// overload. A null or empty list writes nothing, so the reader cannot tell the two apart.
    /// </summary>
    private static void Write(global::DriverRankings instance, ProtoBuf.ProtoWriter dest)
    {
        if (instance.GetType() != typeof(global::DriverRankings)) ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::DriverRankings), instance.GetType());
        var top3 = instance.Top3;
        // A null Top3 is treated the same as an empty one, with no field 1 entries emitted.
        if (top3 != null)
        {
            foreach (var item in top3)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                // StartSubItem reserves the length prefix for this entry, and EndSubItem completes
                // it once the nested write has finished. The two must stay paired in this order.
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(item, dest);
                // The static type of item selects the DriverRankingsItem Write overload.
                Write(item, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }
        }

        var theRest = instance.TheRest;
        if (theRest != null)
        {
            foreach (var item in theRest)
            {
                // TheRest uses field 2, which keeps its entries in a separate list from Top3 when
                // read back.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                var token = global::ProtoBuf.ProtoWriter.StartSubItem(item, dest);
                Write(item, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
            }

        }

        var theRestRangeStart = instance.TheRestRangeStart;
        // A zero range start is omitted from the stream. A reader building a fresh object then
        // leaves TheRestRangeStart at its initial value instead of assigning 0.
        if (theRestRangeStart != 0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(theRestRangeStart, dest);
        }
    }

    /// <summary>
    /// Decodes a DriverRankings with the same lazy-create and merge rules as ScoringParameters.
    /// Fields 1 and 2 append DriverRankingsItem sub-messages to the Top3 and TheRest lists, and
    /// field 3 sets TheRestRangeStart. Unknown fields are skipped, and an empty message returns a
    /// new empty instance.
    /// </summary>
    private static global::DriverRankings Read(global::DriverRankings instance, global::ProtoBuf.ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            if (fieldNumber == 1)
            {
                if (instance == null) { instance = new global::DriverRankings(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                var old = instance.Top3;
                // An existing Top3 list is extended instead of replaced, so reading into a
                // populated instance keeps its earlier entries.
                var list = old ?? new global::System.Collections.Generic.List<global::DriverRankingsItem>();
                var repeatedField = source.FieldNumber;
                do
                {
                    var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // A typed null selects the DriverRankingsItem overload and gives each list
                    // entry its own new object.
                    var item = Read((global::DriverRankingsItem)null, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                    list.Add(item);
                }
                while (source.TryReadFieldHeader(repeatedField));
                // The property is set only when a new list was created above, since an existing
                // list was filled in place.
                if (list != old) instance.Top3 = list;
                continue;
            }

            if (fieldNumber == 2)
            {
                if (instance == null) { instance = new global::DriverRankings(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                var old = instance.TheRest;
                // TheRest follows the same append-and-merge rule as Top3, under field 2.
                var list = old ?? new global::System.Collections.Generic.List<global::DriverRankingsItem>();
                var repeatedField = source.FieldNumber;
                do
                {
                    var token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    var item = Read((global::DriverRankingsItem)null, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                    list.Add(item);
                }
                while (source.TryReadFieldHeader(repeatedField));
                if (list != old) instance.TheRest = list;
                continue;
            }

            if (fieldNumber == 3)
            {
                if (instance == null) { instance = new global::DriverRankings(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
                // The range start is read as a plain 32-bit varint, matching how Write emits it.
                instance.TheRestRangeStart = source.ReadInt32();
                continue;
            }
            if (instance == null) { instance = new global::DriverRankings(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
            // Skipping an unknown field still creates the object first, so the method never
            // returns null.
            source.SkipField();
        }

        if (instance == null) { instance = new global::DriverRankings(); global::ProtoBuf.ProtoReader.NoteObject(instance, source); }
        return instance;
    }

    /// <summary>
    /// Writes a RaceEvent as varint field 1, mapping Invalid through TurboOff to the numbers 0
    /// through 5 in declaration order. For example, BreakingHit is written as 3. Values outside
    /// these six members reach ThrowEnumException.
    /// </summary>
    private static void Write(RaceEvent value, global::ProtoBuf.ProtoWriter dest)
    {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        if (value == global::RaceEvent.Invalid) global::ProtoBuf.ProtoWriter.WriteInt32(0, dest);
        else if (value == global::RaceEvent.SoftHit) global::ProtoBuf.ProtoWriter.WriteInt32(1, dest);
        else if (value == global::RaceEvent.HardHit) global::ProtoBuf.ProtoWriter.WriteInt32(2, dest);
        else if (value == global::RaceEvent.BreakingHit) global::ProtoBuf.ProtoWriter.WriteInt32(3, dest);
        else if (value == global::RaceEvent.TurboOn) global::ProtoBuf.ProtoWriter.WriteInt32(4, dest);
        else if (value == global::RaceEvent.TurboOff) global::ProtoBuf.ProtoWriter.WriteInt32(5, dest);
        else ProtoBuf.ProtoWriter.ThrowEnumException(dest, value);
    }
    /// <summary>
    /// Reads a RaceEvent from the varint at the current position, with the field header already
    /// consumed by the caller. Wire values 0 to 5 map back to the same members Write uses, and
    /// anything else is rejected through ThrowEnumException.
    /// </summary>
    private static global::RaceEvent Read(RaceEvent value, global::ProtoBuf.ProtoReader source)
    {
        // This assignment makes value definitely assigned before the switch, so the default branch
        // still has something to return.
        value = default(global::RaceEvent);
        int wireValue = source.ReadInt32();
        switch (wireValue)
        {
            case 0:
                value = global::RaceEvent.Invalid;
                break;
            case 1:
                value = global::RaceEvent.SoftHit;
                break;
            case 2:
                value = global::RaceEvent.HardHit;
                break;
            case 3:
                value = global::RaceEvent.BreakingHit;
                break;
            case 4:
                value = global::RaceEvent.TurboOn;
                break;
            case 5:
                value = global::RaceEvent.TurboOff;
                break;
            default:
                source.ThrowEnumException(typeof(global::RaceEvent), wireValue);
                break;
        }
        return value;
    }

    /// <summary>
    /// Writes a RaceResult as varint field 1: Finished becomes 0, Crashed 1 and Aborted 2. Any
    /// other value goes to ThrowEnumException after the header has been written.
    /// </summary>
    private static void Write(RaceResult value, global::ProtoBuf.ProtoWriter dest)
    {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        if (value == global::RaceResult.Finished) global::ProtoBuf.ProtoWriter.WriteInt32(0, dest);
        else if (value == global::RaceResult.Crashed) global::ProtoBuf.ProtoWriter.WriteInt32(1, dest);
        else if (value == global::RaceResult.Aborted) global::ProtoBuf.ProtoWriter.WriteInt32(2, dest);
        else ProtoBuf.ProtoWriter.ThrowEnumException(dest, value);
    }
    /// <summary>
    /// Inverse of the RaceResult Write. It reads only the varint, expects the header to have been
    /// consumed already, and rejects any wire value other than 0, 1 or 2.
    /// </summary>
    private static RaceResult Read(RaceResult value, global::ProtoBuf.ProtoReader source)
    {
        value = default(global::RaceResult);
        int wireValue = source.ReadInt32();
        switch (wireValue)
        {
            case 0:
                value = global::RaceResult.Finished;
                break;
            case 1:
                value = global::RaceResult.Crashed;
                break;
            case 2:
                value = global::RaceResult.Aborted;
                break;
            default:
                source.ThrowEnumException(typeof(global::RaceResult), wireValue);
                break;
        }
        return value;
    }

    /// <summary>
    /// Writes one dictionary entry as a small message, with the string key as field 1 and the
    /// TournamentResults value as field 2. Either part is omitted when null, so an entry with a
    /// null value carries only its key. No exact-type check is made here; the TournamentResults
    /// overload handles the value.
    /// </summary>
    private static void Write(global::System.Collections.Generic.KeyValuePair<string, TournamentResults> instance, global::ProtoBuf.ProtoWriter ctx)
    {
        var key = instance.Key;
        if (key != null)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, ctx);
            // WriteString emits the key as length-prefixed UTF-8, and an empty key is still
            // written because only null is filtered out.
            global::ProtoBuf.ProtoWriter.WriteString(key, ctx);
        }
        var value = instance.Value;
        if (value != null)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, ctx);
            // The value is nested as a length-delimited sub-message, and its length prefix is
            // finalised by EndSubItem with this token.
            var token = global::ProtoBuf.ProtoWriter.StartSubItem(value, ctx);
            // The static type TournamentResults picks the matching Write overload for the entry's
            // value.
            Write(value, ctx);
            global::ProtoBuf.ProtoWriter.EndSubItem(token, ctx);
        }
    }
}
