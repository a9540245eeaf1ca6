/*
 * Drives a single window that reskins the messenger's login panel by working on its resource
 * archive. The user picks the install folder by browsing or by dropping a folder or shortcut,
 * which fills txtFolder and txtRdbPath. Unpacking then runs on unpackWorker: it extracts the
 * archive into a folder beside this program, named after the archive, and keeps a .bak copy of the
 * archive. An imported or dropped picture is held in bmp; saving stretches it to 334 by 218
 * pixels, writes crops of it over the extracted panel bitmaps, and repacks the folder onto the
 * archive on packWorker. Progress events that db raises on worker threads are marshalled back to
 * the UI thread, and Save stays disabled until an unpack has completed.
 */
namespace PRIVIBEX.QQ
{
    using PRIVIBEX.LIB;
    using PRIVIBEX.RDB;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Every path and image the form works on is held in its controls and fields rather than passed
    /// as parameters, so the steps must run in order: choose folder, unpack, import picture, save.
    /// </summary>
    public class DIYZUQQ : Form
    {
        private OpenFileDialog openDlg;
        /// <summary>
        /// Full path of the archive. Its file name without extension also names the extraction
        /// folder under the program's base directory, which unpack, save, pack and cleanup all use.
        /// It is read-only, so it changes only through browsing or dropping.
        /// </summary>
        private TextBox txtRdbPath;
        private GroupBox gbState;
        private ProgressBar wProgress;
        private Label label8;
        private Label label7;
        private Label label6;
        private Label wCurFile;
        private Label wFileOk;
        private Label wFileCount;
        private Label wActionName;
        private Label label5;
        private Label label1;
        private BackgroundWorker packWorker;
        private BackgroundWorker unpackWorker;
        private TabControl tabControl1;
        private TabPage tabMain;
        private TabPage tabAbout;
        private PictureBox pbxView;
        private LogView log;
        private Button btnRunUnpack;
        private Panel panHead;
        private ToolStrip tsTool;
        private ToolStripButton tsbOpenFolder;
        private ToolStripButton tsbSave;
        private ToolStripButton tsbHelp;
        private StatusStrip statusStrip1;
        private Panel panMain;
        private GroupBox gbView;
        private Label lblVote;
        private Label lblTishi;
        private Label lblFolder;
        /// <summary>
        /// Install folder. Save, pack and restore all refuse to run unless this directory exists,
        /// and the messenger is started from its Bin subfolder.
        /// </summary>
        private TextBox txtFolder;
        private Button btnCheckFolder;
        private GroupBox gbFile;
        private Button btnSave;
        private Button btnInputPic;
        private Label lblInfo1;
        private Label lblInfo2;
        private LinkLabel linkUrl;
        private ToolStripStatusLabel tsslState;
        private ToolStripButton tsbPic;
        private ToolStripButton tsbHome;
        private ToolStripButton tsbExit;
        private ToolStripButton tsbBak;
        private PictureBox pbIndexLogo;
        private PictureBox pbLiucheng;
        private Label lblLiucheng;
        private Label lblAbout;
        private LinkLabel linkLabel1;
        private GroupBox gbAbout;
        private ToolStripStatusLabel tsslCopyRight;
        private GroupBox gbAD;
        private Label lblAD;
        private PictureBox pbLogo;
        private ContextMenuStrip cmsMenu;
        private ToolStripMenuItem tsmiOpen;
        private ToolStripMenuItem tsmiPic;
        private ToolStripMenuItem tsmiSave;
        private ToolStripMenuItem tsmiBak;
        private ToolStripMenuItem tsmiHome;
        private ToolStripMenuItem tsmiHelp;
        private ToolStripMenuItem tsmiExit;
        /// <summary>
        /// Delegates kept so the db event handlers can call themselves again on the UI thread
        /// through Control.Invoke.
        /// </summary>
        private ActionHandler actionChanged;
        private ActionHandler progressChanged;
        /// <summary>
        /// Archive engine shared by both workers; its ActionChanged and ProgressChanged events are
        /// raised while the worker thread is running.
        /// </summary>
        private RDB db = new RDB();
        private IContainer components = null;
        /// <summary>
        /// Last-seen file count and index. db_ProgressChanged refreshes a label only when the
        /// engine's value differs from the cached one, and ResetStaticsInfo sets both to zero.
        /// </summary>
        private int lastCount;
        private int lastIndex;
        /// <summary>
        /// Picture to apply. It is null until one is imported or dropped; btnSave_Click checks for
        /// that and may replace it with a stretched 334 by 218 copy.
        /// </summary>
        private Bitmap bmp;

        /// <summary>
        /// InitializeComponent must run first, because the Init methods attach handlers to controls
        /// it creates and replace the two workers it built.
        /// </summary>
        public DIYZUQQ()
        {
            this.InitializeComponent();
            this.InitDbOper();
            this.InitPackWorker();
            this.InitUnpackWorker();
            // Lets a picture be dropped onto the preview; the drop handlers themselves are wired
            // in InitializeComponent.
            this.pbxView.AllowDrop = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void btnCheckFolder_Click(object sender, EventArgs e)
        {
            this.CheckQQFolder();
        }

        /// <summary>
        /// Loads the chosen picture into bmp and the preview. Image.FromFile keeps the file open
        /// for as long as the image lives, so the earlier picture is disposed; the cast to Bitmap
        /// relies on the dialog filter offering only raster formats.
        /// </summary>
        private void btnInputPic_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = "图片文件 (*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG|JPG (*.JPG)|*.JPG|BMP (*.BMP)|*.BMP|GIF (*.GIF)|*.GIF|PNG (*.PNG)|*.PNG",
                Title = "导入背景图片"
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Image image = Image.FromFile(dialog.FileName);
                if (this.bmp != null)
                {
                    this.bmp.Dispose();
                    this.pbxView.BackgroundImage.Dispose();
                }
                this.bmp = (Bitmap) image;
                this.pbxView.BackgroundImage = image;
                this.pbxView.BackgroundImageLayout = ImageLayout.Stretch;
                this.log.AddLogInfo(RowType.OK, "图片导入成功！");
            }
        }

        /// <summary>
        /// Deletes any earlier extraction first, so files left from a previous archive cannot end
        /// up in the next repack, then starts the background unpack.
        /// </summary>
        private void btnRunUnpack_Click(object sender, EventArgs e)
        {
            this.DeleteRes();
            this.RunUnpack();
        }

        /// <summary>
        /// Runs only when the install folder exists and a picture is loaded. Each target bitmap is
        /// rewritten only if the unpack produced it, and then the whole folder is repacked.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(this.txtFolder.Text))
            {
                this.log.AddLogInfo(RowType.Warring, "您还没有QQ安装目录文件夹");
            }
            else
            {
                if (this.bmp == null)
                {
                    this.log.AddLogInfo(RowType.Warring, "您还没有导入图片！请导入或图片或拖动图片到预览窗口！");
                    return;
                }
                // Same folder the unpack wrote to: for a Res.rdb archive, the base directory plus
                // "Res".
                string path = AppDomain.CurrentDomain.BaseDirectory + @"\" + Path.GetFileNameWithoutExtension(this.txtRdbPath.Text);
                string face = path + @"\LoginPanel\MiniLoginPanel_DefaultBanner.bmp";
                if (File.Exists(face))
                {
                    // Banner strip: the picture is stretched to 334 by 218, then its top 334 by 64
                    // pixels are kept.
                    this.SaveImage(this.bmp, face, 0, 0, 334, 64);
                }
                string file = path + @"\LoginPanel\MiniLoginPanel_WinBkg.bmp";
                if (File.Exists(file))
                {
                    // The window background takes the whole picture, so bmp itself is replaced by
                    // the stretched copy, and later SaveImage calls then skip their own resize.
                    // The stretch does not keep proportions: an 800 by 600 picture becomes 334 by
                    // 218.
                    if ((this.bmp.Width != 334) || (this.bmp.Height != 218))
                    {
                        this.bmp = KiResizeImage(this.bmp, 334, 218);
                    }
                    ImageFormatConvet(this.bmp, file, ImageFormat.Bmp);
                }
                string buttonFile = path + @"\AppFramework\LoginPanel\MiniLoginPanel_BtnBkg.bmp";
                if (File.Exists(buttonFile))
                {
                    // Button strip: rows 184 to 217 of the stretched picture. Since 184 plus 34
                    // equals the full height of 218, KiCut needs no clamping here.
                    this.SaveImage(this.bmp, buttonFile, 0, 184, 334, 34);
                }
                // Packing is asynchronous, so this returns before the archive is written.
                this.RunPack();
            }
        }

        /// <summary>
        /// ExistsRdb reopens this dialog when the chosen folder lacks Res.rdb, so the user is asked
        /// again until a valid folder is picked or the dialog is cancelled.
        /// </summary>
        private void CheckQQFolder()
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog
            {
                Description = "选择QQ安装目录！"
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.ExistsRdb(dialog.SelectedPath);
            }
        }

        /// <summary>
        /// Removes the extraction folder for the current archive. It does nothing before an archive
        /// is chosen, because the folder name comes from txtRdbPath.
        /// </summary>
        private void DeleteRes()
        {
            string path = this.txtRdbPath.Text;
            if (path != string.Empty)
            {
                string folder = AppDomain.CurrentDomain.BaseDirectory + @"\" + Path.GetFileNameWithoutExtension(path);
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// Closing the form also discards the extracted files, so each session must unpack again
        /// before it can save.
        /// </summary>
        private void DIYZUQQ_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.DeleteRes();
        }

        /// <summary>
        /// Accepts a folder only if Res.rdb sits directly inside it, and then sets both path boxes.
        /// </summary>
        private void ExistsRdb(string path)
        {
            string rdbFile = path + @"\Res.rdb";
            if (File.Exists(rdbFile))
            {
                this.txtFolder.Text = path;
                this.txtRdbPath.Text = rdbFile;
                this.log.AddLogInfo(RowType.OK, "QQ安装目录获取成功！");
            }
            else
            {
                this.log.AddLogInfo(RowType.Warring, "您选择或拖动的目录，系统无法识别是否为QQ目录！请手动选择！");
                MessageBox.Show("您选择或拖动的目录，系统无法识别是否为QQ目录！\n请手动选择！", "提示！", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.CheckQQFolder();
            }
        }

        private void DIYZUQQ_Load(object sender, EventArgs e)
        {
            // Replaces the title set in InitializeComponent; the log then opens with the product
            // name and version.
            this.Text = "PRIVIBEX QQ登陆框修改器 BY TOOLSITE.EXAMPLE";
            this.log.AddLogInfo(RowType.Title, string.Format("{0} {1}", Application.ProductName, Application.ProductVersion));
            this.log.AddLogInfo(RowType.LogInfo, "作者无法保证可靠性，系统会自动备份最后一次使用的RDB文件。若发生错误，还原就行了！");
        }

        /// <summary>
        /// Finds the install folder starting from the folder a shortcut points into, and returns
        /// empty when nothing fits. If the last path segment contains "bin" in any letter case, the
        /// parent is taken instead (D:\App\Bin gives D:\App), and that parent must hold Res.rdb.
        /// Otherwise the folder itself is accepted when it has both a Bin subfolder and Res.rdb;
        /// failing that, the folder two levels up is tried with the same test. A path too short
        /// for a step gives empty.
        /// </summary>
        private string GetQQPath(string path)
        {
            if (path.LastIndexOf(@"\") < 0)
            {
                return string.Empty;
            }
            if (path.Substring(path.LastIndexOf(@"\")).ToLower().Contains("bin"))
            {
                path = path.Substring(0, path.LastIndexOf(@"\"));
                if (File.Exists(path + @"\Res.rdb"))
                {
                    return path;
                }
                this.log.AddLogInfo(RowType.Warring, "在该QQ目录下找不到Res.rdb文件！请确认您的QQ安装目录存在该文件！");
                return string.Empty;
            }
            if (Directory.Exists(path + @"\Bin") && File.Exists(path + @"\Res.rdb"))
            {
                return path;
            }
            string parent = path.Substring(0, path.LastIndexOf(@"\"));
            if (parent.LastIndexOf(@"\") < 0)
            {
                return string.Empty;
            }
            parent = parent.Substring(0, parent.LastIndexOf(@"\"));
            if (Directory.Exists(parent + @"\Bin") && File.Exists(parent + @"\Res.rdb"))
            {
                return parent;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads a .lnk file through the Windows Script Host shell object and returns its target,
        /// or an empty string if the created object is not a shortcut.
        /// </summary>
        private string GetTargetPath(string path)
        {
            IWshRuntimeLibrary.IWshShortcut shortcut = new IWshRuntimeLibrary.WshShell().CreateShortcut(path) as IWshRuntimeLibrary.IWshShortcut;
            string targetPath = string.Empty;
            if (shortcut != null)
            {
                targetPath = shortcut.TargetPath;
            }
            return targetPath;
        }

        /// <summary>
        /// The events are hooked once here and serve both workers, because unpack and pack use the
        /// same db instance.
        /// </summary>
        private void InitDbOper()
        {
            this.actionChanged = new ActionHandler(this.db_ActionChanged);
            this.progressChanged = new ActionHandler(this.db_ProgressChanged);
            this.db.ActionChanged += new EventHandler<RDB.StringParaEventArgs>(this.db_ActionChanged);
            this.db.ProgressChanged += new EventHandler<RDB.StringParaEventArgs>(this.db_ProgressChanged);
        }

        /// <summary>
        /// Replaces the worker made in InitializeComponent. The DoWork handler attached there
        /// therefore belongs to a discarded instance, and only the handlers added here run.
        /// </summary>
        private void InitPackWorker()
        {
            this.packWorker = new BackgroundWorker();
            // Completion runs on the UI thread, so controls can be touched here. The success
            // message and the launch prompt appear only when DoWork got through PackageFolder. A
            // failure to start the messenger is logged.
            this.packWorker.RunWorkerCompleted += (s, e) =>
            {
                try
                {
                    this.wActionName.Text = "完成";
                    this.wProgress.Visible = false;
                    this.wFileOk.Text = this.wFileCount.Text = this.wCurFile.Text = "";
                    this.log.AddLogInfo(RowType.OK, "打包任务已经完成！");
                    this.tsslState.Text = "打包任务已经完成！";
                    this.gbFile.Enabled = this.tsbSave.Enabled = this.tsmiSave.Enabled = true;
                    if (e.Error != null)
                    {
                        MessageBox.Show("检测到线程异常退出，请检查您的QQ是否在运行，若QQ在运行，请先关闭，并确认您有在指定目录创建文件的权限：\r\n\r\n" + e.Error.Message, "错误！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    if ((e.Error == null) && (e.Result != null))
                    {
                        this.log.AddLogInfo(RowType.Notice, "QQ登陆框修改完成！.");
                        if (MessageBox.Show("QQ登陆框修改完成！是否启动QQ！", "提示：", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1).Equals(DialogResult.Yes))
                        {
                            // Starts the messenger's executable from the Bin subfolder of the
                            // install folder.
                            Process.Start(this.txtFolder.Text + @"\Bin\QQ.exe");
                        }
                    }
                }
                catch (Exception)
                {
                    this.log.AddLogInfo(RowType.Warring, "QQ启动失败！请确认Bin目录下存在QQ.exe！");
                }
            };
            this.packWorker.DoWork += new DoWorkEventHandler(this.packWorker_DoWork);
        }

        /// <summary>
        /// Builds and lays out the controls. Opening a folder, importing, saving, restoring and
        /// exiting each have a button or toolbar item plus a context-menu entry bound to a shared
        /// handler. All three Save entries start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(DIYZUQQ));
            this.openDlg = new OpenFileDialog();
            this.txtRdbPath = new TextBox();
            this.gbState = new GroupBox();
            this.wProgress = new ProgressBar();
            this.label8 = new Label();
            this.label7 = new Label();
            this.label6 = new Label();
            this.wCurFile = new Label();
            this.wFileOk = new Label();
            this.wFileCount = new Label();
            this.wActionName = new Label();
            this.label5 = new Label();
            this.label1 = new Label();
            this.packWorker = new BackgroundWorker();
            this.unpackWorker = new BackgroundWorker();
            this.tabControl1 = new TabControl();
            this.tabMain = new TabPage();
            this.gbFile = new GroupBox();
            this.pbLiucheng = new PictureBox();
            this.linkUrl = new LinkLabel();
            this.lblInfo2 = new Label();
            this.lblInfo1 = new Label();
            this.btnInputPic = new Button();
            this.btnSave = new Button();
            this.btnRunUnpack = new Button();
            this.btnCheckFolder = new Button();
            this.txtFolder = new TextBox();
            this.lblFolder = new Label();
            this.lblLiucheng = new Label();
            this.gbView = new GroupBox();
            this.lblTishi = new Label();
            this.lblVote = new Label();
            this.pbxView = new PictureBox();
            this.tabAbout = new TabPage();
            this.gbAD = new GroupBox();
            this.pbLogo = new PictureBox();
            this.lblAD = new Label();
            this.gbAbout = new GroupBox();
            this.linkLabel1 = new LinkLabel();
            this.lblAbout = new Label();
            this.panHead = new Panel();
            this.pbIndexLogo = new PictureBox();
            this.tsTool = new ToolStrip();
            this.tsbOpenFolder = new ToolStripButton();
            this.tsbPic = new ToolStripButton();
            this.tsbSave = new ToolStripButton();
            this.tsbBak = new ToolStripButton();
            this.tsbHome = new ToolStripButton();
            this.tsbHelp = new ToolStripButton();
            this.tsbExit = new ToolStripButton();
            this.statusStrip1 = new StatusStrip();
            this.tsslState = new ToolStripStatusLabel();
            this.tsslCopyRight = new ToolStripStatusLabel();
            this.panMain = new Panel();
            this.cmsMenu = new ContextMenuStrip(this.components);
            this.tsmiOpen = new ToolStripMenuItem();
            this.tsmiPic = new ToolStripMenuItem();
            this.tsmiSave = new ToolStripMenuItem();
            this.tsmiBak = new ToolStripMenuItem();
            this.tsmiHome = new ToolStripMenuItem();
            this.tsmiHelp = new ToolStripMenuItem();
            this.tsmiExit = new ToolStripMenuItem();
            this.log = new LogView();
            this.gbState.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.gbFile.SuspendLayout();
            ((ISupportInitialize) this.pbLiucheng).BeginInit();
            this.gbView.SuspendLayout();
            ((ISupportInitialize) this.pbxView).BeginInit();
            this.tabAbout.SuspendLayout();
            this.gbAD.SuspendLayout();
            ((ISupportInitialize) this.pbLogo).BeginInit();
            this.gbAbout.SuspendLayout();
            this.panHead.SuspendLayout();
            ((ISupportInitialize) this.pbIndexLogo).BeginInit();
            this.tsTool.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panMain.SuspendLayout();
            this.cmsMenu.SuspendLayout();
            base.SuspendLayout();
            this.txtRdbPath.AllowDrop = true;
            this.txtRdbPath.Location = new System.Drawing.Point(0x5d, 0x30);
            this.txtRdbPath.Name = "txtRdbPath";
            this.txtRdbPath.ReadOnly = true;
            this.txtRdbPath.Size = new Size(0xd8, 0x15);
            this.txtRdbPath.TabIndex = 0;
            this.txtRdbPath.TabStop = false;
            this.txtRdbPath.DragDrop += new DragEventHandler(this.txtFolder_DragDrop);
            this.txtRdbPath.DragEnter += new DragEventHandler(this.txtFolder_DragEnter);
            this.gbState.Controls.Add(this.wProgress);
            this.gbState.Controls.Add(this.label8);
            this.gbState.Controls.Add(this.label7);
            this.gbState.Controls.Add(this.label6);
            this.gbState.Controls.Add(this.wCurFile);
            this.gbState.Controls.Add(this.wFileOk);
            this.gbState.Controls.Add(this.wFileCount);
            this.gbState.Controls.Add(this.wActionName);
            this.gbState.Controls.Add(this.label5);
            this.gbState.Location = new System.Drawing.Point(6, 0xaf);
            this.gbState.Name = "gbState";
            this.gbState.Size = new Size(0x18c, 0x88);
            this.gbState.TabIndex = 4;
            this.gbState.TabStop = false;
            this.gbState.Text = "当前进度";
            this.wProgress.Location = new System.Drawing.Point(12, 0x6a);
            this.wProgress.Name = "wProgress";
            this.wProgress.Size = new Size(0x170, 0x13);
            this.wProgress.TabIndex = 1;
            this.wProgress.Visible = false;
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(10, 0x41);
            this.label8.Name = "label8";
            this.label8.Size = new Size(0x3b, 12);
            this.label8.TabIndex = 0;
            this.label8.Text = "当前文件:";
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(10, 0x2a);
            this.label7.Name = "label7";
            this.label7.Size = new Size(0x3b, 12);
            this.label7.TabIndex = 0;
            this.label7.Text = "已完成数:";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(0xcc, 0x2a);
            this.label6.Name = "label6";
            this.label6.Size = new Size(0x3b, 12);
            this.label6.TabIndex = 0;
            this.label6.Text = "文件总数:";
            this.wCurFile.Location = new System.Drawing.Point(0x4b, 0x41);
            this.wCurFile.Name = "wCurFile";
            this.wCurFile.Size = new Size(0x131, 0x1c);
            this.wCurFile.TabIndex = 0;
            this.wFileOk.Location = new System.Drawing.Point(0x4b, 0x2a);
            this.wFileOk.Name = "wFileOk";
            this.wFileOk.Size = new Size(0x6f, 12);
            this.wFileOk.TabIndex = 0;
            this.wFileCount.Location = new System.Drawing.Point(0x10d, 0x2a);
            this.wFileCount.Name = "wFileCount";
            this.wFileCount.Size = new Size(0x6f, 12);
            this.wFileCount.TabIndex = 0;
            this.wActionName.Location = new System.Drawing.Point(0x4b, 0x11);
            this.wActionName.Name = "wActionName";
            this.wActionName.Size = new Size(0x131, 12);
            this.wActionName.TabIndex = 0;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 0x11);
            this.label5.Name = "label5";
            this.label5.Size = new Size(0x3b, 12);
            this.label5.TabIndex = 0;
            this.label5.Text = "当前操作:";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 0x36);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x4d, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "RDB 源文件：";
            this.packWorker.DoWork += new DoWorkEventHandler(this.packWorker_DoWork);
            this.tabControl1.Controls.Add(this.tabMain);
            this.tabControl1.Controls.Add(this.tabAbout);
            this.tabControl1.Location = new System.Drawing.Point(14, 13);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(0x300, 0x158);
            this.tabControl1.TabIndex = 5;
            this.tabMain.BackColor = System.Drawing.Color.Transparent;
            this.tabMain.Controls.Add(this.gbFile);
            this.tabMain.Controls.Add(this.gbView);
            this.tabMain.Controls.Add(this.gbState);
            this.tabMain.Location = new System.Drawing.Point(4, 0x17);
            this.tabMain.Name = "tabMain";
            this.tabMain.Padding = new Padding(3);
            this.tabMain.Size = new Size(760, 0x13d);
            this.tabMain.TabIndex = 0;
            this.tabMain.Text = "QQ登陆框背景修改";
            this.tabMain.UseVisualStyleBackColor = true;
            this.gbFile.Controls.Add(this.pbLiucheng);
            this.gbFile.Controls.Add(this.linkUrl);
            this.gbFile.Controls.Add(this.lblInfo2);
            this.gbFile.Controls.Add(this.lblInfo1);
            this.gbFile.Controls.Add(this.btnInputPic);
            this.gbFile.Controls.Add(this.btnSave);
            this.gbFile.Controls.Add(this.btnRunUnpack);
            this.gbFile.Controls.Add(this.btnCheckFolder);
            this.gbFile.Controls.Add(this.txtFolder);
            this.gbFile.Controls.Add(this.lblFolder);
            this.gbFile.Controls.Add(this.txtRdbPath);
            this.gbFile.Controls.Add(this.label1);
            this.gbFile.Controls.Add(this.lblLiucheng);
            this.gbFile.Location = new System.Drawing.Point(6, 0x11);
            this.gbFile.Name = "gbFile";
            this.gbFile.Size = new Size(0x18c, 0x98);
            this.gbFile.TabIndex = 15;
            this.gbFile.TabStop = false;
            this.gbFile.Text = "选择QQ安装目录";
            this.pbLiucheng.Image = (Image) manager.GetObject("pbLiucheng.Image");
            this.pbLiucheng.Location = new System.Drawing.Point(0x2e, 0x77);
            this.pbLiucheng.Name = "pbLiucheng";
            this.pbLiucheng.Size = new Size(0x156, 0x15);
            this.pbLiucheng.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pbLiucheng.TabIndex = 20;
            this.pbLiucheng.TabStop = false;
            this.linkUrl.AutoSize = true;
            this.linkUrl.Cursor = Cursors.Hand;
            this.linkUrl.Location = new System.Drawing.Point(0x26, 0x65);
            this.linkUrl.Name = "linkUrl";
            this.linkUrl.Size = new Size(0x53, 12);
            this.linkUrl.TabIndex = 5;
            this.linkUrl.TabStop = true;
            this.linkUrl.Text = "www.toolsite.example";
            this.linkUrl.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkUrl_LinkClicked);
            this.lblInfo2.AutoSize = true;
            this.lblInfo2.ForeColor = System.Drawing.Color.Red;
            this.lblInfo2.Location = new System.Drawing.Point(10, 0x4d);
            this.lblInfo2.Name = "lblInfo2";
            this.lblInfo2.Size = new Size(0x1d, 12);
            this.lblInfo2.TabIndex = 0x12;
            this.lblInfo2.Text = "提示";
            this.lblInfo1.AutoSize = true;
            this.lblInfo1.Location = new System.Drawing.Point(10, 0x4d);
            this.lblInfo1.Name = "lblInfo1";
            this.lblInfo1.Size = new Size(0xc5, 0x24);
            this.lblInfo1.TabIndex = 0x11;
            this.lblInfo1.Text = "提示：可以直接拖动桌面QQ快捷方式\r\n或QQ安装目录到文本框。有什么问题\r\n可以 www.toolsite.example留言，尽快解决";
            this.btnInputPic.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnInputPic.Location = new System.Drawing.Point(0xec, 0x53);
            this.btnInputPic.Name = "btnInputPic";
            this.btnInputPic.Size = new Size(0x49, 30);
            this.btnInputPic.TabIndex = 3;
            this.btnInputPic.Text = "导入图片";
            this.btnInputPic.UseVisualStyleBackColor = true;
            this.btnInputPic.Click += new EventHandler(this.btnInputPic_Click);
            this.btnSave.Enabled = false;
            this.btnSave.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnSave.Location = new System.Drawing.Point(0x13b, 0x53);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(0x49, 30);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnRunUnpack.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnRunUnpack.Location = new System.Drawing.Point(0x13d, 0x30);
            this.btnRunUnpack.Name = "btnRunUnpack";
            this.btnRunUnpack.Size = new Size(0x49, 0x16);
            this.btnRunUnpack.TabIndex = 2;
            this.btnRunUnpack.Text = "解包";
            this.btnRunUnpack.UseVisualStyleBackColor = true;
            this.btnRunUnpack.Click += new EventHandler(this.btnRunUnpack_Click);
            this.btnCheckFolder.Location = new System.Drawing.Point(0x13d, 20);
            this.btnCheckFolder.Name = "btnCheckFolder";
            this.btnCheckFolder.Size = new Size(0x49, 0x16);
            this.btnCheckFolder.TabIndex = 1;
            this.btnCheckFolder.Text = "浏览...";
            this.btnCheckFolder.UseVisualStyleBackColor = true;
            this.btnCheckFolder.Click += new EventHandler(this.btnCheckFolder_Click);
            this.txtFolder.AllowDrop = true;
            this.txtFolder.BackColor = SystemColors.Info;
            this.txtFolder.Location = new System.Drawing.Point(0x5d, 0x15);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.ReadOnly = true;
            this.txtFolder.Size = new Size(0xd8, 0x15);
            this.txtFolder.TabIndex = 0;
            this.txtFolder.TabStop = false;
            this.txtFolder.DragDrop += new DragEventHandler(this.txtFolder_DragDrop);
            this.txtFolder.DragEnter += new DragEventHandler(this.txtFolder_DragEnter);
            this.lblFolder.AutoSize = true;
            this.lblFolder.Location = new System.Drawing.Point(10, 0x19);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new Size(0x4d, 12);
            this.lblFolder.TabIndex = 12;
            this.lblFolder.Text = "QQ安装目录：";
            this.lblLiucheng.AutoSize = true;
            this.lblLiucheng.Font = new Font("宋体", 10f, FontStyle.Bold, GraphicsUnit.Point, 0x86);
            this.lblLiucheng.ForeColor = System.Drawing.Color.Red;
            this.lblLiucheng.Location = new System.Drawing.Point(6, 0x7b);
            this.lblLiucheng.Name = "lblLiucheng";
            this.lblLiucheng.Size = new Size(0x34, 14);
            this.lblLiucheng.TabIndex = 0x15;
            this.lblLiucheng.Text = "流程：";
            this.gbView.Controls.Add(this.lblTishi);
            this.gbView.Controls.Add(this.lblVote);
            this.gbView.Controls.Add(this.pbxView);
            this.gbView.Location = new System.Drawing.Point(0x198, 0x11);
            this.gbView.Name = "gbView";
            this.gbView.Size = new Size(0x15a, 0x126);
            this.gbView.TabIndex = 11;
            this.gbView.TabStop = false;
            this.gbView.Text = "效果预览";
            this.lblTishi.AutoSize = true;
            this.lblTishi.ForeColor = System.Drawing.Color.Red;
            this.lblTishi.Location = new System.Drawing.Point(6, 0xf7);
            this.lblTishi.Name = "lblTishi";
            this.lblTishi.Size = new Size(0x1d, 12);
            this.lblTishi.TabIndex = 10;
            this.lblTishi.Text = "提示";
            this.lblVote.AutoSize = true;
            this.lblVote.Location = new System.Drawing.Point(6, 0xf7);
            this.lblVote.Name = "lblVote";
            this.lblVote.Size = new Size(0x143, 0x24);
            this.lblVote.TabIndex = 9;
            this.lblVote.Text = "提示：替换背景的图片的尺寸为：334*218，大小不符的图片\r\n会自动按比例缩放到334*218，为能保证最佳效果，请尽量使\r\n用尺寸为334*218的图片。可拖动图片到预览窗口。";
            this.pbxView.BackgroundImage = (Image) manager.GetObject("pbxView.BackgroundImage");
            this.pbxView.BackgroundImageLayout = ImageLayout.Stretch;
            this.pbxView.Image = (Image) manager.GetObject("pbxView.Image");
            this.pbxView.Location = new System.Drawing.Point(6, 20);
            this.pbxView.Name = "pbxView";
            this.pbxView.Size = new Size(0x14e, 0xda);
            this.pbxView.TabIndex = 8;
            this.pbxView.TabStop = false;
            this.pbxView.DragDrop += new DragEventHandler(this.pbxView_DragDrop);
            this.pbxView.DragEnter += new DragEventHandler(this.pbxView_DragEnter);
            this.tabAbout.Controls.Add(this.gbAD);
            this.tabAbout.Controls.Add(this.gbAbout);
            this.tabAbout.Location = new System.Drawing.Point(4, 0x17);
            this.tabAbout.Name = "tabAbout";
            this.tabAbout.Padding = new Padding(3);
            this.tabAbout.Size = new Size(760, 0x13d);
            this.tabAbout.TabIndex = 1;
            this.tabAbout.Text = "关于本工具";
            this.tabAbout.UseVisualStyleBackColor = true;
            this.gbAD.Controls.Add(this.pbLogo);
            this.gbAD.Controls.Add(this.lblAD);
            this.gbAD.Location = new System.Drawing.Point(0x198, 0x11);
            this.gbAD.Name = "gbAD";
            this.gbAD.Size = new Size(0x15a, 0x126);
            this.gbAD.TabIndex = 4;
            this.gbAD.TabStop = false;
            this.gbAD.Text = "AD";
            this.pbLogo.Image = (Image) manager.GetObject("pbLogo.Image");
            this.pbLogo.Location = new System.Drawing.Point(0x13, 20);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new Size(0x12f, 0x53);
            this.pbLogo.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbLogo.TabIndex = 1;
            this.pbLogo.TabStop = false;
            this.lblAD.Font = new Font("宋体", 10f);
            this.lblAD.Location = new System.Drawing.Point(0x10, 0x73);
            this.lblAD.Name = "lblAD";
            this.lblAD.Size = new Size(0x132, 0x97);
            this.lblAD.TabIndex = 0;
            this.lblAD.Text = "本人承接各种小网站制作，使用ASP.NET开发。团队全天候开发，无节假日。\r\n\r\n价格按需求面议，空间域名购买面议。\r\n\r\n有需求的用以下联系方式联系！\r\n\r\nQQ：123456789\r\n邮箱：admin@toolsite.example";
            this.gbAbout.Controls.Add(this.linkLabel1);
            this.gbAbout.Controls.Add(this.lblAbout);
            this.gbAbout.Location = new System.Drawing.Point(6, 0x11);
            this.gbAbout.Name = "gbAbout";
            this.gbAbout.Size = new Size(0x18c, 0x126);
            this.gbAbout.TabIndex = 3;
            this.gbAbout.TabStop = false;
            this.gbAbout.Text = "关于本工具";
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new Font("宋体", 10f);
            this.linkLabel1.Location = new System.Drawing.Point(0x4f, 0xe7);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(0x9a, 14);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "http://www.toolsite.example/";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkUrl_LinkClicked);
            this.lblAbout.Font = new Font("宋体", 10f);
            this.lblAbout.Location = new System.Drawing.Point(0x10, 0x15);
            this.lblAbout.Name = "lblAbout";
            this.lblAbout.Size = new Size(0x16c, 0xf3);
            this.lblAbout.TabIndex = 1;
            this.lblAbout.Text = manager.GetString("lblAbout.Text");
            this.panHead.BackgroundImage = (Image) manager.GetObject("panHead.BackgroundImage");
            this.panHead.Controls.Add(this.pbIndexLogo);
            this.panHead.Controls.Add(this.tsTool);
            this.panHead.Location = new System.Drawing.Point(0, 0);
            this.panHead.Margin = new Padding(0);
            this.panHead.Name = "panHead";
            this.panHead.Size = new Size(0x318, 60);
            this.panHead.TabIndex = 6;
            this.pbIndexLogo.BackColor = System.Drawing.Color.Transparent;
            this.pbIndexLogo.Image = (Image) manager.GetObject("pbIndexLogo.Image");
            this.pbIndexLogo.Location = new System.Drawing.Point(0x1cc, 0);
            this.pbIndexLogo.Name = "pbIndexLogo";
            this.pbIndexLogo.Size = new Size(0x14e, 60);
            this.pbIndexLogo.TabIndex = 13;
            this.pbIndexLogo.TabStop = false;
            this.tsTool.AutoSize = false;
            this.tsTool.BackColor = System.Drawing.Color.Transparent;
            this.tsTool.Dock = DockStyle.None;
            this.tsTool.GripStyle = ToolStripGripStyle.Hidden;
            this.tsTool.Items.AddRange(new ToolStripItem[] { this.tsbOpenFolder, this.tsbPic, this.tsbSave, this.tsbBak, this.tsbHome, this.tsbHelp, this.tsbExit });
            this.tsTool.Location = new System.Drawing.Point(14, 0);
            this.tsTool.Name = "tsTool";
            this.tsTool.Size = new Size(0x1bf, 60);
            this.tsTool.TabIndex = 12;
            this.tsTool.Text = "工具栏";
            this.tsbOpenFolder.AutoSize = false;
            this.tsbOpenFolder.Image = (Image) manager.GetObject("tsbOpenFolder.Image");
            this.tsbOpenFolder.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbOpenFolder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOpenFolder.Margin = new Padding(0, 3, 0, 2);
            this.tsbOpenFolder.Name = "tsbOpenFolder";
            this.tsbOpenFolder.Size = new Size(0x39, 0x39);
            this.tsbOpenFolder.Text = "打开目录";
            this.tsbOpenFolder.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tsbOpenFolder.ToolTipText = "可以直接拖动快捷方式到文本框";
            this.tsbOpenFolder.Click += new EventHandler(this.btnCheckFolder_Click);
            this.tsbPic.AutoSize = false;
            this.tsbPic.Image = (Image) manager.GetObject("tsbPic.Image");
            this.tsbPic.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbPic.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPic.Name = "tsbPic";
            this.tsbPic.Size = new Size(0x39, 0x39);
            this.tsbPic.Text = "导入图片";
            this.tsbPic.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tsbPic.ToolTipText = "可以直接拖动图片到预览窗口";
            this.tsbPic.Click += new EventHandler(this.btnInputPic_Click);
            this.tsbSave.AutoSize = false;
            this.tsbSave.Enabled = false;
            this.tsbSave.Image = (Image) manager.GetObject("tsbSave.Image");
            this.tsbSave.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSave.Margin = new Padding(0, 3, 0, 2);
            this.tsbSave.Name = "tsbSave";
            this.tsbSave.Size = new Size(0x39, 0x39);
            this.tsbSave.Text = "保存";
            this.tsbSave.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tsbSave.Click += new EventHandler(this.btnSave_Click);
            this.tsbBak.AutoSize = false;
            this.tsbBak.Image = (Image) manager.GetObject("tsbBak.Image");
            this.tsbBak.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbBak.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbBak.Name = "tsbBak";
            this.tsbBak.Size = new Size(0x39, 0x39);
            this.tsbBak.Text = "还原";
            this.tsbBak.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tsbBak.Click += new EventHandler(this.tsbBak_Click);
            this.tsbHome.AutoSize = false;
            this.tsbHome.Image = (Image) manager.GetObject("tsbHome.Image");
            this.tsbHome.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbHome.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHome.Name = "tsbHome";
            this.tsbHome.Size = new Size(0x39, 0x39);
            this.tsbHome.Text = "主页";
            this.tsbHome.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tsbHome.Click += new EventHandler(this.tsbHome_Click);
            this.tsbHelp.AutoSize = false;
            this.tsbHelp.Image = (Image) manager.GetObject("tsbHelp.Image");
            this.tsbHelp.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHelp.Margin = new Padding(0, 3, 0, 2);
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Size = new Size(0x39, 0x39);
            this.tsbHelp.Text = "帮助";
            this.tsbHelp.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tsbHelp.Click += new EventHandler(this.tsbHelp_Click);
            this.tsbExit.AutoSize = false;
            this.tsbExit.Image = (Image) manager.GetObject("tsbExit.Image");
            this.tsbExit.ImageScaling = ToolStripItemImageScaling.None;
            this.tsbExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbExit.Name = "tsbExit";
            this.tsbExit.Size = new Size(0x39, 0x39);
            this.tsbExit.Text = "退出";
            this.tsbExit.TextImageRelation = TextImageRelation.ImageAboveText;
            this.tsbExit.Click += new EventHandler(this.tsbExit_Click);
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.tsslState, this.tsslCopyRight });
            this.statusStrip1.Location = new System.Drawing.Point(0, 0x224);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(0x31a, 0x16);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 13;
            this.statusStrip1.Text = "ssState";
            this.tsslState.Name = "tsslState";
            this.tsslState.Size = new Size(0x79, 0x11);
            this.tsslState.Text = "PRIVIBEX QQ界面修改器";
            this.tsslCopyRight.IsLink = true;
            this.tsslCopyRight.LinkBehavior = LinkBehavior.HoverUnderline;
            this.tsslCopyRight.Name = "tsslCopyRight";
            this.tsslCopyRight.Size = new Size(0x292, 0x11);
            this.tsslCopyRight.Spring = true;
            this.tsslCopyRight.Text = "CopyRight By TOOLSITE.EXAMPLE";
            this.tsslCopyRight.TextAlign = ContentAlignment.MiddleRight;
            this.tsslCopyRight.Click += new EventHandler(this.tsslCopyRight_Click);
            this.panMain.ContextMenuStrip = this.cmsMenu;
            this.panMain.Controls.Add(this.log);
            this.panMain.Controls.Add(this.tabControl1);
            this.panMain.Location = new System.Drawing.Point(0, 60);
            this.panMain.Name = "panMain";
            this.panMain.Size = new Size(0x31a, 0x1e6);
            this.panMain.TabIndex = 15;
            this.cmsMenu.BackColor = SystemColors.Control;
            this.cmsMenu.Items.AddRange(new ToolStripItem[] { this.tsmiOpen, this.tsmiPic, this.tsmiSave, this.tsmiBak, this.tsmiHome, this.tsmiHelp, this.tsmiExit });
            this.cmsMenu.Name = "cmsMenu";
            this.cmsMenu.Size = new Size(0x7b, 0x9e);
            this.tsmiOpen.Image = (Image) manager.GetObject("tsmiOpen.Image");
            this.tsmiOpen.Name = "tsmiOpen";
            this.tsmiOpen.Size = new Size(0x7a, 0x16);
            this.tsmiOpen.Text = "打开目录";
            this.tsmiOpen.Click += new EventHandler(this.btnCheckFolder_Click);
            this.tsmiPic.Image = (Image) manager.GetObject("tsmiPic.Image");
            this.tsmiPic.Name = "tsmiPic";
            this.tsmiPic.Size = new Size(0x7a, 0x16);
            this.tsmiPic.Text = "导入图片";
            this.tsmiPic.Click += new EventHandler(this.btnInputPic_Click);
            this.tsmiSave.Enabled = false;
            this.tsmiSave.Image = (Image) manager.GetObject("tsmiSave.Image");
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new Size(0x7a, 0x16);
            this.tsmiSave.Text = "保存";
            this.tsmiSave.Click += new EventHandler(this.btnSave_Click);
            this.tsmiBak.Image = (Image) manager.GetObject("tsmiBak.Image");
            this.tsmiBak.Name = "tsmiBak";
            this.tsmiBak.Size = new Size(0x7a, 0x16);
            this.tsmiBak.Text = "还原";
            this.tsmiBak.Click += new EventHandler(this.tsbBak_Click);
            this.tsmiHome.Image = (Image) manager.GetObject("tsmiHome.Image");
            this.tsmiHome.Name = "tsmiHome";
            this.tsmiHome.Size = new Size(0x7a, 0x16);
            this.tsmiHome.Text = "主页";
            this.tsmiHome.Click += new EventHandler(this.tsbHome_Click);
            this.tsmiHelp.Image = (Image) manager.GetObject("tsmiHelp.Image");
            this.tsmiHelp.Name = "tsmiHelp";
            this.tsmiHelp.Size = new Size(0x7a, 0x16);
            this.tsmiHelp.Text = "帮助";
            this.tsmiHelp.Click += new EventHandler(this.tsbHelp_Click);
            this.tsmiExit.Image = (Image) manager.GetObject("tsmiExit.Image");
            this.tsmiExit.Name = "tsmiExit";
            this.tsmiExit.Size = new Size(0x7a, 0x16);
            this.tsmiExit.Text = "退出";
            this.tsmiExit.Click += new EventHandler(this.tsbExit_Click);
            this.log.FullRowSelect = true;
            this.log.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.log.Location = new System.Drawing.Point(14, 0x16b);
            this.log.Name = "log";
            this.log.Size = new Size(0x300, 0x6c);
            this.log.TabIndex = 0;
            this.log.TabStop = false;
            this.log.UseCompatibleStateImageBehavior = false;
            this.log.View = View.Details;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x31a, 570);
            base.Controls.Add(this.panMain);
            base.Controls.Add(this.statusStrip1);
            base.Controls.Add(this.panHead);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Icon = (Icon) manager.GetObject("$this.Icon");
            base.IsMdiContainer = true;
            base.MaximizeBox = false;
            base.Name = "DIYZUQQ";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PRIVIBEX QQ登陆框 By TOOLSITE.EXAMPLE";
            base.Load += new EventHandler(this.DIYZUQQ_Load);
            base.FormClosed += new FormClosedEventHandler(this.DIYZUQQ_FormClosed);
            this.gbState.ResumeLayout(false);
            this.gbState.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabMain.ResumeLayout(false);
            this.gbFile.ResumeLayout(false);
            this.gbFile.PerformLayout();
            ((ISupportInitialize) this.pbLiucheng).EndInit();
            this.gbView.ResumeLayout(false);
            this.gbView.PerformLayout();
            ((ISupportInitialize) this.pbxView).EndInit();
            this.tabAbout.ResumeLayout(false);
            this.gbAD.ResumeLayout(false);
            ((ISupportInitialize) this.pbLogo).EndInit();
            this.gbAbout.ResumeLayout(false);
            this.gbAbout.PerformLayout();
            this.panHead.ResumeLayout(false);
            ((ISupportInitialize) this.pbIndexLogo).EndInit();
            this.tsTool.ResumeLayout(false);
            this.tsTool.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panMain.ResumeLayout(false);
            this.cmsMenu.ResumeLayout(false);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Same replacement pattern as InitPackWorker: only the handlers attached to this new
        /// instance are live.
        /// </summary>
        private void InitUnpackWorker()
        {
            this.unpackWorker = new BackgroundWorker();
            // Besides resetting the status labels, this enables every Save entry, and it does so
            // whether or not e.Error is set.
            this.unpackWorker.RunWorkerCompleted += (s, e) =>
            {
                try
                {
                    this.wFileOk.Text = this.wFileCount.Text = this.wCurFile.Text = "";
                    this.wProgress.Visible = false;
                    this.log.AddLogInfo(RowType.OK, "解包任务已经完成！请导入或拖入图片到预览窗口！");
                    this.wActionName.Text = "完成";
                    this.tsslState.Text = "解包任务已经完成！";
                    this.gbFile.Enabled = true;
                    this.btnSave.Enabled = true;
                    this.tsbSave.Enabled = true;
                    this.tsmiSave.Enabled = true;
                    if (e.Error != null)
                    {
                        MessageBox.Show("检测到线程异常退出，请校验使用的文件是否是正确的文件、是否被占用，并确认您有在指定目录创建文件的权限。\r\n如果您的QQ等软件运行。可能会导致这个错误的发生，请将QQ软件关闭后再试。\r\n如果还不行，请尝试以管理员身份启动软件。\r\n\r\n错误信息：\r\n\r\n" + e.Error.Message, "出错了！可能是QQ正在运行！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    // Result is set only when DoWork reached the extract step, so the backup is
                    // made only after a verified extraction. The copy overwrites any earlier .bak,
                    // so the backup holds the archive as it was at the last such unpack. Reading
                    // Result after an error throws, so then, as when the copy fails, the backup is
                    // logged as failed.
                    if (e.Result != null)
                    {
                        File.Copy(this.txtRdbPath.Text, this.txtRdbPath.Text + ".bak", true);
                        this.log.AddLogInfo(RowType.Notice, "RDB文件备份完成.");
                    }
                }
                catch (Exception)
                {
                    this.log.AddLogInfo(RowType.Error, "RDB文件备份失败！");
                }
            };
            this.unpackWorker.DoWork += new DoWorkEventHandler(this.unpackWorker_DoWork);
        }

        /// <summary>
        /// Checks the first two bytes: each is written as a decimal number and the two are joined,
        /// so bytes 12 and 34 become "1234", and the result is compared with four fixed strings. A
        /// file shorter than two bytes throws inside the try, is reported, and then yields false.
        /// </summary>
        private bool IsImage(string path)
        {
            FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(input);
            string header = "";
            try
            {
                byte[] buffer = reader.ReadBytes(2);
                header = buffer[0].ToString() + buffer[1].ToString();
            }
            catch (Exception)
            {
                this.log.AddLogInfo(RowType.Warring, "别忽悠我了，你拖来的不是图片文件！");
                MessageBox.Show("别忽悠我了，你拖来的不是图片文件！", "提示！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            reader.Close();
            input.Close();
            if (((header == "255216") || (header == "7173")) || ((header == "6677") || (header == "13780")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same two-byte test as IsImage, but it accepts a single fixed header string.
        /// </summary>
        public bool IsLink(string path)
        {
            FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(input);
            string header = "";
            try
            {
                byte[] buffer = reader.ReadBytes(2);
                header = buffer[0].ToString() + buffer[1].ToString();
            }
            catch (Exception)
            {
                this.log.AddLogInfo(RowType.Warring, "别忽悠我了，你拖来的不是快捷方式！");
                MessageBox.Show("别忽悠我了，你拖来的不是快捷方式！", "提示！", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            reader.Close();
            input.Close();
            if (header == "760")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies a rectangle out of b into a new 24-bit bitmap. It returns null for a null source,
        /// a start point outside the image, or a drawing failure. A rectangle running past the
        /// right or bottom edge is shortened: a start of 300 with width 100 on a 334-wide image
        /// gives width 34.
        /// </summary>
        public static Bitmap KiCut(Bitmap b, int StartX, int StartY, int iWidth, int iHeight)
        {
            if (b == null)
            {
                return null;
            }
            int width = b.Width;
            int height = b.Height;
            if ((StartX >= width) || (StartY >= height))
            {
                return null;
            }
            if ((StartX + iWidth) > width)
            {
                iWidth = width - StartX;
            }
            if ((StartY + iHeight) > height)
            {
                iHeight = height - StartY;
            }
            try
            {
                Bitmap image = new Bitmap(iWidth, iHeight, PixelFormat.Format24bppRgb);
                Graphics graphics = Graphics.FromImage(image);
                graphics.DrawImage(b, new Rectangle(0, 0, iWidth, iHeight), new Rectangle(StartX, StartY, iWidth, iHeight), GraphicsUnit.Pixel);
                graphics.Dispose();
                return image;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes bmp to objFile in objFormat, overwriting any existing file. It saves a same-sized
        /// thumbnail copy rather than bmp itself, so the source bitmap is left unchanged.
        /// </summary>
        public static void ImageFormatConvet(Bitmap bmp, string objFile, ImageFormat objFormat)
        {
            Image thumbnail = bmp.GetThumbnailImage(bmp.Width, bmp.Height, null, IntPtr.Zero);
            Graphics graphics = Graphics.FromImage(thumbnail);
            graphics.DrawImage(thumbnail, 0, 0, thumbnail.Width, thumbnail.Height);
            graphics.Dispose();
            thumbnail.Save(Path.GetFullPath(objFile), objFormat);
            thumbnail.Dispose();
        }

        /// <summary>
        /// Stretches the whole source to exactly newW by newH with bicubic filtering, without
        /// keeping proportions; it returns null if drawing fails.
        /// </summary>
        private Bitmap KiResizeImage(Bitmap bmp, int newW, int newH)
        {
            try
            {
                Bitmap image = new Bitmap(newW, newH);
                Graphics graphics = Graphics.FromImage(image);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(bmp, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                graphics.Dispose();
                return image;
            }
            catch
            {
                return null;
            }
        }

        private void linkUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.toolsite.example/");
        }

        /// <summary>
        /// Runs on the worker thread. It repacks the extraction folder into the archive path only
        /// if that folder exists, and then sets e.Result; without a prior unpack it does nothing.
        /// </summary>
        private void packWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string path = this.txtRdbPath.Text;
            string resFolder = AppDomain.CurrentDomain.BaseDirectory + @"\" + Path.GetFileNameWithoutExtension(path);
            if (Directory.Exists(resFolder))
            {
                try
                {
                    // Makes sure the archive's directory exists before writing. A failure is
                    // logged and ends the job without packing.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }
                catch (Exception)
                {
                    this.log.AddLogInfo(RowType.Error, "替换RDB文件失败！请确认是否有权限！");
                    this.Invoke(new MethodInvoker(delegate { this.tsslState.Text = "替换RDB文件失败！请确认是否有权限！"; }));
                    return;
                }
                this.db.PackageFolder(resFolder, path);
                e.Result = path;
            }
        }

        /// <summary>
        /// Only the first dropped item is used, and it is loaded only if it exists and passes the
        /// byte-header check.
        /// </summary>
        private void pbxView_DragDrop(object sender, DragEventArgs e)
        {
            string file = ((Array) e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();
            if (File.Exists(file) && this.IsImage(file))
            {
                Image image = Image.FromFile(file);
                if (this.bmp != null)
                {
                    this.bmp.Dispose();
                    this.pbxView.BackgroundImage.Dispose();
                }
                this.bmp = (Bitmap) image;
                this.pbxView.BackgroundImage = this.bmp;
                this.pbxView.BackgroundImageLayout = ImageLayout.Stretch;
                this.log.AddLogInfo(RowType.OK, "图片导入成功！");
            }
        }

        private void pbxView_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Sets the cached counters used by db_ProgressChanged back to zero.
        /// </summary>
        private void ResetStaticsInfo()
        {
            this.lastIndex = this.lastCount = 0;
        }

        /// <summary>
        /// Disables the file group and the other Save entries so a second job cannot start while
        /// this one runs; the completion handler enables them again.
        /// </summary>
        private void RunPack()
        {
            if (!Directory.Exists(this.txtFolder.Text))
            {
                this.log.AddLogInfo(RowType.Warring, "您还没有QQ安装目录文件夹");
            }
            else
            {
                this.log.AddLogInfo(RowType.LogInfo, "打包任务开始执行");
                this.tsslState.Text = "打包任务开始执行";
                this.gbFile.Enabled = this.tsbSave.Enabled = this.tsmiSave.Enabled = false;
                this.packWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The progress bar is shown only when unpacking starts; the completion handlers for both
        /// jobs hide it.
        /// </summary>
        private void RunUnpack()
        {
            if (!File.Exists(this.txtRdbPath.Text))
            {
                this.log.AddLogInfo(RowType.Warring, "您还没有选择要解包的文件！");
            }
            else
            {
                this.log.AddLogInfo(RowType.LogInfo, "解包任务开始执行！");
                this.tsslState.Text = "解包任务开始执行！";
                this.wProgress.Visible = true;
                this.gbFile.Enabled = this.tsbSave.Enabled = this.tsmiSave.Enabled = false;
                this.unpackWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Stretches to 334 by 218 only when needed, then cuts the given rectangle and writes it as
        /// BMP. The resize is assigned to the local parameter, so the caller's bitmap is not
        /// changed; that copy and the cut are disposed once written.
        /// </summary>
        private void SaveImage(Bitmap bmp, string path, int StartX, int StartY, int iWidth, int iHeight)
        {
            if ((bmp.Width != 334) || (bmp.Height != 218))
            {
                bmp = this.KiResizeImage(bmp, 334, 218);
            }
            Bitmap b = KiCut(bmp, StartX, StartY, iWidth, iHeight);
            ImageFormatConvet(b, path, ImageFormat.Bmp);
            b.Dispose();
            if (bmp != this.bmp)
            {
                bmp.Dispose();
            }
        }

        /// <summary>
        /// After a confirmation whose default answer is No, copies the .bak file back over the
        /// archive. It requires the install folder to exist and uses whatever archive path
        /// txtRdbPath holds.
        /// </summary>
        private void tsbBak_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("您将对QQ登陆框还原到最后一次操作前的样式，是否继续？", "提示：", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2).Equals(DialogResult.Yes))
            {
                if (!Directory.Exists(this.txtFolder.Text))
                {
                    this.log.AddLogInfo(RowType.Warring, "您还没有QQ安装目录文件夹！请先选择QQ安装目录然后再次点击还原！");
                }
                else
                {
                    string srcFileName = this.txtRdbPath.Text + ".bak";
                    if (!File.Exists(srcFileName))
                    {
                        this.log.AddLogInfo(RowType.Warring, "不存在备份文件！可能被删除了！如果QQ无法启动！可以重装QQ或别的电脑拷贝一个同版本的Res.rdb文件替换！");
                    }
                    else
                    {
                        // Overwrites the live archive but leaves the .bak in place, so a restore
                        // can be repeated.
                        try
                        {
                            File.Copy(srcFileName, this.txtRdbPath.Text, true);
                        }
                        catch (IOException)
                        {
                            this.log.AddLogInfo(RowType.Error, "文件还原失败！请先关闭QQ后再试！");
                            return;
                        }
                        this.log.AddLogInfo(RowType.Notice, "文件还原成功！");
                        this.tsslState.Text = "文件还原成功！";
                        if (MessageBox.Show("文件还原成功！是否启动QQ！", "提示：", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1).Equals(DialogResult.Yes))
                        {
                            try
                            {
                                Process.Start(this.txtFolder.Text + @"\Bin\QQ.exe");
                            }
                            catch (Exception)
                            {
                                this.log.AddLogInfo(RowType.Warring, "出嘻嘻了！QQ登陆框可能已顺坏！");
                            }
                        }
                    }
                }
            }
        }

        private void tsbExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void tsbHelp_Click(object sender, EventArgs e)
        {
            Process.Start("help.chm");
        }

        private void tsbHome_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.toolsite.example/");
        }

        private void tsslCopyRight_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.toolsite.example/");
        }

        /// <summary>
        /// A dropped folder goes through ExistsRdb. A dropped shortcut is resolved to its target,
        /// cut down to the target's folder, and checked by GetQQPath. Any other dropped file is
        /// ignored.
        /// </summary>
        private void txtFolder_DragDrop(object sender, DragEventArgs e)
        {
            string dropped = ((Array) e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();
            string qqPath = string.Empty;
            if (Directory.Exists(dropped))
            {
                this.ExistsRdb(dropped);
            }
            else if (File.Exists(dropped) && this.IsLink(dropped))
            {
                string path = this.GetTargetPath(dropped);
                if (path != string.Empty)
                {
                    // Drops the executable name, so D:\App\Bin\x.exe becomes D:\App\Bin.
                    path = path.Substring(0, path.LastIndexOf(@"\"));
                }
                qqPath = this.GetQQPath(path);
                if (qqPath != string.Empty)
                {
                    this.txtFolder.Text = qqPath;
                    this.txtRdbPath.Text = qqPath + @"\Res.rdb";
                    this.log.AddLogInfo(RowType.OK, "QQ安装目录获取成功！");
                }
                else
                {
                    this.log.AddLogInfo(RowType.Warring, "您拖入的快捷方式无法找到QQ安装目录！");
                    if (MessageBox.Show("您拖入的快捷方式无法找到QQ安装目录！\n是否手工选择！", "提示！", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1).Equals(DialogResult.Yes))
                    {
                        this.CheckQQFolder();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the Link cursor for file drops; both path boxes use this handler.
        /// </summary>
        private void txtFolder_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Link;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Verifies the archive, creates the extraction folder and extracts into it. On any early
        /// return e.Result stays null, which tells the completion handler to skip the backup.
        /// </summary>
        private void unpackWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string path = this.txtRdbPath.Text;
            if (this.UnpackVerifyFile(path))
            {
                // Same folder name that btnSave_Click, packWorker_DoWork and DeleteRes derive.
                string folder = AppDomain.CurrentDomain.BaseDirectory + @"\" + Path.GetFileNameWithoutExtension(path);
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch (Exception)
                {
                    return;
                }
                this.db.Extract(path, folder);
                e.Result = folder;
            }
        }

        /// <summary>
        /// Turns db.VerifyFile's result into go or stop. Only a wrong length stops the unpack; a
        /// header mismatch is logged as an error but allowed, and any other result passes without a
        /// message.
        /// </summary>
        private bool UnpackVerifyFile(string file)
        {
            switch (this.db.VerifyFile(file))
            {
            case RdbFileHeader.HeaderVerifyResult.FileTooShort:
                this.log.AddLogInfo(RowType.Error, "文件长度不对");
                return false;

            case RdbFileHeader.HeaderVerifyResult.HeaderMisMatch:
                this.log.AddLogInfo(RowType.Error, "文件头不匹配,继续运行可能会有无法预料的事情发生.");
                return true;

            case RdbFileHeader.HeaderVerifyResult.Verifyed:
                this.log.AddLogInfo(RowType.Notice, "文件已经校验通过,继续执行操作");
                return true;
            }
            return true;
        }

        /// <summary>
        /// When raised from the worker thread, this calls itself again on the UI thread through
        /// Invoke, and the worker waits until the label and log are updated.
        /// </summary>
        private void db_ActionChanged(object sender, RDB.StringParaEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(this.actionChanged, new object[] { sender, e });
            }
            else
            {
                this.wActionName.Text = e.Param;
                this.log.AddLogInfo(RowType.LogInfo, e.Param);
            }
        }

        /// <summary>
        /// Updates the file name, totals and progress bar on the UI thread. Maximum is set before
        /// Value because a ProgressBar throws when Value exceeds Maximum, and a zero file count
        /// forces both the label and the bar to 0.
        /// </summary>
        private void db_ProgressChanged(object sender, RDB.StringParaEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(this.progressChanged, new object[] { sender, e });
            }
            else
            {
                this.wCurFile.Text = e.Param;
                if (this.lastCount != this.db.FileCount)
                {
                    this.wFileCount.Text = this.db.FileCount.ToString();
                    this.wProgress.Maximum = (int)this.db.FileCount;
                }
                if (this.lastIndex != this.db.CurrentIndex)
                {
                    if (this.db.FileCount == 0)
                    {
                        this.wFileOk.Text = "0";
                        this.wProgress.Value = 0;
                    }
                    else
                    {
                        this.wFileOk.Text = this.db.CurrentIndex.ToString();
                        this.wProgress.Value = this.db.CurrentIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Matches the signature of the db events so the handlers above can pass themselves to
        /// Invoke.
        /// </summary>
        private delegate void ActionHandler(object sender, RDB.StringParaEventArgs e);
    }
}
