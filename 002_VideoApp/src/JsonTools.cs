/*
 * Converts objects to and from JSON with DataContractJsonSerializer, using UTF-8 in both
 * directions.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace VideoApp
{
    class JsonTools
    {
        public static string ObjectToJson(object obj)
        {
            // The serializer is built from the run-time type of obj, so a null obj throws
            // NullReferenceException.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, obj);
            byte[] dataBytes = new byte[stream.Length];
            // WriteObject leaves the stream positioned at its end, so it must be rewound before
            // the bytes are copied out.
            stream.Position = 0;
            stream.Read(dataBytes, 0, (int)stream.Length);
            return Encoding.UTF8.GetString(dataBytes);
        }

        public static object JsonToObject(string jsonString, object obj)
        {
            // obj is used only for its run-time type; the result is a new object, and obj itself
            // is not filled in.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            return serializer.ReadObject(stream);

        }
    }
}
