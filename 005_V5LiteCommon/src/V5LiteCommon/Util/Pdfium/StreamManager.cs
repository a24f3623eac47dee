/*
 * A process-wide registry that maps integer ids to open streams, so a native callback that
 * receives only a number can find its stream. Registration, removal and lookup all take one lock.
 */
using System.Collections.Generic;
using System.IO;

namespace V5LiteCommon.Util.Pdfium
{
    public static class StreamManager
    {
        static readonly object LockObj = new object();
        /// <summary>
        /// Ids start at 1 and only increase, and a null stream gets -1. Neither 0 nor a negative
        /// number is ever the key of a registered stream.
        /// </summary>
        static int id = 1;
        static readonly Dictionary<int, Stream> Streams = new Dictionary<int, Stream>();

        public static int Register(Stream stream)
        {
            if (stream == null)
            {
                return -1;
            }

            lock (LockObj)
            {
                int id = StreamManager.id++;
                Streams.Add(id, stream);

                return id;
            }
        }

        /// <summary>
        /// Removing an unknown or already-removed id does nothing.
        /// </summary>
        public static void Unregister(int id)
        {
            lock (LockObj)
            {
                Streams.Remove(id);
            }
        }

        /// <summary>
        /// Returns null for an id that was never registered or has been removed.
        /// </summary>
        public static Stream Get(int id)
        {
            lock (LockObj)
            {
                Stream stream = null;
                if (Streams.ContainsKey(id))
                {
                    stream = Streams[id];
                }

                return stream;
            }
        }
    }
}
