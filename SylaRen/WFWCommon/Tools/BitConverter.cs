/*
 * Converts 16- and 32-bit signed and unsigned integers to and from byte arrays in big-endian
 * (network) order, whatever the byte order of the machine. Every method leaves the arithmetic to
 * the framework's System.BitConverter and only reverses the bytes when that class reports a
 * little-endian host. The single-argument readers forward to the overloads taking a start index,
 * which check for null, copy the needed bytes and then convert. Because this class is itself named
 * BitConverter, the framework class must be written out in full as System.BitConverter inside it.
 */
using System;

namespace SylaRen.WFWCommon.Tools
{
    /// <summary>
    /// Utilities for handling bytes and network data.
    /// </summary>
    public static class BitConverter
    {
        /// <summary>
        /// Number of bits in a byte.
        /// </summary>
        public const int BitsPerByte = 8;

        /// <summary>
        /// Converts an array of bytes to a short, using big-endian conversion.
        /// </summary>
        /// <param name="data">Data to be converted to a short.</param>
        /// <returns>The resulting short.</returns>
        public static short ToInt16BigEndian(byte[] data)
        {
            // Reads the first two bytes; any bytes after them are ignored, and an array shorter
            // than two bytes makes Array.Copy in the overload throw.
            return BitConverter.ToInt16BigEndian(data, 0);
        }

        /// <summary>
        /// Converts an array of bytes to a ushort, using big-endian conversion.
        /// </summary>
        /// <param name="data">Data to be converted to a uint16.</param>
        /// <returns>The resulting uint16.</returns>
        public static ushort ToUInt16BigEndian(byte[] data)
        {
            // Same as above for an unsigned result: {0xFF, 0xFE} reads as 65534 here but as -2
            // from ToInt16BigEndian.
            return BitConverter.ToUInt16BigEndian(data, 0);
        }

        /// <summary>
        /// Converts an array of bytes to a int, using big-endian conversion.
        /// </summary>
        /// <param name="data">Data to be converted to a int.</param>
        /// <returns>The resulting int.</returns>
        public static int ToInt32BigEndian(byte[] data)
        {
            // Reads the first four bytes, so {0x00, 0x00, 0x01, 0x00} gives 256.
            return BitConverter.ToInt32BigEndian(data, 0);
        }

        /// <summary>
        /// Converts an array of bytes to a uint, using big-endian conversion.
        /// </summary>
        /// <param name="data">Data to be converted to a uint.</param>
        /// <returns>The resulting uint.</returns>
        public static uint ToUInt32BigEndian(byte[] data)
        {
            // {0xFF, 0xFF, 0xFF, 0xFF} gives 4294967295 here, where the signed reader gives -1.
            return BitConverter.ToUInt32BigEndian(data, 0);
        }

        /// <summary>
        /// Converts a 16-bit integer to a byte array, using big-endian conversion.
        /// </summary>
        /// <param name="value">The 16-bit integer to convert.</param>
        /// <returns>The 2-byte array.</returns>
        public static byte[] GetBytes(short value)
        {
            // The framework returns the bytes in host order; for example -2 comes back as {0xFE,
            // 0xFF} on a little-endian machine.
            byte[] retVal = System.BitConverter.GetBytes(value);

            // Reversing puts the most significant byte first, so -2 becomes {0xFF, 0xFE}; on a
            // big-endian host the bytes are already in that order.
            if (System.BitConverter.IsLittleEndian)
            {
                Array.Reverse(retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Converts a 32-bit integer to a byte array, using big-endian conversion.
        /// </summary>
        /// <param name="value">The 32-bit integer to convert.</param>
        /// <returns>The 4-byte array.</returns>
        public static byte[] GetBytes(int value)
        {
            // Example: 1 becomes {0x01, 0, 0, 0} here and {0, 0, 0, 0x01} after the reversal
            // below.
            byte[] retVal = System.BitConverter.GetBytes(value);

            if (System.BitConverter.IsLittleEndian)
            {
                Array.Reverse(retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Converts a 16-bit unsigned integer to a byte array, using big-endian conversion.
        /// </summary>
        /// <param name="value">The 16-bit unsigned integer to convert.</param>
        /// <returns>The 2-byte array.</returns>
        public static byte[] GetBytes(ushort value)
        {
            byte[] retVal = System.BitConverter.GetBytes(value);

            if (System.BitConverter.IsLittleEndian)
            {
                Array.Reverse(retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Converts a 32-bit unsigned integer to a byte array, using big-endian conversion.
        /// </summary>
        /// <param name="value">The 32-bit unsigned integer to convert.</param>
        /// <returns>The 4-byte array.</returns>
        public static byte[] GetBytes(uint value)
        {
            // A new array is returned on each call, so reversing it in place touches nothing the
            // caller holds.
            byte[] retVal = System.BitConverter.GetBytes(value);

            if (System.BitConverter.IsLittleEndian)
            {
                Array.Reverse(retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Converts (big-endian) the two bytes of an array to a short.
        /// </summary>
        /// <param name="data">The array of bytes to convert.</param>
        /// <param name="startIndex">The index from which to start.</param>
        /// <returns>A big-endian reading of whatever value is in those bytes.</returns>
        public static short ToInt16BigEndian(byte[] data, int startIndex)
        {
            // Only null is checked here; a negative startIndex or fewer than two bytes from
            // startIndex on make Array.Copy throw instead.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Copying into a separate buffer lets the bytes be reversed without altering the
            // caller's array.
            byte[] bytesToConvert = new byte[2];
            Array.Copy(data, startIndex, bytesToConvert, 0, 2);

            // Example on a little-endian host: {0x12, 0x34} becomes {0x34, 0x12}, which
            // System.BitConverter reads as 0x1234, that is 4660.
            if (System.BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytesToConvert);
            }

            return System.BitConverter.ToInt16(bytesToConvert, 0);
        }

        /// <summary>
        /// Converts (big-endian) the two bytes of an array to a ushort.
        /// </summary>
        /// <param name="data">The array of bytes to convert.</param>
        /// <param name="startIndex">The index from which to start.</param>
        /// <returns>A big-endian reading of whatever value is in those bytes.</returns>
        public static ushort ToUInt16BigEndian(byte[] data, int startIndex)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            byte[] bytesToConvert = new byte[2];
            Array.Copy(data, startIndex, bytesToConvert, 0, 2);

            if (System.BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytesToConvert);
            }

            return System.BitConverter.ToUInt16(bytesToConvert, 0);
        }

        /// <summary>
        /// Converts (big-endian) the four bytes in a byte array to a int.
        /// </summary>
        /// <param name="data">The array of bytes to convert.</param>
        /// <param name="startIndex">The index from which to start.</param>
        /// <returns>A big-endian reading of whatever value is in those bytes.</returns>
        public static int ToInt32BigEndian(byte[] data, int startIndex)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            byte[] bytesToConvert = new byte[4];
            // Needs four bytes from startIndex on; for a 6-byte array startIndex may be at most 2.
            Array.Copy(data, startIndex, bytesToConvert, 0, 4);

            if (System.BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytesToConvert);
            }

            return System.BitConverter.ToInt32(bytesToConvert, 0);
        }

        /// <summary>
        /// Converts (big-endian) the four bytes in a byte array to a uint.
        /// </summary>
        /// <param name="data">The array of bytes to convert.</param>
        /// <param name="startIndex">The index from which to start.</param>
        /// <returns>A big-endian reading of whatever value is in those bytes.</returns>
        public static uint ToUInt32BigEndian(byte[] data, int startIndex)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            byte[] bytesToConvert = new byte[4];
            Array.Copy(data, startIndex, bytesToConvert, 0, 4);

            if (System.BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytesToConvert);
            }

            // The top bit counts as a magnitude bit here, so {0x80, 0, 0, 0} gives 2147483648,
            // while ToInt32BigEndian gives int.MinValue.
            return System.BitConverter.ToUInt32(bytesToConvert, 0);
        }
    }
}
