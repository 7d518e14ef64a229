/*
 * Wraps FullSerializer with one shared static fsSerializer. Serialize turns a value of the given
 * type into compressed JSON, and Deserialize parses JSON back into that type.
 * AssertSuccessWithoutWarnings throws if either step fails or reports warnings.
 */
using FullSerializer;

public static class StringSerializationAPI
{       
    private static readonly fsSerializer _serializer = new fsSerializer();

    public static string Serialize(System.Type type, object value) {
        fsData data;
        _serializer.TrySerialize(type, value, out data).AssertSuccessWithoutWarnings();

        return fsJsonPrinter.CompressedJson(data);
    }

    public static object Deserialize(System.Type type, string serializedState) {
        fsData data = fsJsonParser.Parse(serializedState);

        object deserialized = null;
        _serializer.TryDeserialize(data, type, ref deserialized).AssertSuccessWithoutWarnings();

        return deserialized;
    }
}
