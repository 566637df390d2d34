/*
 * Main window of a friends-list tray application. The constructor sets the culture, builds the
 * controls, shows the log-on dialog and hooks `fillList` to the DocumentCompleted event of the
 * connection's web browser. Once the form is shown, a 60-second timer starts worker threads that
 * `Invoke` back onto the UI thread to reload the friends list and count messages. When the browser
 * finishes a page, `fillList` rebuilds the tree and compares it with the previous snapshot to
 * raise status notifications. The registry wrapper `_reg` holds the language, the window position
 * and size, and the expanded groups, which are saved on minimize and exit and restored on restore.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using XBLFriendsClasses;

namespace XBLFriends
{
    public class FrmMain : Form
    {
        #region Delegates

        /// <summary>
        /// Used with `Invoke` to run work started on a worker thread back on the UI thread that
        /// owns the controls.
        /// </summary>
        private delegate void delegateGetFriendsList();
        private delegate void delegateGetMessages();
        private delegate void delegateGetMyGamerCard();

        #endregion

        #region Designer

        private IContainer components;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem seeGamerCardToolStripMenuItem;
        private ContextMenuStrip treeViewContextMenuStrip;
        private NotifyIcon notifyIcon;
        private System.Windows.Forms.Timer timer;
        private PictureBox picMyGamerCard;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem retractToolStripMenuItem;
        private Panel panelMessages;
        private LinkLabel linkSeeYourMessages;
        private ToolStripMenuItem acceptToolStripMenuItem;
        private ToolStripMenuItem soundToolStripMenuItem;
        private MenuStrip menuStrip;
        private ToolStripMenuItem menuToolStripMenuItem;
        private ToolStripMenuItem changeUserToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menuExitToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem seeMyGamerCardToolStripMenuItem;
        private ToolStripMenuItem refreshMyGamerCardToolStripMenuItem;
        private TreeView treeView;
        private ImageList treeViewImageList;
        private ToolStripMenuItem compareToolStripMenuItem;
        private ToolStripMenuItem sendMsgToolStripMenuItem;

        /// <summary>
        /// The `components` container owns the tree context menu, notify icon, timer and image
        /// list, because each was created with `this.components`, so disposing it releases all of
        /// them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of items added to `treeViewContextMenuStrip` here is what the `XBLConst`
        /// indexes in `treeView_Click` rely on. Every context item except exit starts disabled, and
        /// the timer is configured but not enabled until `FrmMain_Shown`. The menu texts set here
        /// are overwritten with localized strings by the constructor and `addMenuItems`.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.treeViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.seeGamerCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendMsgToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.compareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.acceptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.retractToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.soundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.picMyGamerCard = new System.Windows.Forms.PictureBox();
            this.panelMessages = new System.Windows.Forms.Panel();
            this.linkSeeYourMessages = new System.Windows.Forms.LinkLabel();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.menuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.seeMyGamerCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshMyGamerCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.treeView = new System.Windows.Forms.TreeView();
            this.treeViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.treeViewContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMyGamerCard)).BeginInit();
            this.panelMessages.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewContextMenuStrip
            // 
            this.treeViewContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.seeGamerCardToolStripMenuItem,
            this.sendMsgToolStripMenuItem,
            this.compareToolStripMenuItem,
            this.addToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.acceptToolStripMenuItem,
            this.retractToolStripMenuItem,
            this.soundToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.treeViewContextMenuStrip.Name = "contextMenuStrip";
            this.treeViewContextMenuStrip.Size = new System.Drawing.Size(68, 202);
            // 
            // seeGamerCardToolStripMenuItem
            // 
            this.seeGamerCardToolStripMenuItem.Enabled = false;
            this.seeGamerCardToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.user;
            this.seeGamerCardToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.seeGamerCardToolStripMenuItem.Name = "seeGamerCardToolStripMenuItem";
            this.seeGamerCardToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.seeGamerCardToolStripMenuItem.Click += new System.EventHandler(this.seeGamerCardClick);
            // 
            // sendMsgToolStripMenuItem
            // 
            this.sendMsgToolStripMenuItem.Enabled = false;
            this.sendMsgToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.send;
            this.sendMsgToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.sendMsgToolStripMenuItem.Name = "sendMsgToolStripMenuItem";
            this.sendMsgToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.sendMsgToolStripMenuItem.Click += new System.EventHandler(this.sendMsgToolStripMenuItem_Click);
            // 
            // compareToolStripMenuItem
            // 
            this.compareToolStripMenuItem.Enabled = false;
            this.compareToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.compare;
            this.compareToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.compareToolStripMenuItem.Name = "compareToolStripMenuItem";
            this.compareToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.compareToolStripMenuItem.Click += new System.EventHandler(this.compareToolStripMenuItem_Click);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Enabled = false;
            this.addToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.add;
            this.addToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addFriendClick);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Enabled = false;
            this.deleteToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.delete;
            this.deleteToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteFriendClick);
            // 
            // acceptToolStripMenuItem
            // 
            this.acceptToolStripMenuItem.Enabled = false;
            this.acceptToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.group;
            this.acceptToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.acceptToolStripMenuItem.Name = "acceptToolStripMenuItem";
            this.acceptToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.acceptToolStripMenuItem.Click += new System.EventHandler(this.acceptClick);
            // 
            // retractToolStripMenuItem
            // 
            this.retractToolStripMenuItem.Enabled = false;
            this.retractToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.undo;
            this.retractToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.retractToolStripMenuItem.Name = "retractToolStripMenuItem";
            this.retractToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.retractToolStripMenuItem.Click += new System.EventHandler(this.retractClick);
            // 
            // soundToolStripMenuItem
            // 
            this.soundToolStripMenuItem.Enabled = false;
            this.soundToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.sound;
            this.soundToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.soundToolStripMenuItem.Name = "soundToolStripMenuItem";
            this.soundToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.soundToolStripMenuItem.Click += new System.EventHandler(this.soundClick);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.offline;
            this.exitToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitClick);
            // 
            // notifyIcon
            // 
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.NotifyIconMouseClick);
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            // 
            // timer
            // 
            this.timer.Interval = 60000;
            this.timer.Tick += new System.EventHandler(this.timerFriends_Tick);
            // 
            // picMyGamerCard
            // 
            this.picMyGamerCard.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.picMyGamerCard.BackColor = System.Drawing.Color.Transparent;
            this.picMyGamerCard.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picMyGamerCard.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picMyGamerCard.ErrorImage = null;
            this.picMyGamerCard.InitialImage = null;
            this.picMyGamerCard.Location = new System.Drawing.Point(12, 27);
            this.picMyGamerCard.Name = "picMyGamerCard";
            this.picMyGamerCard.Size = new System.Drawing.Size(199, 135);
            this.picMyGamerCard.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picMyGamerCard.TabIndex = 0;
            this.picMyGamerCard.TabStop = false;
            this.picMyGamerCard.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picMyGamerCard_MouseClick);
            // 
            // panelMessages
            // 
            this.panelMessages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMessages.BackColor = System.Drawing.SystemColors.Window;
            this.panelMessages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelMessages.Controls.Add(this.linkSeeYourMessages);
            this.panelMessages.Location = new System.Drawing.Point(11, 168);
            this.panelMessages.Name = "panelMessages";
            this.panelMessages.Size = new System.Drawing.Size(200, 22);
            this.panelMessages.TabIndex = 2;
            // 
            // linkSeeYourMessages
            // 
            this.linkSeeYourMessages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkSeeYourMessages.BackColor = System.Drawing.Color.Transparent;
            this.linkSeeYourMessages.Enabled = false;
            this.linkSeeYourMessages.Location = new System.Drawing.Point(3, 1);
            this.linkSeeYourMessages.Name = "linkSeeYourMessages";
            this.linkSeeYourMessages.Size = new System.Drawing.Size(192, 18);
            this.linkSeeYourMessages.TabIndex = 0;
            this.linkSeeYourMessages.TabStop = true;
            this.linkSeeYourMessages.Text = "See your messages";
            this.linkSeeYourMessages.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.linkSeeYourMessages.Click += new System.EventHandler(this.seeYourMessagesLinkClick);
            // 
            // menuStrip
            // 
            this.menuStrip.BackColor = System.Drawing.Color.Transparent;
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(222, 24);
            this.menuStrip.TabIndex = 3;
            // 
            // menuToolStripMenuItem
            // 
            this.menuToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.seeMyGamerCardToolStripMenuItem,
            this.refreshMyGamerCardToolStripMenuItem,
            this.changeUserToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.toolStripSeparator1,
            this.menuExitToolStripMenuItem});
            this.menuToolStripMenuItem.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuToolStripMenuItem.Name = "menuToolStripMenuItem";
            this.menuToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
            this.menuToolStripMenuItem.Text = "MENU";
            // 
            // seeMyGamerCardToolStripMenuItem
            // 
            this.seeMyGamerCardToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.seeMyGamerCardToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.user;
            this.seeMyGamerCardToolStripMenuItem.Name = "seeMyGamerCardToolStripMenuItem";
            this.seeMyGamerCardToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.seeMyGamerCardToolStripMenuItem.Text = "SEE_MY_GAMERCARD";
            this.seeMyGamerCardToolStripMenuItem.Click += new System.EventHandler(this.seeMyGamerCard_Click);
            // 
            // refreshMyGamerCardToolStripMenuItem
            // 
            this.refreshMyGamerCardToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F);
            this.refreshMyGamerCardToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.send;
            this.refreshMyGamerCardToolStripMenuItem.Name = "refreshMyGamerCardToolStripMenuItem";
            this.refreshMyGamerCardToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.refreshMyGamerCardToolStripMenuItem.Text = "REFRESH_MYGAMERCARD";
            this.refreshMyGamerCardToolStripMenuItem.Click += new System.EventHandler(this.refreshMyGamerCardToolStripMenuItem_Click);
            // 
            // changeUserToolStripMenuItem
            // 
            this.changeUserToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.changeUserToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.delete;
            this.changeUserToolStripMenuItem.Name = "changeUserToolStripMenuItem";
            this.changeUserToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.changeUserToolStripMenuItem.Text = "CHANGE_USER";
            this.changeUserToolStripMenuItem.Click += new System.EventHandler(this.changeUser_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.optionsToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.sound;
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.optionsToolStripMenuItem.Text = "OPTIONS";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.confClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(206, 6);
            // 
            // menuExitToolStripMenuItem
            // 
            this.menuExitToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuExitToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.offline;
            this.menuExitToolStripMenuItem.Name = "menuExitToolStripMenuItem";
            this.menuExitToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.menuExitToolStripMenuItem.Text = "EXIT";
            this.menuExitToolStripMenuItem.Click += new System.EventHandler(this.exitClick);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(28, 20);
            this.helpToolStripMenuItem.Text = "?";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.aboutToolStripMenuItem.Image = global::XBLFriends.Properties.Resources.group;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.aboutToolStripMenuItem.Text = "ABOUT";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutClick);
            // 
            // treeView
            // 
            this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView.ContextMenuStrip = this.treeViewContextMenuStrip;
            this.treeView.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeView.HideSelection = false;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.treeViewImageList;
            this.treeView.Indent = 16;
            this.treeView.ItemHeight = 18;
            this.treeView.Location = new System.Drawing.Point(11, 196);
            this.treeView.Name = "treeView";
            this.treeView.SelectedImageIndex = 0;
            this.treeView.ShowNodeToolTips = true;
            this.treeView.Size = new System.Drawing.Size(200, 364);
            this.treeView.TabIndex = 4;
            this.treeView.Click += new System.EventHandler(this.treeView_Click);
            // 
            // treeViewImageList
            // 
            this.treeViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeViewImageList.ImageStream")));
            this.treeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.treeViewImageList.Images.SetKeyName(0, "button_xbox360.gif");
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(222, 572);
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.picMyGamerCard);
            this.Controls.Add(this.panelMessages);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.MaximumSize = new System.Drawing.Size(400, 1000);
            this.MinimumSize = new System.Drawing.Size(230, 250);
            this.Name = "FrmMain";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Shown += new System.EventHandler(this.FrmMain_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.treeViewContextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picMyGamerCard)).EndInit();
            this.panelMessages.ResumeLayout(false);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Members

        /// <summary>
        /// Settings store: language tag, window location and size, expanded groups and which
        /// statuses trigger notifications.
        /// </summary>
        private XBLRegistry _reg = new XBLRegistry();

        /// <summary>
        /// Loads the friends list through its `_webBrowser`, whose DocumentCompleted drives
        /// `fillList`; `FRIENDS` is the current list.
        /// </summary>
        private XBLConnectFriends _conFriends = new XBLConnectFriends();

        /// <summary>
        /// Snapshot of the list from the previous `fillList`. It starts empty, so the first load
        /// announces nobody.
        /// </summary>
        private ArrayList _oldFriends = new ArrayList();

        /// <summary>
        /// Passed to the log-on dialog; its `GAMERTAG` builds profile URLs and the own gamercard,
        /// and enables "add friend".
        /// </summary>
        private XBLMyGamerTag _myGamerTag = new XBLMyGamerTag();

        /// <summary>
        /// Each tick or refresh replaces these references with new threads, so only the latest
        /// thread of each kind is held.
        /// </summary>
        private Thread _tFriendsList;

        private Thread _tMessages;

        private Thread _tGamerCard;

        /// <summary>
        /// Counts messages and updates the messages link and the tray icon.
        /// </summary>
        private XBLViewMessages _viewMessages = new XBLViewMessages();

        /// <summary>
        /// Created only in the constructor after `logOn`, so it reads the gamer tag as it stands
        /// after the log-on dialog.
        /// </summary>
        private XBLMyGamerCard _myGamerCard;

        #endregion

        #region Constructor

        /// <summary>
        /// `min` is passed to `logOn`: true leaves the window in the tray after log-on, false
        /// restores it.
        /// </summary>
        public FrmMain(bool min)
        {
            // set the right language.
            language.Culture = System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag(_reg.getMyLanguage());

            // load the components.
            InitializeComponent();

            // init the trace for debugging.
            initTrace();

            // The background image is optional; a missing file is skipped, and a file that fails
            // to load is ignored and leaves the default background.
            string fileName = System.Windows.Forms.Application.StartupPath + "\\" + XBLConst.BACKGROUND_IMAGE;
            if (File.Exists(fileName))
            {
                try
                {
                    this.BackgroundImage = Image.FromFile(fileName);
                }
                catch (Exception) { }
            }

            // change the language.
            this.Text = language.FRMMAIN_TITLE;
            // Placeholder text. The link itself stays disabled until `fillList` enables it.
            this.linkSeeYourMessages.Text = language.LOADING;
            this.seeGamerCardToolStripMenuItem.Text = language.SEE_GAMERCARD;
            this.addToolStripMenuItem.Text = language.ADD_A_FRIEND;
            this.deleteToolStripMenuItem.Text = language.DELETE_FRIEND;
            this.acceptToolStripMenuItem.Text = language.ACCEPT_FRIEND_REQUEST;
            this.retractToolStripMenuItem.Text = language.RETRACT_FRIEND_REQUEST;
            this.soundToolStripMenuItem.Text = language.SOUND_NOTIFY;
            this.exitToolStripMenuItem.Text = language.EXIT;
            this.compareToolStripMenuItem.Text = language.COMPARE_ME;
            this.sendMsgToolStripMenuItem.Text = language.SEND_A_MESSAGE;

            // we add at notifyIcon the contextmenustrip.
            addContextMenuStripToNotifyIcon(notifyIcon);
            // Localizes the main menu texts.
            this.addMenuItems(this.menuStrip);

            // log in.
            logOn(min);

            // init MyGamerCard.
            this._myGamerCard = new XBLMyGamerCard(this.picMyGamerCard, this._myGamerTag.GAMERTAG);

            // add event to fill tree.
            this._conFriends._webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.fillList);
        }

        #endregion

        #region Events

        /// <summary>
        /// The timer starts only once the form is shown, so the first `Invoke` from a worker thread
        /// has a window handle. The first tick is run by hand so the list loads at once rather than
        /// after 60 seconds; the own gamercard is fetched as well.
        /// </summary>
        private void FrmMain_Shown(object sender, EventArgs e)
        {
            this.timer.Enabled = true;
            this.timerFriends_Tick(sender, e);
            this.refreshMyGamerCardToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Clears the tray tooltip and disables the messages link until `fillList` sets them again.
        /// Each tick starts two fresh threads, whether or not the previous ones have finished.
        /// </summary>
        private void timerFriends_Tick(object sender, EventArgs e)
        {
            notifyIcon.Text = string.Empty;
            this.linkSeeYourMessages.Enabled = false;

            _tFriendsList = new Thread(threadGetFriendsList);
            _tFriendsList.Name = "FRIENDS LIST";
            _tFriendsList.Start();

            _tMessages = new Thread(threadGetNewMessages);
            _tMessages.Name = "COUNT MESSAGES";
            _tMessages.Start();
        }

        /// <summary>
        /// Runs the gamercard fetch on its own thread, which marshals back to the UI thread.
        /// </summary>
        private void refreshMyGamerCardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _tGamerCard = new Thread(threadGetMyGamerCard);
            _tGamerCard.Name = "GAMERCARD";
            _tGamerCard.Start();
        }

        /// <summary>
        /// Function for see the gamercard of a friend.
        /// </summary>
        private void seeGamerCardClick(object sender, EventArgs e)
        {
            // Tree node names hold gamer tags, so the selected node's `Name` is the lookup key.
            // The dialog opens only for a known friend with a non-empty gamercard link.
            if (_conFriends != null)
            {
                XBLFriend friend = _conFriends.FRIENDS.getElementByGamerTag(treeView.SelectedNode.Name);
                if (friend != null &&
                    !string.IsNullOrEmpty(friend.GAMERCARD.LINK))
                {
                    FrmGamerCard frmFriendGamerCard = new FrmGamerCard(friend);
                    frmFriendGamerCard.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Everything but exit is first disabled, then re-enabled by selection. A friend node,
        /// which has a parent, gets gamercard, message, compare, delete and sound. Accept and
        /// retract are added only when the parent group's `Name` equals `GROUP_WAITING`. Add is
        /// enabled whenever the own gamer tag is set, even with no selection. A top-level group
        /// node ends up with only add and exit.
        /// </summary>
        private void treeView_Click(object sender, EventArgs e)
        {
            // The XBLConst indexes follow the order of items added to treeViewContextMenuStrip in
            // InitializeComponent; reordering those items breaks this method.
            this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_SEE_GAMERCARD].Enabled = false;
            this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_SEND_MESSAGE].Enabled = false;
            this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_COMPARE_ME].Enabled = false;
            this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_ACCEPT].Enabled = false;
            this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_RETRACT].Enabled = false;
            this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_ADD_FRIEND].Enabled = false;
            this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_DELETE_FRIEND].Enabled = false;
            this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_SOUND].Enabled = false;
            this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_EXIT].Enabled = true;

            TreeNode node = treeView.SelectedNode;
            if (node != null &&
                node.Parent != null)
            {
                if (string.Compare(node.Parent.Name, language.GROUP_WAITING) == 0)
                {
                    this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_ACCEPT].Enabled = true;
                    this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_RETRACT].Enabled = true;
                }
                this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_SEE_GAMERCARD].Enabled = true;
                this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_SEND_MESSAGE].Enabled = true;
                this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_COMPARE_ME].Enabled = true;
                this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_DELETE_FRIEND].Enabled = true;
                this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_SOUND].Enabled = true;
            }

            if (!string.IsNullOrEmpty(_myGamerTag.GAMERTAG))
                this.treeViewContextMenuStrip.Items[XBLConst.CONTEXT_MENU_LIST_ADD_FRIEND].Enabled = true;
        }

        /// <summary>
        /// Saves the tree state and disposes the notify icon so the tray icon is removed before
        /// exit. `Application.Exit` closes forms with `CloseReason.ApplicationExitCall`, which
        /// `FrmMain_FormClosing` does not cancel.
        /// </summary>
        private void exitClick(object sender, EventArgs e)
        {
            // We only save the positions when the app is
            // not in the system tray.
            if (WindowState != FormWindowState.Minimized)
            {
                _reg.setLocation(this.Location);
                _reg.setSize(this.Size);
            }

            saveTreeNodesState();
            notifyIcon.Dispose();

            Application.ExitThread();
            Application.Exit();
        }

        private void NotifyIconMouseClick(object sender, MouseEventArgs e)
        {
            // change from the system tray to application directly.
            if (e.Button == MouseButtons.Left)
            {
                minimizeMaximize();
            }
        }

        private void aboutClick(object sender, EventArgs e)
        {
            FrmAbout frmAbout = new FrmAbout();
            frmAbout.ShowDialog();
        }

        private void confClick(object sender, EventArgs e)
        {
            // we notify to the frmOptions that we are in this frm.
            FrmOptions frmOption = new FrmOptions(true);
            frmOption.ShowDialog();
        }

        /// <summary>
        /// Level 1 means a direct child of a group node. The helper form is used only for this call
        /// and disposed right after.
        /// </summary>
        private void deleteFriendClick(object sender, EventArgs e)
        {
            // we can only delete a contact (level == 1).
            if (treeView.SelectedNode.Level == 1)
            {
                FrmAddDeleteRetractFriend frmDeleteRetractFriend = new FrmAddDeleteRetractFriend(false);
                frmDeleteRetractFriend.deleteFriend(treeView.SelectedNode.Name);
                frmDeleteRetractFriend.Dispose();
            }
        }

        /// <summary>
        /// Menu version passes false for `center`; the tray version passes true.
        /// </summary>
        private void addFriendClick(object sender, EventArgs e)
        {
            addFriend(false);
        }

        private void addFriendTrayClick(object sender, EventArgs e)
        {
            addFriend(true);
        }

        private void addFriend(bool center)
        {
            FrmAddDeleteRetractFriend frmAdd = new FrmAddDeleteRetractFriend(center);
            frmAdd.addFriend();
        }

        /// <summary>
        /// Only the depth is checked here. Limiting retract to waiting contacts comes from
        /// `treeView_Click` enabling the item only under `GROUP_WAITING`.
        /// </summary>
        private void retractClick(object sender, EventArgs e)
        {
            // we can only retract the request of a contact who is waiting.
            if (treeView.SelectedNode.Level == 1)
            {
                FrmAddDeleteRetractFriend frmDeleteRetractFriend = new FrmAddDeleteRetractFriend(false);
                frmDeleteRetractFriend.retract(treeView.SelectedNode.Name);
                frmDeleteRetractFriend.Dispose();
            }
        }

        /// <summary>
        /// Like `retractClick`, only the depth is checked; the menu item is enabled only under the
        /// waiting group.
        /// </summary>
        private void acceptClick(object sender, EventArgs e)
        {
            // we can only accept the request of a contact who is waiting.
            if (treeView.SelectedNode.Level == 1)
            {
                FrmAddDeleteRetractFriend frmDeleteRetractFriend = new FrmAddDeleteRetractFriend(false);
                frmDeleteRetractFriend.accept(treeView.SelectedNode.Name);
                frmDeleteRetractFriend.Dispose();
            }
        }

        /// <summary>
        /// Opens the per-friend sound settings, keyed by the node name (gamer tag).
        /// </summary>
        private void soundClick(object sender, EventArgs e)
        {
            // we only can configurate the sound of a friend (level == 1).
            if (treeView.SelectedNode.Level == 1)
            {
                FrmSoundNotification frmSoundNotification = new FrmSoundNotification(treeView.SelectedNode.Name, false);
                frmSoundNotification.ShowDialog();
            }
        }

        private void seeYourMessagesClick(object sender, EventArgs e)
        {
            // notifyicon click
            seeYourMessages(sender, e, true);
        }

        private void seeYourMessagesLinkClick(object sender, EventArgs e)
        {
            // main click
            seeYourMessages(sender, e, false);
        }

        /// <summary>
        /// Opens the message window modelessly, owned by this form, with `string.Empty` as the
        /// third argument.
        /// </summary>
        private void seeYourMessages(object sender, EventArgs e, bool center)
        {
            FrmXBLOutlook frm = new FrmXBLOutlook(this._conFriends.FRIENDS, this._myGamerTag, string.Empty);
            frm.Show(this);
        }

        /// <summary>
        /// Deletes every cookie file whose lowercased name contains "xbox" or "live"; for example,
        /// `Live_Session.txt` becomes `live_session.txt` and is deleted. Files that cannot be
        /// deleted are skipped. The application then exits through `exitClick`, so the next start
        /// begins without those cookies.
        /// </summary>
        private void changeUser_Click(object sender, EventArgs e)
        {
            string[] files = Directory.GetFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Cookies));
            foreach (string fullName in files)
            {
                FileInfo fInfo = new FileInfo(fullName);

                if (fInfo.Name.ToLower().Contains("xbox") ||
                    fInfo.Name.ToLower().Contains("live"))
                {
                    try
                    {
                        File.Delete(fullName);
                    }
                    catch (Exception) { }
                }
            }

            MessageBox.Show(language.RELOGIN_PLEASE, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);

            exitClick(this, null);
        }

        /// <summary>
        /// Builds a temporary `XBLFriend` holding the own gamer tag and a profile link in the
        /// stored language, so the friend gamercard dialog can show the user's own card.
        /// </summary>
        private void seeMyGamerCard_Click(object sender, EventArgs e)
        {
            XBLFriend frd = new XBLFriend();
            frd.GAMERCARD.GAMERCARD = this._myGamerTag.GAMERTAG;
            frd.GAMERCARD.LINK = "http://live.xbox.com/" + this._reg.getMyLanguage() + "/profile/profile.aspx?pp=0&GamerTag=" + this._myGamerTag.GAMERTAG;

            FrmGamerCard frmFriendGamerCard = new FrmGamerCard(frd);
            frmFriendGamerCard.ShowDialog();
        }

        /// <summary>
        /// Only a user close (title bar X) is turned into a minimize to the tray. Other close
        /// reasons, such as `Application.Exit` from `exitClick` or a system shutdown, proceed.
        /// </summary>
        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // minimize instead of close.
                e.Cancel = true;
                this.minimize();
            }
        }

        /// <summary>
        /// Opens the own profile page in the default browser, with the stored language tag as the
        /// path segment.
        /// </summary>
        private void picMyGamerCard_MouseClick(object sender, MouseEventArgs e)
        {
            Process.Start("http://live.xbox.com/" + this._reg.getMyLanguage() + "/profile/profile.aspx?pp=0&GamerTag=" + this._myGamerTag.GAMERTAG);
        }

        /// <summary>
        /// `xx-XX` is replaced with the stored language tag, which is also used as an IETF tag for
        /// the culture. For example, "en-US" yields a path segment of "en-US" and the node name as
        /// `compareTo`.
        /// </summary>
        private void compareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = treeView.SelectedNode;
            if (node != null &&
                node.Parent != null)
            {
                string url = "http://live.xbox.com/xx-XX/profile/Achievements/ViewAchievementSummary.aspx?compareTo=" + node.Name;
                Process.Start(url.Replace("xx-XX", _reg.getMyLanguage()));
            }
        }

        /// <summary>
        /// Same window as `seeYourMessages`, but with the selected friend's node name as the third
        /// argument.
        /// </summary>
        private void sendMsgToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = treeView.SelectedNode;
            if (node != null &&
                node.Parent != null)
            {
                FrmXBLOutlook frm = new FrmXBLOutlook(this._conFriends.FRIENDS, this._myGamerTag, node.Name);
                frm.Show(this);
            }
        }

        /// <summary>
        /// Tray entry; passes the literal "EMPTY" rather than `string.Empty`, leaving
        /// `FrmXBLOutlook` to tell the two apart.
        /// </summary>
        private void sendAMessage(object sender, EventArgs e)
        {
            FrmXBLOutlook frm = new FrmXBLOutlook(this._conFriends.FRIENDS, this._myGamerTag, "EMPTY");
            frm.Show(this);
        }

        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            minimizeMaximize();
        }

        #endregion


        /// <summary>
        /// Function for log on in your account.
        /// </summary>
        /// <param name="min">if show the window before or not.</param>
        private void logOn(bool min)
        {
            // The window is minimized or restored only when the dialog returns OK. On any other
            // result the window state is left as it is and only a warning balloon is shown.
            FrmLogOn frm = new FrmLogOn(min, this._myGamerTag);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                if (min)
                {
                    minimize();
                }
                else
                {
                    maximize();
                }

                notifyIcon.ShowBalloonTip(100, language.XBOX_LIVE, language.CONNECTING, ToolTipIcon.Info);
            }
            else
            {
                notifyIcon.ShowBalloonTip(100, language.XBOX_LIVE, language.NOT_CONNECTED, ToolTipIcon.Warning);
            }
        }

        /// <summary>
        /// The thread does nothing but `Invoke` back to the UI thread. The work therefore runs on
        /// the UI thread, and this thread blocks until it returns.
        /// </summary>
        private void threadGetFriendsList()
        {
            this.Invoke(new delegateGetFriendsList(this.getFriendsList));
        }

        private void threadGetMyGamerCard()
        {
            this.Invoke(new delegateGetMyGamerCard(this.getMyGamerCard));
        }

        private void threadGetNewMessages()
        {
            this.Invoke(new delegateGetMessages(this.getNewMessages));
        }

        /// <summary>
        /// Only starts the load. The tree is rebuilt later in `fillList` when the browser raises
        /// DocumentCompleted.
        /// </summary>
        private void getFriendsList()
        {
            _conFriends.connect();
        }

        private void getMyGamerCard()
        {
            this._myGamerCard.getMyGamerCard();
        }

        private void getNewMessages()
        {
            this._viewMessages.count(this.linkSeeYourMessages, this.notifyIcon);
        }

        /// <summary>
        /// Runs on each DocumentCompleted of the connection's browser, on the UI thread. Example:
        /// if "Alpha" was Offline in `_oldFriends` and is now Online, and Online is a notified
        /// status, "Alpha" is announced. The snapshot is then replaced by a clone, so the next
        /// comparison is against this load.
        /// </summary>
        private void fillList(object sender, EventArgs e)
        {
            XBLFillTreeView fill = new XBLFillTreeView(_conFriends.FRIENDS, treeView);
            fill.fillList();

            ArrayList arrNotifyFriends = new ArrayList();

            // A friend is announced only when his status is a notified group (options) and he was
            // listed before with a different status; friends who are new to the list are never announced.
            foreach (XBLFriend elem in this._conFriends.FRIENDS)
            {
                if (_reg.isStatusNotified(elem.STATUS))
                {
                    foreach (XBLFriend elem2 in _oldFriends)
                    {
                        if (string.Compare(elem2.GAMERCARD.GAMERCARD, elem.GAMERCARD.GAMERCARD) == 0)
                        {
                            if (string.Compare(elem2.STATUS, elem.STATUS) != 0)
                            {
                                arrNotifyFriends.Add(elem.GAMERCARD.GAMERCARD);
                            }
                            break;
                        }
                    }
                }
            }
            _oldFriends = _conFriends.FRIENDS.Clone();

            // The tooltip was cleared at the tick, so it stays empty until the list has loaded.
            notifyIcon.Text = _conFriends.getFriendsOnlineMessage();

            XBLNotify notifier = new XBLNotify();
            notifier.ShowNotification(arrNotifyFriends, this.notifyIcon);

            // Re-enables the link that `timerFriends_Tick` disabled.
            this.linkSeeYourMessages.Enabled = true;

            XBLMemoryManagement memory = new XBLMemoryManagement();
            memory.FlushMemory();
        }

        /// <summary>
        /// A Normal or Maximized window goes to the tray; a Minimized one is restored.
        /// </summary>
        private void minimizeMaximize()
        {
            if (WindowState == FormWindowState.Normal ||
                WindowState == FormWindowState.Maximized)
            {
                minimize();
            }
            else if (WindowState == FormWindowState.Minimized)
            {
                maximize();
            }
        }

        /// <summary>
        /// Location and size are stored only when leaving a visible state. A position with a
        /// negative coordinate, for example (-5, 100), is stored as (1, 1). Hiding the window from
        /// the taskbar leaves it reachable only through the tray icon. The tree state is saved on
        /// every call.
        /// </summary>
        private void minimize()
        {
            if (WindowState != FormWindowState.Minimized)
            {
                // store old values if the window is not minimized yet.
                if (Location.X >= 0 &&
                    Location.Y >= 0)
                {
                    _reg.setLocation(this.Location);
                }
                else
                {
                    _reg.setLocation(new Point(1, 1));
                }
                _reg.setSize(this.Size);
            }
            saveTreeNodesState();
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Restores to Normal, not Maximized, using the stored location and size. Expansion is
        /// reapplied only to top-level group nodes, by name, matching what `saveTreeNodesState`
        /// stores.
        /// </summary>
        private void maximize()
        {
            // restore the position and size of window.
            Location = _reg.getLocation();
            Size = _reg.getSize();

            ShowInTaskbar = true;
            WindowState = FormWindowState.Normal;

            // restore nodes
            foreach (TreeNode node in treeView.Nodes)
            {
                if (_reg.isExpandedGroup(node.Name))
                {
                    node.Expand();
                }
                else
                {
                    node.Collapse();
                }
            }
        }

        /// <summary>
        /// Function for showing the errors on console or/and in file.
        /// Seeing in file when the release is made.
        /// </summary>
        private void initTrace()
        {
            string filename = "XBLFriends.log";
            try
            {
                File.Delete(filename);
                Trace.Listeners.Add(new TextWriterTraceListener(filename));
                Trace.AutoFlush = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Function for adding the Context Menu Strip to the notify icon.
        /// </summary>
        private void addContextMenuStripToNotifyIcon(NotifyIcon nIcon)
        {
            // add the context menu strip at the NotifyIcon.
            ContextMenuStrip cMenu = new ContextMenuStrip();
            FrmAbout frmAbout = new FrmAbout();
            
            cMenu.Items.Add("XBLFriends V" + frmAbout.getVersion());
            
            frmAbout.Dispose();

            cMenu.Items.Add(language.SEE_MY_MESSAGES, null, new EventHandler(seeYourMessagesClick));
            cMenu.Items.Add(language.SEND_A_MESSAGE, null, new EventHandler(sendAMessage));
            cMenu.Items.Add(language.ADD_A_FRIEND, null, new EventHandler(addFriendTrayClick));
            cMenu.Items.Add(language.OPTIONS, null, new EventHandler(confClick));
            cMenu.Items.Add(language.ABOUT, null, new EventHandler(aboutClick));
            cMenu.Items.Add(language.EXIT, null, new EventHandler(exitClick));
            cMenu.Items[XBLConst.CONTEXT_MENU_ICON_XBLFRIENDS].Enabled = false;
            cMenu.Items[XBLConst.CONTEXT_MENU_ICON_VIEW_MESSAGES].Enabled = true;
            cMenu.Items[XBLConst.CONTEXT_MENU_ICON_SEND_MESSAGE].Enabled = true;
            cMenu.Items[XBLConst.CONTEXT_MENU_ICON_ADD_FRIEND].Enabled = true;
            cMenu.Items[XBLConst.CONTEXT_MENU_ICON_CONFIGURATION].Enabled = true;
            cMenu.Items[XBLConst.CONTEXT_MENU_ICON_ABOUT].Enabled = true;
            cMenu.Items[XBLConst.CONTEXT_MENU_ICON_EXIT].Enabled = true;
            cMenu.ShowImageMargin = false;
            nIcon.ContextMenuStrip = cMenu;
        }

        /// <summary>
        /// Replaces the texts from `InitializeComponent` with localized strings; the help caption
        /// stays a literal "?".
        /// </summary>
        private void addMenuItems(MenuStrip mnu)
        {
            this.menuToolStripMenuItem.Text = language.MENU;
            this.seeMyGamerCardToolStripMenuItem.Text = language.SEE_MY_GAMERCARD;
            this.changeUserToolStripMenuItem.Text = language.CHANGE_USER;
            this.optionsToolStripMenuItem.Text = language.OPTIONS;
            this.menuExitToolStripMenuItem.Text = language.EXIT;
            this.refreshMyGamerCardToolStripMenuItem.Text = language.REFRESH_MYGAMERCARD;
            this.helpToolStripMenuItem.Text = "?";
            this.aboutToolStripMenuItem.Text = language.ABOUT;
        }

        /// <summary>
        /// Stores the expanded flag of each top-level group by node name; `maximize` reads the
        /// flags back.
        /// </summary>
        private void saveTreeNodesState()
        {
            foreach (TreeNode node in treeView.Nodes)
            {
                _reg.setExpandedGroup(node.Name, node.IsExpanded);
            }
        }
    }
}
