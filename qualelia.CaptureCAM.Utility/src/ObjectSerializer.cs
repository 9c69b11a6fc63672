/*
 * Converts objects to and from byte arrays with BinaryFormatter through an in-memory stream,
 * mapping null to null in both directions.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace qualelia.CaptureCAM.Utility
{
    public static class ObjectSerializer
    {
        /// <summary>
        /// The object graph must be serializable for Serialize to succeed.
        /// </summary>
        public static byte[] ObjectToByteArray(object obj)
        {
            if (obj == null)
                return null;

            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Copies the bytes into a stream and rewinds it to position 0 so Deserialize reads from
        /// the start.
        /// </summary>
        public static object ByteArrayToObject(byte[] arrBytes)
        {
            if (arrBytes == null)
                return null;

            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binForm = new BinaryFormatter();
            memStream.Write(arrBytes, 0, arrBytes.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            return binForm.Deserialize(memStream);
        }
    }
}
