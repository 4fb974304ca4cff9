/*
 * Saves objects as protobuf bytes in files and loads them back. SerializeObject builds a byte
 * array that WriteObject stores verbatim, and ReadFile reads all bytes and passes them to
 * DeserializeObject. A missing file and corrupt data both give the caller default(T).
 */
using UnityEngine;
using System.IO;

using ProtoBuf;
using ProtoBuf.Meta;

public class ObjectReadWriter {
    public static void DeleteFile(string path) {
        if (UniversalIO.File.Exists(path)) {
            UniversalIO.File.Delete(path);
        }
    }

	public static T ReadFile<T>(string path) {
		T obj = default(T);

		if(UniversalIO.File.Exists(path) == false) {
		    return obj;
		} 
		
		byte[] rawBytes = UniversalIO.File.ReadAllBytes(path);
		obj = DeserializeObject<T>(rawBytes);
		
		return obj;
	}

    public static T DeserializeObject<T>(byte[] rawBytes) {
        var obj = default(T);

        var fileHasCorruptData = false;

        using (MemoryStream readStream = new MemoryStream(rawBytes)) {
            try {
				var serializer = new PRProtoBufSerializer();
                obj = (T)serializer.Deserialize(readStream, null, typeof(T));

                // see if deserializa was able to read from data
                // if object is null then something is wrong with data
                if (obj == null) {
                    fileHasCorruptData = true;
                }
            } 
            catch (ProtoException e) {
                // Only ProtoException is caught here; any other exception from the serializer or
                // the cast reaches the caller.
                Debug.LogWarning(e.ToString());

                fileHasCorruptData = true;
                // data is corrupted, return no data
            }
        }

        // Corruption is only logged, and the caller still gets obj, which is default(T) after an
        // exception.
        if (fileHasCorruptData) {
            Debug.LogError("CORRUPTED");
        }

        return obj;
    }

    public static void SerializeObject(object obj, string path) {
		var ms = new MemoryStream(2048);
		var serializer = new PRProtoBufSerializer();
		serializer.Serialize(ms, obj);
		byte[] dump = ms.ToArray();

        WriteObject(dump, path);
    }

    public static void WriteObject(byte[] dump, string path) {
        using (BinaryWriter writer = new BinaryWriter(UniversalIO.File.Open(path, UniversalIO.FileMode.Create))) {
            // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so
            // ReadAllBytes in ReadFile gets back exactly the serialized data.
            writer.Write(dump);
        }
    }

}
