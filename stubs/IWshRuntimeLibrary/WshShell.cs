// Stand-in for the Windows Script Host shell object (COM, IWshRuntimeLibrary), which Mono does
// not have. It holds only what the program calls: WshShell.CreateShortcut and the shortcut's
// TargetPath, read from the .lnk file itself (Shell Link binary format).
namespace IWshRuntimeLibrary
{
    using System;
    using System.IO;
    using System.Text;

    public interface IWshShortcut
    {
        string TargetPath { get; }
    }

    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        private const uint HasLinkTargetIDList = 0x1;
        private const uint HasLinkInfo = 0x2;
        private const uint VolumeIDAndLocalBasePath = 0x1;
        private const int ShellLinkHeaderSize = 0x4C;

        private string _TargetPath = string.Empty;
        public string TargetPath { get { return _TargetPath; } }

        /// <summary>
        /// Skips the header and the item ID list, then takes the local base path that the
        /// LinkInfo structure points to; a link without one keeps an empty target.
        /// </summary>
        public WshShortcut(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            uint linkFlags = BitConverter.ToUInt32(data, 0x14);
            int linkInfo = ShellLinkHeaderSize;
            if ((linkFlags & HasLinkTargetIDList) != 0)
            {
                linkInfo += 2 + BitConverter.ToUInt16(data, linkInfo);
            }
            if ((linkFlags & HasLinkInfo) != 0 && (BitConverter.ToUInt32(data, linkInfo + 8) & VolumeIDAndLocalBasePath) != 0)
            {
                int start = linkInfo + BitConverter.ToInt32(data, linkInfo + 0x10);
                _TargetPath = Encoding.Default.GetString(data, start, Array.IndexOf(data, (byte)0, start) - start);
            }
        }
    }
}
