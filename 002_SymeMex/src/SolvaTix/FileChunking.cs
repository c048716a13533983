using System;
using System.IO;

namespace SolvaTix
{
    /// <summary>
    /// Splits a results zip into the parts sent to the sync service, numbered from 0.
    /// </summary>
    public static class FileChunking
    {
        /// <summary>
        /// Bytes per part, the section size the asset download uses with the same service.
        /// </summary>
        public const int ChunkSize = 64000;

        public static int GetFileLength(string path)
        {
            return (int)new FileInfo(path).Length;
        }

        /// <summary>
        /// At least 1, so an empty file is one empty part.
        /// </summary>
        public static int GetFilePartsCount(string path)
        {
            return Math.Max(1, (GetFileLength(path) + ChunkSize - 1) / ChunkSize);
        }

        /// <summary>
        /// The bytes of part chunk; the last part holds the rest of the file.
        /// </summary>
        public static byte[] GetFileChunk(string path, int chunk, int numChunks)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                long start = (long)chunk * ChunkSize;
                byte[] buffer = new byte[Math.Max(0, Math.Min(ChunkSize, stream.Length - start))];
                stream.Seek(start, SeekOrigin.Begin);
                int read = 0, count;
                while (read < buffer.Length && (count = stream.Read(buffer, read, buffer.Length - read)) > 0)
                {
                    read += count;
                }
                return buffer;
            }
        }
    }
}
