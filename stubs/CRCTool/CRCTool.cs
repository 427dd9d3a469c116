// Stand-in for the outside library Communication.IO.Tools.CRCTool, which cannot be had.
// Only the members the suite calls: CRC-32 hands on to System.IO.Hashing.Crc32,
// CRC-16 is the common CRC-16 (polynomial 0x8005 reflected, initial value 0).
using System;
using System.IO.Hashing;

namespace Communication.IO.Tools
{
    public class CRCTool
    {
        public enum CRCCode { CRC16, CRC32 }

        private CRCCode code_ = CRCCode.CRC32;

        public void Init(CRCCode code)
        {
            code_ = code;
        }

        public ulong crctablefast(byte[] data)
        {
            if (code_ == CRCCode.CRC32)
            {
                return Crc32.HashToUInt32(data);
            }
            return crctable16(data, 0, data.Length);
        }

        public ushort crctable16(byte[] data, int offset, int length)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }
    }
}
