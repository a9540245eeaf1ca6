/*
 * Checks DIYZUQQ end to end through its private handlers. Each test gets a new shown window and a
 * fresh install folder holding Bin and a packed Res.rdb. It acts as a user would with drops,
 * clicks and answered boxes, then reads back the log, control states and files on disk. Background
 * work is awaited by pumping messages until a control flips. The extraction folder under the test
 * directory is shared by every test, which is why the assembly runs tests one at a time.
 */
namespace PRIVIBEX.Tests
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using PRIVIBEX.QQ;
    using PRIVIBEX.RDB;
    using Xunit;

    public class FormTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so these run again for every test.
        /// </summary>
        private readonly DIYZUQQ form = Ui.Open();
        private readonly string install = Ui.InstallFolder();

        public void Dispose()
        {
            this.form.Close();
            this.form.Dispose();
        }

        [Fact]
        public void StartLogsProductAndBackupNoticeAndShowsAbout()
        {
            string[] log = Ui.Log(this.form);
            // Startup writes exactly two rows: the product line with its version, then the backup
            // notice.
            Assert.Equal(2, log.Length);
            Assert.StartsWith("PRIVIBEX.QQ 1.0.0", log[0]);
            Assert.Equal("作者无法保证可靠性，系统会自动备份最后一次使用的RDB文件。若发生错误，还原就行了！", log[1]);
            Assert.Contains("解包", Ui.Get<Label>(this.form, "lblAbout").Text);
        }

        [Fact]
        public void DroppedShortcutToBinFillsBothPaths()
        {
            string lnk = Path.Combine(Ui.TempDir(), "QQ.lnk");
            // The shortcut targets QQ.exe inside Bin, yet the folder field must show the install
            // root two levels up and the archive path must be Res.rdb there.
            Ui.WriteShortcut(lnk, this.install + @"\Bin\QQ.exe");
            Ui.Drop(this.form, "txtFolder_DragDrop", lnk);
            Assert.Equal(this.install, Ui.Get<TextBox>(this.form, "txtFolder").Text);
            Assert.Equal(this.install + @"\Res.rdb", Ui.Get<TextBox>(this.form, "txtRdbPath").Text);
        }

        [Fact]
        public void DroppedFolderWithoutArchiveIsRefused()
        {
            // Bin holds no Res.rdb, so the handler may raise up to two boxes. The first is
            // answered OK and the second Cancel, and both fields must stay empty.
            Ui.Answer(DialogResult.OK, DialogResult.Cancel);
            Ui.Drop(this.form, "txtFolder_DragDrop", Path.Combine(this.install, "Bin"));
            Assert.Equal("", Ui.Get<TextBox>(this.form, "txtFolder").Text);
            Assert.Equal("", Ui.Get<TextBox>(this.form, "txtRdbPath").Text);
        }

        [Fact]
        public void UnpackExtractsEnablesSaveAndBacksUp()
        {
            Ui.Unpack(this.form, this.install);
            foreach (string name in Ui.Bitmaps)
            {
                Assert.True(File.Exists(Path.Combine(Ui.ResFolder, name)), name);
            }
            Assert.True(Ui.Get<ToolStripButton>(this.form, "tsbSave").Enabled);
            Assert.True(Ui.Get<ToolStripMenuItem>(this.form, "tsmiSave").Enabled);
            // Unpacking also leaves Res.rdb.bak byte for byte equal to the archive it read.
            Assert.Equal(File.ReadAllBytes(Path.Combine(this.install, "Res.rdb")), File.ReadAllBytes(Path.Combine(this.install, "Res.rdb.bak")));

            // A second unpack turns the save controls off while it runs. Waiting for btnSave keeps
            // the test from ending mid-work.
            Ui.Call(this.form, "btnRunUnpack_Click", EventArgs.Empty);
            Assert.False(Ui.Get<ToolStripButton>(this.form, "tsbSave").Enabled);
            Assert.False(Ui.Get<ToolStripMenuItem>(this.form, "tsmiSave").Enabled);
            Ui.PumpUntil(() => Ui.Get<Button>(this.form, "btnSave").Enabled);
        }

        [Fact]
        public void DroppedPictureIsTakenAndTextFileRefused()
        {
            string dir = Ui.TempDir();
            File.WriteAllText(Path.Combine(dir, "a.txt"), "not a picture");
            Ui.Drop(this.form, "pbxView_DragDrop", Path.Combine(dir, "a.txt"));
            // A file that is not an image leaves the picture field null.
            Assert.Null(Ui.Get<Bitmap>(this.form, "bmp"));

            new Bitmap(4, 4).Save(Path.Combine(dir, "a.png"), ImageFormat.Png);
            Ui.Drop(this.form, "pbxView_DragDrop", Path.Combine(dir, "a.png"));
            Assert.Equal(new Size(4, 4), Ui.Get<Bitmap>(this.form, "bmp").Size);
        }

        [Fact]
        public void SaveWithoutPictureWarnsAndWritesNothing()
        {
            Ui.Unpack(this.form, this.install);
            byte[] before = File.ReadAllBytes(Path.Combine(this.install, "Res.rdb"));
            // With no picture loaded, saving only logs a warning. The archive bytes are compared
            // to prove nothing was written.
            Ui.Call(this.form, "btnSave_Click", EventArgs.Empty);
            Assert.Equal("您还没有导入图片！请导入或图片或拖动图片到预览窗口！", Ui.Log(this.form).Last());
            Assert.Equal(before, File.ReadAllBytes(Path.Combine(this.install, "Res.rdb")));
        }

        [Fact]
        public void SaveRepacksCropsOfThePicture()
        {
            Ui.Unpack(this.form, this.install);
            string png = Path.Combine(Ui.TempDir(), "pic.png");
            // The picture is 668 by 436, with rows 0 to 217 red and rows 218 to 435 blue, so a
            // crop's colour at one sample point shows which half it came from.
            using (Bitmap picture = new Bitmap(668, 436))
            {
                using (Graphics g = Graphics.FromImage(picture))
                {
                    g.Clear(Color.Red);
                    g.FillRectangle(Brushes.Blue, 0, 218, 668, 218);
                }
                picture.Save(png, ImageFormat.Png);
            }
            Ui.Drop(this.form, "pbxView_DragDrop", png);
            Ui.Answer(DialogResult.No);
            Ui.Call(this.form, "btnSave_Click", EventArgs.Empty);
            Assert.False(Ui.Get<ToolStripButton>(this.form, "tsbSave").Enabled);
            Assert.False(Ui.Get<ToolStripMenuItem>(this.form, "tsmiSave").Enabled);
            // Done once the save button is back on and only the main window is open, meaning the
            // box answered No has closed.
            Ui.PumpUntil(() => Ui.Get<ToolStripButton>(this.form, "tsbSave").Enabled && Application.OpenForms.Count == 1);

            string output = Ui.TempDir();
            new RDB().Extract(Path.Combine(this.install, "Res.rdb"), output);
            // Expected sizes for Ui.Bitmaps in order; each is 334 wide, half of 668.
            Size[] sizes = new Size[] { new Size(334, 64), new Size(334, 218), new Size(334, 34) };
            for (int i = 0; i < 3; i++)
            {
                using (Bitmap crop = new Bitmap(Path.Combine(output, Ui.Bitmaps[i])))
                {
                    Assert.Equal(sizes[i], crop.Size);
                    // At sample point (10, 5) the first two crops lie in the red half and the
                    // third in the blue half.
                    Assert.Equal(i == 2 ? Color.Blue.ToArgb() : Color.Red.ToArgb(), crop.GetPixel(10, 5).ToArgb());
                }
            }
            // The non-bitmap entry is repacked with its contents unchanged.
            Assert.Equal("<keep/>", File.ReadAllText(Path.Combine(output, Ui.Other)));
        }

        [Fact]
        public void RestoreCopiesBackupOverArchiveAndWarnsWithoutOneOrWhenHeld()
        {
            string rdb = Path.Combine(this.install, "Res.rdb");
            // Dropping the folder itself sets the archive path. The restore then finds no
            // Res.rdb.bak and logs a warning.
            Ui.Drop(this.form, "txtFolder_DragDrop", this.install);
            Ui.Answer(DialogResult.Yes);
            Ui.Call(this.form, "tsbBak_Click", EventArgs.Empty);
            Assert.Equal("不存在备份文件！可能被删除了！如果QQ无法启动！可以重装QQ或别的电脑拷贝一个同版本的Res.rdb文件替换！", Ui.Log(this.form).Last());

            File.WriteAllText(rdb + ".bak", "backup");
            // With a backup present, two boxes are answered Yes then No, and the archive ends up
            // holding the backup's text.
            Ui.Answer(DialogResult.Yes, DialogResult.No);
            Ui.Call(this.form, "tsbBak_Click", EventArgs.Empty);
            Assert.Equal("backup", File.ReadAllText(rdb));

            // An exclusive handle on Res.rdb makes the copy fail, which must show up as a logged
            // message rather than an exception.
            using (new FileStream(rdb, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Ui.Answer(DialogResult.Yes);
                Ui.Call(this.form, "tsbBak_Click", EventArgs.Empty);
            }
            Assert.Equal("文件还原失败！请先关闭QQ后再试！", Ui.Log(this.form).Last());
        }

        [Fact]
        public void ClosingRemovesTheExtractionFolder()
        {
            Ui.Unpack(this.form, this.install);
            Assert.True(Directory.Exists(Ui.ResFolder));
            this.form.Close();
            // Closing the window deletes the folder that unpacking created.
            Assert.False(Directory.Exists(Ui.ResFolder));
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            Ui.Call(this.form, "tsbExit_Click", EventArgs.Empty);
            Assert.DoesNotContain(this.form, Application.OpenForms.Cast<Form>());
        }

        [Fact]
        public void BuildShipsCompiledHelpBesideTheProgram()
        {
            byte[] help = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help.chm"));
            // Compiled HTML Help files begin with the ASCII signature ITSF, so this checks
            // help.chm is copied beside the tests.
            Assert.Equal("ITSF", System.Text.Encoding.ASCII.GetString(help, 0, 4));
        }
    }
}
