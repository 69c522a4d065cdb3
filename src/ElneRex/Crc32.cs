/*
 * Computes 32-bit CRC checksums using a 256-entry lookup table that each instance builds in its
 * constructor, processing input bits least significant first. ComputeChecksum returns the value as
 * a uint, and ComputeChecksumBytes returns its bytes in the machine's byte order.
 */
using System;

namespace ElneRex
{
    public class Crc32
    {
        uint[] table;

        public Crc32()
        {
            uint poly = 0xedb88320;
            table = new uint[256];
            uint temp = 0;
            for (uint i = 0; i < table.Length; ++i)
            {
                temp = i;
                for (int j = 8; j > 0; --j)
                {
                    if ((temp & 1) == 1)
                    {
                        temp = ((temp >> 1) ^ poly);
                    }
                    else
                    {
                        temp >>= 1;
                    }
                }
                table[i] = temp;
            }
        }

        public uint ComputeChecksum(byte[] bytes)
        {
            // The register starts as all ones and the result is inverted, so an empty array gives
            // 0.
            uint crc = 0xffffffff;
            for (int i = 0; i < bytes.Length; ++i)
            {
                byte index = (byte)(((crc) & 0xff) ^ bytes[i]);
                crc = (crc >> 8) ^ table[index];
            }
            return ~crc;
        }

        public byte[] ComputeChecksumBytes(byte[] bytes)
        {
            return BitConverter.GetBytes(ComputeChecksum(bytes));
        }
    }
}
