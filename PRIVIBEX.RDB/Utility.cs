/*
 * Writes a 32-bit value as four little-endian bytes from buffer[start]; the buffer needs at least
 * start + 4 bytes.
 */
namespace PRIVIBEX.RDB
{
    internal static class Utility
    {
        public static void WriteData(byte[] buffer, uint data, int start)
        {
            buffer[start] = (byte)(data & 0xFF);
            buffer[start + 1] = (byte)(data >> 8 & 0xFF);
            buffer[start + 2] = (byte)(data >> 16 & 0xFF);
            buffer[start + 3] = (byte)(data >> 24 & 0xFF);
        }
    }
}
