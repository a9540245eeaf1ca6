/*
 * Packs a folder tree into one package file and extracts such a package back into a folder. The
 * package holds a fixed header, then an index table with one entry per file, then all file
 * contents stored back to back. Extract reads the header and then FileCount index entries, and
 * streams each entry's bytes in index order. PackageFolder lists the files, builds entries with
 * relative names and running offsets, and writes header, index and contents in that same order.
 * Both operations reset and refill the same instance fields and report progress through
 * ActionChanged and ProgressChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace PRIVIBEX.RDB
{
    public class RDB
    {
        /// <summary>
        /// Number of entries in the package: read from the header when extracting, or the count of
        /// files found when packaging. It caps how many index entries ExtractIndex reads.
        /// </summary>
        private uint _FileCount;
        public uint FileCount
        {
            get { return _FileCount; }
            set { _FileCount = value; }
        }

        /// <summary>
        /// One event-args object is shared by both events, so each raise overwrites Param. A
        /// handler that keeps the object will later see a different value.
        /// </summary>
        StringParaEventArgs evgObj = new StringParaEventArgs();
        public class StringParaEventArgs : EventArgs
        {
            private string _Param;
            public string Param { get { return _Param; } set { _Param = value; } }

        }
        /// <summary>
        /// 提取操作步骤发生改变时,引发
        /// </summary>
        public event EventHandler<StringParaEventArgs> ActionChanged;
        
        protected virtual void OnActionChanged(string actName)
        {
            evgObj.Param = actName;
            if (ActionChanged != null)
            {
                ActionChanged(this, evgObj);
            }
        }
        /// <summary>
        /// Position of the entry being handled, starting at 1. ExtractIndex counts it up as entries
        /// are read, then ExtractFile and PackageFolder set it to i + 1, so with 3 entries it ends
        /// at 3.
        /// </summary>
        private int _CurrentIndex;
        /// <summary>
        /// 指示当前进度
        /// </summary>
        public int CurrentIndex { get { return _CurrentIndex; } set { _CurrentIndex = value; } }

        public event EventHandler<StringParaEventArgs> ProgressChanged;
        
        protected virtual void OnProgressChanged(string curFile)
        {
            evgObj.Param = curFile;
            if (ProgressChanged != null)
            {
                ProgressChanged(this, evgObj);
            }
        }

        private uint _FileHeaderAddress;
        public uint FileHeaderAddress { get { return _FileHeaderAddress; } set { _FileHeaderAddress = value; } }

        /// <summary>
        /// Holds the index table size in bytes; the data area starts at FileHeaderAddress plus this
        /// value.
        /// </summary>
        private uint _FileDataAddressOffset;
        public uint FileDataAddressOffset { get { return _FileDataAddressOffset; } set { _FileDataAddressOffset = value; } }

        private string _FilePath;
        public string FilePath { get { return _FilePath; } set { _FilePath = value; } }

        private RdbFileHeader _FileHeader;
        public RdbFileHeader FileHeader { get { return _FileHeader; } set { _FileHeader = value; } }

        /// <summary>
        /// Entries in package order. The order matters because contents are stored back to back in
        /// this same order.
        /// </summary>
        private List<RdbFileItemHeader> _IndexList;
        internal List<RdbFileItemHeader> IndexList { get { return _IndexList; } set { _IndexList = value; } }

        /// <summary>
        /// The index and export steps run only when the header signature matches; otherwise only a
        /// failure action is reported.
        /// </summary>
        public void Extract(string filePath, string saveTo)
        {
            OnActionChanged("正在读取文件头");
            _FileCount = 0;
            _CurrentIndex = 0;
            _IndexList = null;
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    if (!ExtractHeader(reader))
                    {
                        OnActionChanged("文件头读取失败");
                    }
                    else
                    {
                        OnActionChanged("读取文件索引");
                        ExtractIndex(reader);
                        OnActionChanged("正在导出文件");
                        ExtractFile(reader, saveTo);
                    }
                }
            }
        }
        public void ExtractFile(BinaryReader reader, string savePath)
        {
            // Contents start right after the index table. Each file is then read in turn by its
            // FileSize, so the per-entry FileDataOffset is not used here.
            reader.BaseStream.Seek(_FileHeader.FileDataOffset, SeekOrigin.Begin);
            for (int i = 0; i < _IndexList.Count; i++)
            {
                _CurrentIndex = i + 1;
                OnProgressChanged( _IndexList[i].FileName);
                byte[] rawBytes = new byte[_IndexList[i].FileSize];
                // The bytes are read before the path check, so a skipped entry still moves the
                // stream forward and the next file starts at the right position.
                reader.Read(rawBytes, 0, rawBytes.Length);
                string saveFileName = Path.Combine(savePath, _IndexList[i].FileName);
                try
                {
                    // Entries whose name resolves outside savePath, for example through ..
                    // segments or a rooted name, are skipped without writing.
                    if (!IsInsideFolder(savePath, saveFileName))
                    {
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(saveFileName));
                    File.WriteAllBytes(saveFileName, rawBytes);
                }
                catch (Exception)
                {
                    // Any failure to create the folder or write the file shows a warning and ends
                    // the whole export; the remaining entries are not written.
                    MessageBox.Show("文件保存失败,请确认你对目标文件夹具有访问权限!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
        }
        /// <summary>
        /// Compares fully resolved paths, so relative segments are collapsed before the prefix
        /// test. An empty folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator makes the test match whole folder names: C:\out\ is not a
            // prefix of C:\outside\a.txt, although C:\out would be.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 读取文件头数据
        /// </summary>
        /// <returns></returns>
        public bool ExtractHeader(BinaryReader reader)
        {
            // Only on success are the index position, index size and file count copied into this
            // object for the later index and export steps.
            RdbFileHeader header = new RdbFileHeader();
            if (header.ReadFileHeader(reader))
            {
                _FileHeader = header;
                _FileHeaderAddress = header.FileHeaderOffset;
                _FileDataAddressOffset = header.IndexHeaderSize;
                _FileCount = header.FileCount;
                OnProgressChanged("");
                return true;
            }

            return false;
        }
        /// <summary>
        /// 读取文件索引
        /// </summary>
        /// <returns></returns>
        public bool ExtractIndex(BinaryReader reader)
        {

            reader.BaseStream.Seek(_FileHeaderAddress, SeekOrigin.Begin);
            _IndexList = new List<RdbFileItemHeader>();
            // Reads entries one after another from the index position. It stops at the end of the
            // stream or after FileCount entries, whichever comes first, and always returns true.
            while (reader.PeekChar() != -1 && _IndexList.Count < _FileCount)
            {
                RdbFileItemHeader fileHead = new RdbFileItemHeader();
                fileHead.Read(reader);
                _IndexList.Add(fileHead);
                _CurrentIndex++;
                OnProgressChanged(fileHead.FileName);
            }
            return true;
        }
        /// <summary>
        /// Any existing file at saveTo is replaced.
        /// </summary>
        public void PackageFolder(string sourceFolder, string saveTo)
        {

            _FileCount = 0;
            _CurrentIndex = 0;
            _IndexList = null;
            OnProgressChanged("");
            OnActionChanged("扫描文件列表");
            //获取所有文件名
            List<string> fileList = SearchFileList(sourceFolder, null);
            _FileCount = (uint)fileList.Count;
            OnActionChanged("正在扫描文件信息");
            //填充索引列表
            SearchIndexInfo(fileList, sourceFolder);
            OnActionChanged("正在创建文件索引分布");
            // Index size is the sum of each entry's encoded length. Names of 5 and 7 characters
            // give 28 + 32 = 60 bytes.
            uint allIndexLength = (uint)IndexList.Sum(s => s.FileHeaderBytesCount);
            //创建包文件的文件头
            _FileHeader = new RdbFileHeader() { FileCount = FileCount };
            _FileHeader.IndexHeaderSize = allIndexLength;

            OnActionChanged("创建包文件");
            using (FileStream fs = new FileStream(saveTo, FileMode.Create, FileAccess.Write))
            {
                using (BinaryWriter writer = new BinaryWriter(fs))
                {
                    //写入文件头
                    byte[] outData = _FileHeader.HeaderBytes;
                    writer.Write(outData, 0, outData.Length);
                    OnActionChanged("写入索引表");
                    //依次写入文件索引
                    for (int i = 0; i < _IndexList.Count; i++)
                    {
                        outData = _IndexList[i].FileHeaderBytes;
                        writer.Write(outData, 0, outData.Length);
                    }
                    OnActionChanged("写入文件内容");
                    //依次写入文件内容
                    for (int i = 0; i < _IndexList.Count; i++)
                    {
                        _CurrentIndex = i + 1;
                        OnProgressChanged( IndexList[i].FileName);
                        // Contents go out in index order with no padding, matching the running
                        // offsets from SearchIndexInfo and the reads in ExtractFile.
                        outData = File.ReadAllBytes(IndexList[i].FullPath);
                        writer.Write(outData, 0, outData.Length);

                    }


                }

            }
        }
        /// <summary>
        /// 读取文件夹下的所有文件列表
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<string> SearchFileList(string folder, List<string> list)
        {

            // Recursive calls pass the same list, so every level adds to one collection.
            if (list == null)
            {
                list = new List<string>();
            }
            // Subfolders are walked first, so files in deeper folders are listed before the files
            // directly in this folder.
            Array.ForEach(Directory.GetDirectories(folder), s => SearchFileList(s, list));
            Array.ForEach(Directory.GetFiles(folder), s => list.Add(s));
            return list;

        }
        /// <summary>
        /// 读取文件夹中所有文件路径信息
        /// </summary>
        /// <param name="filelist"></param>
        /// <param name="rootFolder"></param>
        private void SearchIndexInfo(List<string> filelist, string rootFolder)
        {
            _IndexList = new List<RdbFileItemHeader>();
            // Offsets are relative to the data area and add up the sizes before each file: files
            // of 10 and 20 bytes get offsets 0 and 10.
            uint fileOffsetCounter = 0;
            for (int i = 0; i < filelist.Count; i++)
            {
                // The stored name is the path with the root prefix removed and separators trimmed,
                // so C:\src\img\a.png under C:\src becomes img\a.png.
                FileInfo curFileInfo = new FileInfo(filelist[i]);
                RdbFileItemHeader fileHead = new RdbFileItemHeader()
                {
                    FileName = filelist[i].Remove(0, rootFolder.Length).Trim(Path.DirectorySeparatorChar),
                    FileSize = (uint)curFileInfo.Length,
                    FileDataOffset = fileOffsetCounter,
                    FullPath = filelist[i],
                };
                fileOffsetCounter += fileHead.FileSize;
                _IndexList.Add(fileHead);
            }
        }
        /// <summary>
        /// 读取文件头文件并判断文件合法性
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public RdbFileHeader.HeaderVerifyResult VerifyFile(string path)
        {
            // Checks only the 16-byte signature at the start of the file.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    return RdbFileHeader.VerifyFileHeader(reader);
                }
            }
        }
    }
}
