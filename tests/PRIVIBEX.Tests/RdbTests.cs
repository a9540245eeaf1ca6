/*
 * Exercises the RDB archive class without any window. A packed folder must extract back byte for
 * byte, with action and progress events in a fixed order. Files too short or with a wrong header
 * are reported and not extracted. An entry whose name climbs out of the target folder is skipped
 * while the others are still written.
 */
namespace PRIVIBEX.Tests
{
    using System.Collections.Generic;
    using System.IO;
    using PRIVIBEX.RDB;
    using Xunit;

    public class RdbTests
    {
        [Fact]
        public void PackedFolderVerifiesAndExtractsToTheSameFiles()
        {
            string dir = Ui.TempDir();
            Directory.CreateDirectory(Path.Combine(dir, "src", "Sub", "Deep"));
            File.WriteAllBytes(Path.Combine(dir, "src", "a.bin"), new byte[] { 1, 2, 3 });
            File.WriteAllText(Path.Combine(dir, "src", "Sub", "b.txt"), "bee");
            File.WriteAllBytes(Path.Combine(dir, "src", "Sub", "Deep", "c.bin"), new byte[0]);
            RDB db = new RDB();
            List<string> actions = new List<string>();
            List<string> progress = new List<string>();
            // Each progress row pairs CurrentIndex, read when the event fires, with the entry
            // name.
            db.ActionChanged += (s, e) => actions.Add(e.Param);
            db.ProgressChanged += (s, e) => progress.Add(db.CurrentIndex + ":" + e.Param);
            string rdb = Path.Combine(dir, "x.rdb");

            db.PackageFolder(Path.Combine(dir, "src"), rdb);
            Assert.Equal(3u, db.FileCount);
            Assert.Equal(new[] { "扫描文件列表", "正在扫描文件信息", "正在创建文件索引分布", "创建包文件", "写入索引表", "写入文件内容" }, actions);
            // First comes one event at index 0 with no name, then one per entry. The order is an
            // ordinal sort of the slash-separated names, so upper-case Sub comes before a.bin.
            Assert.Equal(new[] { "0:", "1:Sub/Deep/c.bin", "2:Sub/b.txt", "3:a.bin" }, progress);

            Assert.Equal(RdbFileHeader.HeaderVerifyResult.Verifyed, db.VerifyFile(rdb));
            actions.Clear();
            progress.Clear();
            db.Extract(rdb, Path.Combine(dir, "out"));
            Assert.Equal(3u, db.FileCount);
            Assert.Equal(new[] { "正在读取文件头", "读取文件索引", "正在导出文件" }, actions);
            // Extraction reports every entry twice, once while the index is read and once while
            // exporting, each pass counting from 1.
            Assert.Equal(new[] { "0:", "1:Sub/Deep/c.bin", "2:Sub/b.txt", "3:a.bin", "1:Sub/Deep/c.bin", "2:Sub/b.txt", "3:a.bin" }, progress);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(dir, "out", "a.bin")));
            Assert.Equal("bee", File.ReadAllText(Path.Combine(dir, "out", "Sub", "b.txt")));
            // Zero-length entries are written as empty files.
            Assert.Empty(File.ReadAllBytes(Path.Combine(dir, "out", "Sub", "Deep", "c.bin")));
        }

        [Fact]
        public void ShortFilesAndWrongMagicAreToldAndNotExtracted()
        {
            string dir = Ui.TempDir();
            // Twelve bytes is too short for a header, while the second file is long enough but
            // starts with the wrong bytes.
            File.WriteAllText(Path.Combine(dir, "short.rdb"), "531E98204F85");
            File.WriteAllText(Path.Combine(dir, "wrong.rdb"), "0000000000000000 and more");
            RDB db = new RDB();
            Assert.Equal(RdbFileHeader.HeaderVerifyResult.FileTooShort, db.VerifyFile(Path.Combine(dir, "short.rdb")));
            Assert.Equal(RdbFileHeader.HeaderVerifyResult.HeaderMisMatch, db.VerifyFile(Path.Combine(dir, "wrong.rdb")));

            List<string> actions = new List<string>();
            db.ActionChanged += (s, e) => actions.Add(e.Param);
            db.Extract(Path.Combine(dir, "wrong.rdb"), Path.Combine(dir, "out"));
            Assert.Equal(new[] { "正在读取文件头", "文件头读取失败" }, actions);
            // Extraction stops after the header check fails and never creates the target folder.
            Assert.False(Directory.Exists(Path.Combine(dir, "out")));
        }

        [Fact]
        public void EntryClimbingOutOfTheTargetFolderIsNotWritten()
        {
            string dir = Ui.TempDir();
            RdbFileItemHeader evil = new RdbFileItemHeader { FileName = "../evil.txt", FileSize = 1 };
            RdbFileItemHeader good = new RdbFileItemHeader { FileName = "good.txt", FileSize = 1, FileDataOffset = 1 };
            // The index size is the sum of both item headers, so the data section starts right
            // after them.
            RdbFileHeader header = new RdbFileHeader { FileCount = 2, IndexHeaderSize = evil.FileHeaderBytesCount + good.FileHeaderBytesCount };
            using (FileStream fs = File.Create(Path.Combine(dir, "evil.rdb")))
            {
                // The data is two bytes. Evil, at offset 0, points to E and good, at offset 1,
                // points to G, so offsets count from the start of that section.
                foreach (byte[] part in new[] { header.HeaderBytes, evil.FileHeaderBytes, good.FileHeaderBytes, new byte[] { (byte)'E', (byte)'G' } })
                {
                    fs.Write(part, 0, part.Length);
                }
            }

            new RDB().Extract(Path.Combine(dir, "evil.rdb"), Path.Combine(dir, "out"));
            // The name ../evil.txt would resolve to dir, one level above out.
            Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
            Assert.Equal("G", File.ReadAllText(Path.Combine(dir, "out", "good.txt")));
        }
    }
}
