// Replacement for the FullSerializer library (not served by any registry): the members that
// StringSerializationAPI calls, doing the work on System.Text.Json over public fields.
using System;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace FullSerializer
{
    public class fsData
    {
        internal JsonNode node;

        internal fsData(JsonNode node)
        {
            this.node = node;
        }
    }

    public struct fsResult
    {
        private Exception failure;

        internal static fsResult Fail(Exception failure)
        {
            return new fsResult { failure = failure };
        }

        public bool Succeeded
        {
            get { return failure == null; }
        }

        /// <summary>
        /// Throws when the operation failed.
        /// </summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            // No warnings are ever recorded here, so only a failure throws, whereas in
            // FullSerializer warnings also make this throw.
            if (failure != null)
                throw new Exception("fsResult failed: " + failure.Message, failure);
            return this;
        }
    }

    public class fsSerializer
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = null;
            try
            {
                data = new fsData(JsonSerializer.SerializeToNode(instance, storageType, options));
                return new fsResult();
            }
            catch (Exception e)
            {
                return fsResult.Fail(e);
            }
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                result = data.node == null ? null : data.node.Deserialize(storageType, options);
                return new fsResult();
            }
            catch (Exception e)
            {
                return fsResult.Fail(e);
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data)
        {
            return data.node == null ? "null" : data.node.ToJsonString();
        }
    }

    public static class fsJsonParser
    {
        /// <summary>
        /// Throws on empty or broken text.
        /// </summary>
        public static fsData Parse(string input)
        {
            return new fsData(JsonNode.Parse(input));
        }
    }
}
