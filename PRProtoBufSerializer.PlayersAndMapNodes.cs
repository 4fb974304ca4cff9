/*
 * Converts skill-ranking, player, career-node and career-map-decoration objects to and from the
 * protobuf wire format, using protobuf-net's ProtoReader and ProtoWriter. Each Write overload
 * first rejects derived types, then emits numbered fields and leaves out null references and
 * chosen default numbers. Each Read overload loops over field headers until the current message or
 * sub-item ends. It creates the target object on demand, registers it with the reader through
 * NoteObject, and skips field numbers it does not know. Nested messages are framed with
 * StartSubItem/EndSubItem around a call to the matching overload, and repeated fields are appended
 * to any list the object already holds.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed partial class PRProtoBufSerializer : TypeModel
{
    /// <summary>
    /// Fills the given SkillRankings or a new one. Fields 1 and 2 are repeated SkillRankingsItem
    /// messages that go into Top3 and TheRest, and field 3 is the int TheRestRangeStart.
    /// </summary>
    private static SkillRankings Read(SkillRankings instance, global::ProtoBuf.ProtoReader source)
    {
        int fieldNumber;
        // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends the
        // loop; a positive value is the field number to dispatch on.
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            // Scratch list shared by cases 1 and 2; each case reassigns it before use, so no value
            // carries over between iterations.
            List<SkillRankingsItem> list0;
            switch (fieldNumber)
            {
                case 1:
                    // The object is built only once the first field arrives, and NoteObject
                    // registers it with the reader before any of its fields are filled.
                    if (instance == null)
                    {
                        global::SkillRankings newinstance = new global::SkillRankings();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    // An existing list is kept and added to, so merging into an instance whose
                    // Top3 already holds entries appends rather than replaces them.
                    var oldVal0 = list0 = instance.Top3;
                    if (list0 == null) list0 = new List<SkillRankingsItem>();
                    // The field number is kept so the do/while can take every consecutive entry of
                    // this field in one pass; TryReadFieldHeader consumes the next header only
                    // when it carries the same number.
                    int num0 = source.FieldNumber;
                    do
                    {
                        // Each item is length-prefixed; StartSubItem limits the reader to that
                        // span so the nested Read stops at the item's end, and EndSubItem must
                        // follow to restore the outer limit.
                        SubItemToken token0 = ProtoReader.StartSubItem(source);
                        // Passing null makes the nested Read build a fresh SkillRankingsItem for
                        // every entry, even for an empty item.
                        global::SkillRankingsItem newItem0 = global::PRProtoBufSerializer.Read((global::SkillRankingsItem)null, source);
                        ProtoReader.EndSubItem(token0, source);
                        list0.Add(newItem0);
                    }
                    while (source.TryReadFieldHeader(num0));
                    // When the list came from the instance it is already attached, so the setter
                    // is skipped. Example: Top3 null and three entries read gives a new list of
                    // three that is assigned; Top3 holding two gives five in the same list, with
                    // no assignment.
                    var val0 = ((object)oldVal0 == (object)list0) ? null : list0;
                    if (val0 == null) continue;
                    instance.Top3 = val0;
                    continue;
                case 2:
                    if (instance == null)
                    {
                        global::SkillRankings newinstance = new global::SkillRankings();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    // Same append-or-create rule as Top3, applied to TheRest.
                    var oldVal1 = list0 = instance.TheRest;
                    if (list0 == null) list0 = new List<SkillRankingsItem>();
                    int num1 = source.FieldNumber;
                    do
                    {
                        SubItemToken token0 = ProtoReader.StartSubItem(source);
                        global::SkillRankingsItem newItem0 = global::PRProtoBufSerializer.Read((global::SkillRankingsItem)null, source);
                        ProtoReader.EndSubItem(token0, source);
                        list0.Add(newItem0);
                    }
                    while (source.TryReadFieldHeader(num1));
                    var val1 = ((object)oldVal1 == (object)list0) ? null : list0;
                    if (val1 == null) continue;
                    instance.TheRest = val1;
                    continue;
                case 3:
                    if (instance == null)
                    {
                        global::SkillRankings newinstance = new global::SkillRankings();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    // A later occurrence of field 3 overwrites an earlier one.
                    instance.TheRestRangeStart = source.ReadInt32();
                    continue;
            }
            // Field numbers without a case still force the object to exist, then SkipField
            // discards the value according to its wire type.
            if (instance == null)
            {
                global::SkillRankings newinstance = new global::SkillRankings();
                ProtoReader.NoteObject(newinstance, source);
                instance = newinstance;
            }
            source.SkipField();
        }
        // A message with no fields at all still yields a new SkillRankings, never null.
        if (instance == null)
        {
            global::SkillRankings newinstance = new global::SkillRankings();
            ProtoReader.NoteObject(newinstance, source);
            instance = newinstance;
        }
        return instance;
    }
    
    /// <summary>
    /// Writes one SkillRankingsItem as fields 1 to 5. The exact-type check throws for any subclass,
    /// because only the base type's fields are written here.
    /// </summary>
    private static void Write(SkillRankingsItem instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (instance.GetType() != typeof(global::SkillRankingsItem))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::SkillRankingsItem), instance.GetType());
        }
        string val0 = instance.PlayerId;
        // A null string is left out entirely, so on read the property keeps whatever value the
        // target object already has.
        if (val0 != null)
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(val0, dest);
        }

        string val1 = instance.PlayerName;
        if (val1 != null)
        {
            ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(val1, dest);
        }

        string val2 = instance.Flag;
        if (val2 != null)
        {
            ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(val2, dest);
        }

        float val3 = instance.SkillRating;
        // A rating of exactly -1 is omitted; on read, field 4 is then absent and SkillRating keeps
        // the object's existing value.
        if (val3 != -1f)
        {
            // Fixed32 writes the float as four bytes, matching the ReadSingle used for field 4 on
            // the read side.
            ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(val3, dest);
        }

        int val4 = instance.SkillRanking;
        // A rank of 0 is omitted in the same way as the -1 rating.
        if (val4 != 0)
        {
            ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, dest);
            // Variant is the varint wire type, so small ranks take one byte.
            ProtoWriter.WriteInt32(val4, dest);
        }
    }

    /// <summary>
    /// Fills the given SkillRankingsItem or a new one from fields 1 to 5, mirroring
    /// Write(SkillRankingsItem).
    /// </summary>
    private static SkillRankingsItem Read(SkillRankingsItem instance, global::ProtoBuf.ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if (instance == null)
                    {
                        global::SkillRankingsItem newinstance = new global::SkillRankingsItem();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    // A null result leaves PlayerId unchanged rather than clearing it.
                    string val0_ = source.ReadString();
                    if (val0_ == null) continue;
                    instance.PlayerId = val0_;
                    continue;
                case 2:
                    if (instance == null)
                    {
                        global::SkillRankingsItem newinstance = new global::SkillRankingsItem();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    string val1_ = source.ReadString();
                    if (val1_ == null) continue;
                    instance.PlayerName = val1_;
                    continue;
                case 3:
                    if (instance == null)
                    {
                        global::SkillRankingsItem newinstance = new global::SkillRankingsItem();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    string val2_ = source.ReadString();
                    if (val2_ == null) continue;
                    instance.Flag = val2_;
                    continue;
                case 4:
                    if (instance == null)
                    {
                        global::SkillRankingsItem newinstance = new global::SkillRankingsItem();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    // No default check on read: an explicit -1 or any other sent value is stored
                    // as is.
                    instance.SkillRating = source.ReadSingle();
                    continue;
                case 5:
                    if (instance == null)
                    {
                        global::SkillRankingsItem newinstance = new global::SkillRankingsItem();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    instance.SkillRanking = source.ReadInt32();
                    continue;
            }
            // Unknown fields are skipped, which lets data carrying extra field numbers still be
            // read.
            if (instance == null)
            {
                global::SkillRankingsItem newinstance = new global::SkillRankingsItem();
                ProtoReader.NoteObject(newinstance, source);
                instance = newinstance;
            }
            source.SkipField();
        }
        // An empty item message still produces an object, which the list reader in SkillRankings
        // then adds.
        if (instance == null)
        {
            global::SkillRankingsItem newinstance = new global::SkillRankingsItem();
            ProtoReader.NoteObject(newinstance, source);
            instance = newinstance;
        }
        return instance;
    }
    
    /// <summary>
    /// Writes PlayerData. The numbering differs from SkillRankingsItem: here SkillRating is field 3
    /// and Flag is field 4, so the two types' field numbers must not be swapped when editing either
    /// side.
    /// </summary>
    private static void Write(PlayerData instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (instance.GetType() != typeof(global::PlayerData))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::PlayerData), instance.GetType());
        }
        string val0 = instance.Id;
        if (val0 != null)
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(val0, dest);
        }

        string val1 = instance.Name;
        if (val1 != null)
        {
            ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(val1, dest);
        }

        float val2 = instance.SkillRating;
        // As for ranking items, a rating of -1 is omitted and SkillRating is left untouched on
        // read.
        if (val2 != -1f)
        {
            ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(val2, dest);
        }

        string val3 = instance.Flag;
        if (val3 != null)
        {
            ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(val3, dest);
        }

        string val4 = instance.TeamId;
        if (val4 != null)
        {
            ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(val4, dest);
        }
    }

    /// <summary>
    /// Fills the given PlayerData or a new one, with cases matching the field numbers used by
    /// Write(PlayerData).
    /// </summary>
    private static PlayerData Read(PlayerData instance, global::ProtoBuf.ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            switch (fieldNumber)
            {
                case 1:
                    if (instance == null)
                    {
                        global::PlayerData newinstance = new global::PlayerData();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    string val0_ = source.ReadString();
                    if (val0_ == null) continue;
                    instance.Id = val0_;
                    continue;
                case 2:
                    if (instance == null)
                    {
                        global::PlayerData newinstance = new global::PlayerData();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    string val1_ = source.ReadString();
                    if (val1_ == null) continue;
                    instance.Name = val1_;
                    continue;
                case 3:
                    if (instance == null)
                    {
                        global::PlayerData newinstance = new global::PlayerData();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    // Field 3 is read as a four-byte float, paired with the Fixed32 header used on
                    // write.
                    instance.SkillRating = source.ReadSingle();
                    continue;
                case 4:
                    if (instance == null)
                    {
                        global::PlayerData newinstance = new global::PlayerData();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    string val3_ = source.ReadString();
                    if (val3_ == null) continue;
                    instance.Flag = val3_;
                    continue;
                case 5:
                    if (instance == null)
                    {
                        global::PlayerData newinstance = new global::PlayerData();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    string val4_ = source.ReadString();
                    if (val4_ == null) continue;
                    instance.TeamId = val4_;
                    continue;
            }
            // Unrecognised field numbers are skipped after the object has been made to exist.
            if (instance == null)
            {
                global::PlayerData newinstance = new global::PlayerData();
                ProtoReader.NoteObject(newinstance, source);
                instance = newinstance;
            }
            source.SkipField();
        }
        // A PlayerData sub-item with no fields still returns a new object.
        if (instance == null)
        {
            global::PlayerData newinstance = new global::PlayerData();
            ProtoReader.NoteObject(newinstance, source);
            instance = newinstance;
        }
        return instance;
    }
    /// <summary>
    /// CareerNode has no serialized members here: apart from the subtype check, nothing is written,
    /// so it appears on the wire as an empty message.
    /// </summary>
    private static void Write(CareerNode instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (instance.GetType() != typeof(global::CareerNode))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::CareerNode), instance.GetType());
        }
    }

    /// <summary>
    /// CareerNode cannot be created by this reader. With a supplied instance, every field is
    /// skipped and the instance comes back unchanged; with null, ThrowCannotCreateInstance is
    /// called as soon as a field or the end of the message is reached.
    /// </summary>
    private static CareerNode Read(CareerNode instance, global::ProtoBuf.ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            if (instance == null)
            {
                TypeModel.ThrowCannotCreateInstance(typeof(global::CareerNode));
                instance = null;
            }
            // Every field is discarded, since no CareerNode member is mapped to a field number.
            source.SkipField();
        }
        if (instance == null)
        {
            TypeModel.ThrowCannotCreateInstance(typeof(global::CareerNode));
            instance = null;
        }
        return instance;
    }
    
    /// <summary>
    /// Writes CareerMapDecoration: Id, the Parents and Children string lists, the two Data_Vector3
    /// values as nested messages, and ResourceName.
    /// </summary>
    private static void Write(CareerMapDecoration instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (instance.GetType() != typeof(global::CareerMapDecoration))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::CareerMapDecoration), instance.GetType());
        }
        string val0 = instance.Id;
        if (val0 != null)
        {
            ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(val0, dest);
        }

        List<string> list0 = instance.Parents;
        // A null list writes nothing, and an empty list also writes nothing, so the reader cannot
        // tell the two apart.
        if (list0 != null)
        {
            foreach (string list0_elem in list0)
            {
                // Repeated strings are not packed: each element gets its own field-2 header, which
                // is what the TryReadFieldHeader loop on the read side expects.
                ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                ProtoWriter.WriteString(list0_elem, dest);
            }
        }

        List<string> list1 = instance.Children;
        if (list1 != null)
        {
            foreach (string list1_elem in list1)
            {
                ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                ProtoWriter.WriteString(list1_elem, dest);
            }
        }

        Data_Vector3 val3 = instance.PositionInGraph;
        if (val3 != null)
        {
            ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
            // The vector is written as a length-delimited sub-item; StartSubItem and EndSubItem
            // must stay paired so the length prefix matches the bytes written between them.
            SubItemToken token0 = ProtoWriter.StartSubItem(val3, dest);
            global::PRProtoBufSerializer.Write(val3, dest);
            ProtoWriter.EndSubItem(token0, dest);
        }

        string val4 = instance.ResourceName;
        if (val4 != null)
        {
            ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
            ProtoWriter.WriteString(val4, dest);
        }

        // Rotation uses the same nested encoding as position, but under field 6.
        Data_Vector3 val5 = instance.RotationInGraph;
        if (val5 != null)
        {
            ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, dest);
            SubItemToken token1 = ProtoWriter.StartSubItem(val5, dest);
            global::PRProtoBufSerializer.Write(val5, dest);
            ProtoWriter.EndSubItem(token1, dest);
        }
    }
    
    /// <summary>
    /// Fills the given CareerMapDecoration or a new one. Strings are appended to the list fields,
    /// and nested vectors are read into whatever vector the object already holds.
    /// </summary>
    private static CareerMapDecoration Read(CareerMapDecoration instance, ProtoReader source)
    {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0)
        {
            List<string> list0;
            // One token is shared by cases 4 and 6; each case starts and ends its own sub-item
            // before continuing, so the token never spans two fields.
            SubItemToken token;
            switch (fieldNumber)
            {
                case 1:
                    if (instance == null)
                    {
                        global::CareerMapDecoration newinstance = new global::CareerMapDecoration();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    string val0_ = source.ReadString();
                    if (val0_ == null) continue;
                    instance.Id = val0_;
                    continue;
                case 2:
                    if (instance == null)
                    {
                        global::CareerMapDecoration newinstance = new global::CareerMapDecoration();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    var oldVal0 = list0 = instance.Parents;
                    if (list0 == null) list0 = new List<string>();
                    int num0 = source.FieldNumber;
                    // Each string is added as it is read. As in SkillRankings, the setter runs
                    // only when a new list had to be created, otherwise the entries go into the
                    // existing list.
                    do list0.Add(source.ReadString()); while (source.TryReadFieldHeader(num0));
                    var val1 = ((object)oldVal0 == (object)list0) ? null : list0;
                    if (val1 == null) continue;
                    instance.Parents = val1;
                    continue;
                case 3:
                    if (instance == null)
                    {
                        global::CareerMapDecoration newinstance = new global::CareerMapDecoration();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    var oldVal1 = list0 = instance.Children;
                    if (list0 == null) list0 = new List<string>();
                    int num1 = source.FieldNumber;
                    do list0.Add(source.ReadString()); while (source.TryReadFieldHeader(num1));
                    var val2 = ((object)oldVal1 == (object)list0) ? null : list0;
                    if (val2 == null) continue;
                    instance.Children = val2;
                    continue;
                case 4:
                    if (instance == null)
                    {
                        global::CareerMapDecoration newinstance = new global::CareerMapDecoration();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    // The current vector is passed into the nested Read so that fields present in
                    // the stream are written into it; the property is reassigned only if that call
                    // returns a non-null result.
                    Data_Vector3 oldVal2 = instance.PositionInGraph;
                    token = ProtoReader.StartSubItem(source);
                    Data_Vector3 val3_ = global::PRProtoBufSerializer.Read(oldVal2, source);
                    ProtoReader.EndSubItem(token, source);
                    if (val3_ == null) continue;
                    instance.PositionInGraph = val3_;
                    continue;
                case 5:
                    if (instance == null)
                    {
                        global::CareerMapDecoration newinstance = new global::CareerMapDecoration();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    string val4_ = source.ReadString();
                    if (val4_ == null) continue;
                    instance.ResourceName = val4_;
                    continue;
                case 6:
                    if (instance == null)
                    {
                        global::CareerMapDecoration newinstance = new global::CareerMapDecoration();
                        ProtoReader.NoteObject(newinstance, source);
                        instance = newinstance;
                    }
                    // Same merge-into-existing behaviour as PositionInGraph, applied to the
                    // rotation vector of field 6.
                    Data_Vector3 oldVal3 = instance.RotationInGraph;
                    token = ProtoReader.StartSubItem(source);
                    Data_Vector3 val5_ = global::PRProtoBufSerializer.Read(oldVal3, source);
                    ProtoReader.EndSubItem(token, source);
                    if (val5_ == null) continue;
                    instance.RotationInGraph = val5_;
                    continue;
            }
            if (instance == null)
            {
                global::CareerMapDecoration newinstance = new global::CareerMapDecoration();
                ProtoReader.NoteObject(newinstance, source);
                instance = newinstance;
            }
            // Unknown fields are skipped after the object exists, as in the other readers.
            source.SkipField();
        }
        // An empty decoration message still returns a new object instead of null.
        if (instance == null)
        {
            global::CareerMapDecoration newinstance = new global::CareerMapDecoration();
            ProtoReader.NoteObject(newinstance, source);
            instance = newinstance;
        }
        return instance;
    }
}
