/*
 * Builds test fixtures and drives the form. InstallFolder packs a small Res.rdb beside an empty
 * Bin folder, and Open shows the form under a WinForms synchronization context. Drop wraps a path
 * as a file drop passed to a handler through Call. PumpUntil runs the message loop until a
 * condition holds, which lets background work finish and lets the timer in Answer fire.
 * WriteShortcut writes the .lnk layout that WshShortcut reads.
 */
namespace PRIVIBEX.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using PRIVIBEX.LIB;
    using PRIVIBEX.QQ;
    using PRIVIBEX.RDB;

    /// <summary>
    /// Drives a shown DIYZUQQ the way its controls do: private handlers are reached by
    /// reflection, and modal boxes are answered by a WinForms timer.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Entry names inside the archive. Order matters, because the save test pairs index i with
        /// an expected crop size.
        /// </summary>
        public static readonly string[] Bitmaps = new string[] { "LoginPanel/MiniLoginPanel_DefaultBanner.bmp", "LoginPanel/MiniLoginPanel_WinBkg.bmp", "AppFramework/LoginPanel/MiniLoginPanel_BtnBkg.bmp" };
        public const string Other = "LoginPanel/MiniLoginPanel.xml";
        /// <summary>
        /// The folder the form unpacks into lies under the test output directory, so every test
        /// shares it.
        /// </summary>
        public static readonly string ResFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Res");

        public static string TempDir()
        {
            // Format N gives 32 hex digits, so each call gets a new folder, and none is deleted
            // here.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// An install folder with Bin and a Res.rdb packed from blank bitmaps and one other file.
        /// </summary>
        public static string InstallFolder()
        {
            string dir = TempDir();
            string src = Path.Combine(dir, "src");
            foreach (string name in Bitmaps)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(src, name)));
                new Bitmap(8, 8).Save(Path.Combine(src, name), ImageFormat.Bmp);
            }
            File.WriteAllText(Path.Combine(src, Other), "<keep/>");
            string install = Path.Combine(dir, "QQ");
            Directory.CreateDirectory(Path.Combine(install, "Bin"));
            new RDB().PackageFolder(src, Path.Combine(install, "Res.rdb"));
            return install;
        }

        public static DIYZUQQ Open()
        {
            // Set before the form exists, so callbacks posted through the current context return
            // to this thread and run whenever messages are pumped.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            DIYZUQQ form = new DIYZUQQ();
            form.Show();
            // Lets messages queued by showing the window run before a test reads the form.
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(DIYZUQQ form, string field)
        {
            // A misspelt field name makes GetField return null, and this line then throws
            // NullReferenceException.
            return (T)typeof(DIYZUQQ).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Call(DIYZUQQ form, string handler, EventArgs e)
        {
            // Passes the form as sender; an exception inside the handler arrives wrapped in
            // TargetInvocationException.
            typeof(DIYZUQQ).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, e });
        }

        public static void Drop(DIYZUQQ form, string handler, string path)
        {
            DataObject data = new DataObject(DataFormats.FileDrop, new string[] { path });
            Call(form, handler, new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None));
        }

        public static string[] Log(DIYZUQQ form)
        {
            return Get<LogView>(form, "log").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
        }

        /// <summary>
        /// Answers the next modal boxes in turn with the given results.
        /// </summary>
        public static void Answer(params DialogResult[] answers)
        {
            Queue<DialogResult> queue = new Queue<DialogResult>(answers);
            // A box stays in OpenForms until it finishes closing, so this set keeps one box from
            // taking two answers.
            HashSet<Form> answered = new HashSet<Form>();
            // A WinForms timer ticks on the UI thread, including inside a modal box's own message
            // loop, which is where the box is found.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && !answered.Contains(f));
                if (box != null)
                {
                    answered.Add(box);
                    // Setting DialogResult closes a modal form and ShowDialog returns that value.
                    // With Answer(OK, Cancel), the first new box gets OK and the next gets Cancel.
                    box.DialogResult = queue.Dequeue();
                }
                if (queue.Count == 0)
                {
                    // The timer stops only once every answer is used up.
                    timer.Dispose();
                }
            };
            timer.Start();
        }

        public static void PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                // Fails after 30 seconds instead of hanging.
                Xunit.Assert.True(watch.Elapsed.TotalSeconds < 30, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Drops the install folder on txtFolder and unpacks it, as the user does before a save.
        /// </summary>
        public static void Unpack(DIYZUQQ form, string install)
        {
            Drop(form, "txtFolder_DragDrop", install);
            Call(form, "btnRunUnpack_Click", EventArgs.Empty);
            PumpUntil(() => Get<Button>(form, "btnSave").Enabled);
        }

        /// <summary>
        /// A shortcut in the Shell Link binary format whose LinkInfo holds target as its local
        /// base path.
        /// </summary>
        public static void WriteShortcut(string lnk, string target)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(lnk)))
            {
                // Header size 0x4C is followed by the Shell Link class ID. That places the flags
                // written next at 0x14, where WshShortcut reads them. Value 0x2 sets only
                // HasLinkInfo, so no ID list follows.
                w.Write(0x4C);
                w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                w.Write(0x2);
                // Zero fill up to 0x4C, so LinkInfo starts right after the header.
                w.Write(new byte[0x4C - 0x18]);
                byte[] path = Encoding.Default.GetBytes(target + "\0");
                // VolumeID sits at 0x1C inside LinkInfo and takes 0x11 bytes, so the base path
                // starts at 0x2D. The reader adds that offset to 0x4C.
                int volumeId = 0x1C, basePath = volumeId + 0x11;
                // Writes the LinkInfo size, its header size, flags 1 for VolumeID and local base
                // path, both offsets, and a zero network offset. The suffix offset points at the
                // trailing zero byte.
                w.Write(basePath + path.Length + 1);
                w.Write(0x1C);
                w.Write(1);
                w.Write(volumeId);
                w.Write(basePath);
                w.Write(0);
                w.Write(basePath + path.Length);
                // VolumeID: size, drive type, serial 0, label offset 0x10, then the empty label's
                // zero byte.
                w.Write(0x11);
                w.Write(3);
                w.Write(0);
                w.Write(0x10);
                w.Write((byte)0);
                // The path already ends in the zero byte where the reader stops; the last byte is
                // the empty common path suffix.
                w.Write(path);
                w.Write((byte)0);
            }
        }
    }
}
