/*
 * Encodes and decodes the package header and the per-file index entries as little-endian binary
 * records. The header is a 16-character ASCII signature, then the file count at 0x10, the index
 * position at 0x14 and the index table size at 0x1C. RdbFileHeader verifies and reads these fields
 * and can rebuild the same bytes. Each RdbFileItemHeader record is a UTF-16 name ending in a zero
 * unit, followed by four 32-bit fields, of which only the data offset and the size are used.
 */
using System;
using System.Text;
using System.IO;

namespace PRIVIBEX.RDB
{
    /// <summary>
    /// 用于读取RDB Pacakage 文件头信息
    /// </summary>
    public class RdbFileHeader
    {
        /// <summary>
        /// Compared against the first 16 bytes by VerifyFileHeader; its length also sets
        /// HeaderLength.
        /// </summary>
        private string _Header = "531E98204F8542F0";
        private uint _FileCount;
        public uint FileCount
        {
            get { return _FileCount; }
            set { _FileCount = value; }
        }

        private uint _FileHeaderOffset;
        public uint FileHeaderOffset
        {
            get { return _FileHeaderOffset; }
            set { _FileHeaderOffset = value; }
        }
        private uint _IndexHeaderSize;
        public uint IndexHeaderSize
        {
            get { return _IndexHeaderSize; }
            set { _IndexHeaderSize = value; }
        }

        public string Header
        {
            get { return _Header; }
            set { _Header = value; }
        }
        public RdbFileHeader()
        {
            // 0x24 is 36, the length of HeaderBytes with the 16-character signature, so a package
            // written with this default has its index directly after the header.
            _FileHeaderOffset = 0x24;
        }

        public enum HeaderVerifyResult
        {
            FileTooShort,
            HeaderMisMatch,
            Verifyed
        }

        public static HeaderVerifyResult VerifyFileHeader(BinaryReader reader)
        {
            byte[] b = new byte[16];

            // Reads from the reader's current position; fewer than 16 bytes means the stream is
            // too short.
            if (reader.Read(b, 0, b.Length) != 16)
            {
                return HeaderVerifyResult.FileTooShort;
            }
            if (Encoding.ASCII.GetString(b)!="531E98204F8542F0")
            {
                return HeaderVerifyResult.HeaderMisMatch;
            }
            return HeaderVerifyResult.Verifyed;
        }

        public bool ReadFileHeader(BinaryReader reader)
        {
            if (VerifyFileHeader(reader) != HeaderVerifyResult.Verifyed)
            {
                return false;
            }
            // Verification has already consumed the signature, so the stream is rewound and the
            // header is read in full from offset 0.
            reader.BaseStream.Seek(0,SeekOrigin.Begin);

            byte[] b = new byte[16];
            reader.Read(b, 0, b.Length);

            _Header = Encoding.ASCII.GetString(b);
            _FileCount = reader.ReadUInt32();
            _FileHeaderOffset = reader.ReadUInt32();
            // Skips the 32-bit field at 0x18.
            reader.BaseStream.Seek(4, SeekOrigin.Current);
            _IndexHeaderSize = reader.ReadUInt32();
            return true;
        }

        public uint FileDataOffset { get
            {
                // With the index at 0x24 and a 60-byte index table, contents start at 96.
                return _IndexHeaderSize + _FileHeaderOffset;
            }
        }

        public byte[] HeaderBytes
        {
            get
            {
                byte[] data = new byte[HeaderLength];
                byte[] h = Encoding.ASCII.GetBytes(Header);
                System.Array.Copy(h, data, h.Length);
                // Bytes that are not written stay zero, including 0x18 to 0x1B and the padding up
                // to 36 bytes.
                Utility.WriteData(data, _FileCount, 0x10);
                Utility.WriteData(data, _FileHeaderOffset, 0x14);
                Utility.WriteData(data, _IndexHeaderSize, 0x1C);
                return data;
            }
        }
        public int HeaderLength
        {
            get
            {
                return _Header.Length + 20;
            }
        }
    }

    /// <summary>
    /// 用于读取RDB文件索引头信息
    /// </summary>
    public class RdbFileItemHeader
    {
        private string _FileName;
        private uint _FileDataOffset;
        private uint _FileSize;
        private RDB _Parent;
        private string _FullPath;

        public string GetFileAbsolutePath(string folder)
        {
            return Path.Combine(folder, _FileName);
        }

        public void Read(BinaryReader reader)
        {

            UInt16 curCharactor;
            StringBuilder fileName = new StringBuilder(100);
            // Each 16-bit unit up to the first zero unit becomes one char.
            while ((curCharactor = reader.ReadUInt16()) != 0)
            {
                fileName.Append((char)curCharactor);
            }
            _FileName = fileName.ToString();
            _FileDataOffset = reader.ReadUInt32();
            // Skips one 32-bit field after the offset and one after the size, matching the zeros
            // that FileHeaderBytes leaves there.
            reader.BaseStream.Seek(4, SeekOrigin.Current);
            _FileSize = reader.ReadUInt32();
            reader.BaseStream.Seek(4, SeekOrigin.Current);
        }

        public uint FileDataOffset { get { return _FileDataOffset; } set { _FileDataOffset = value; } }

        public byte[] FileHeaderBytes
        {
            get
            {
                byte[] data = new byte[FileHeaderBytesCount];
                byte[] fileName = Encoding.Unicode.GetBytes(_FileName);
                System.Array.Copy(fileName, data, fileName.Length);
                // A 5-character name gives a 28-byte record: name at 0 to 9, terminator at 10 and
                // 11, offset at 12, size at 20, zeros at 16 to 19 and 24 to 27.
                Utility.WriteData(data, _FileDataOffset, data.Length - 0x10);
                Utility.WriteData(data, _FileSize, data.Length - 8);
                return data;
            }
        }

        public uint FileHeaderBytesCount
        {
            get
            {
                // Encoded name plus a 2-byte terminator and four 4-byte fields.
                return (uint)(Encoding.Unicode.GetByteCount(FileName) + 16+2);
            }
        }

        public string FileName { get { return _FileName; } set { _FileName = value; } }
        public uint FileSize { get { return _FileSize; } set { _FileSize = value; } }
        public string FullPath { get { return _FullPath; } set { _FullPath = value; } }
        public RDB Parent { get { return _Parent; } set { _Parent = value; } }
    }
}
