/*
 * Round-trips an object through an in-memory binary form with BinaryFormatter. Serializing leaves
 * the returned stream positioned at its end, so deserializing seeks back to the start before
 * reading.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Util
{
    public class Serialize
    {
        public Serialize()
        {

        }

        public static MemoryStream SerializeToStream(object obj)
        {
            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, obj);

            return stream;
        }

        public static object DeserializeFromStream(MemoryStream stream)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            stream.Seek(0, SeekOrigin.Begin);
            return formatter.Deserialize(stream);
        }
    }
}
