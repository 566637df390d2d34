/*
 * Options dialog that reads the user's settings from XBLRegistry into its controls when built, and
 * writes them all back when OK is clicked. The constructor lays out the controls, sets their
 * captions from language strings, then calls getConfig. getConfig and save run matching reader and
 * writer methods for each setting. The five status groups (online, offline, away, busy, waiting)
 * appear twice: once split between a no-notify list and a notify list, and once in an ordered list
 * that the Up and Down buttons renumber. Cancel closes the dialog without writing anything.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.ComponentModel;
using XBLFriendsClasses;

namespace XBLFriends
{
	public class FrmOptions : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Single registry accessor shared by every get and set method, so loading and saving go
		/// through the same object.
		/// </summary>
		private XBLRegistry _reg = new XBLRegistry();
		

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		/// <summary>
		/// Designer layout: every caption is left empty here and set in the constructor. The group
		/// order list has two columns, order number then group name, and sorts ascending on the
		/// first. Each language entry starts with a two-letter code and a hyphen, which the
		/// language get and set methods rely on.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmOptions));
			this.buttonOk = new System.Windows.Forms.Button();
			this.groupBoxNotification = new System.Windows.Forms.GroupBox();
			this.textBoxNotification = new System.Windows.Forms.TextBox();
			this.textBoxNoNotification = new System.Windows.Forms.TextBox();
			this.listViewNotification = new System.Windows.Forms.ListView();
			this.buttonNoNotification = new System.Windows.Forms.Button();
			this.buttonNotification = new System.Windows.Forms.Button();
			this.listViewNoNotification = new System.Windows.Forms.ListView();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxGroupsOrder = new System.Windows.Forms.GroupBox();
			this.buttonDown = new System.Windows.Forms.Button();
			this.buttonUp = new System.Windows.Forms.Button();
			this.listViewGroupOrder = new System.Windows.Forms.ListView();
			this.columnHeaderOrder = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderGroup = new System.Windows.Forms.ColumnHeader();
			this.groupBoxGroupOrGame = new System.Windows.Forms.GroupBox();
			this.radioButtonByGame = new System.Windows.Forms.RadioButton();
			this.radioButtonByStatus = new System.Windows.Forms.RadioButton();
			this.groupBoxGamerCardLanguage = new System.Windows.Forms.GroupBox();
			this.cbxGamerCardLanguage = new System.Windows.Forms.ComboBox();
			this.groupBoxNotify = new System.Windows.Forms.GroupBox();
			this.checkBoxVisualNotification = new System.Windows.Forms.CheckBox();
			this.checkBoxNotifySound = new System.Windows.Forms.CheckBox();
			this.groupBoxVisualTypeNotification = new System.Windows.Forms.GroupBox();
			this.radioButtonPopUp = new System.Windows.Forms.RadioButton();
			this.radioButtonToolTip = new System.Windows.Forms.RadioButton();
			this.groupBoxNotification.SuspendLayout();
			this.groupBoxGroupsOrder.SuspendLayout();
			this.groupBoxGroupOrGame.SuspendLayout();
			this.groupBoxGamerCardLanguage.SuspendLayout();
			this.groupBoxNotify.SuspendLayout();
			this.groupBoxVisualTypeNotification.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			this.buttonOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOk.Location = new System.Drawing.Point(113, 616);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 4;
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// groupBoxNotification
			// 
			this.groupBoxNotification.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxNotification.Controls.Add(this.textBoxNotification);
			this.groupBoxNotification.Controls.Add(this.textBoxNoNotification);
			this.groupBoxNotification.Controls.Add(this.listViewNotification);
			this.groupBoxNotification.Controls.Add(this.buttonNoNotification);
			this.groupBoxNotification.Controls.Add(this.buttonNotification);
			this.groupBoxNotification.Controls.Add(this.listViewNoNotification);
			this.groupBoxNotification.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxNotification.Location = new System.Drawing.Point(12, 12);
			this.groupBoxNotification.Name = "groupBoxNotification";
			this.groupBoxNotification.Size = new System.Drawing.Size(258, 192);
			this.groupBoxNotification.TabIndex = 5;
			this.groupBoxNotification.TabStop = false;
			// 
			// textBoxNotification
			// 
			this.textBoxNotification.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxNotification.Location = new System.Drawing.Point(149, 126);
			this.textBoxNotification.MaxLength = 128;
			this.textBoxNotification.Multiline = true;
			this.textBoxNotification.Name = "textBoxNotification";
			this.textBoxNotification.ReadOnly = true;
			this.textBoxNotification.Size = new System.Drawing.Size(100, 60);
			this.textBoxNotification.TabIndex = 5;
			this.textBoxNotification.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// textBoxNoNotification
			// 
			this.textBoxNoNotification.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxNoNotification.Location = new System.Drawing.Point(7, 126);
			this.textBoxNoNotification.MaxLength = 128;
			this.textBoxNoNotification.Multiline = true;
			this.textBoxNoNotification.Name = "textBoxNoNotification";
			this.textBoxNoNotification.ReadOnly = true;
			this.textBoxNoNotification.Size = new System.Drawing.Size(100, 60);
			this.textBoxNoNotification.TabIndex = 4;
			this.textBoxNoNotification.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// listViewNotification
			// 
			this.listViewNotification.FullRowSelect = true;
			this.listViewNotification.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewNotification.HideSelection = false;
			this.listViewNotification.Location = new System.Drawing.Point(149, 19);
			this.listViewNotification.MultiSelect = false;
			this.listViewNotification.Name = "listViewNotification";
			this.listViewNotification.Scrollable = false;
			this.listViewNotification.Size = new System.Drawing.Size(101, 101);
			this.listViewNotification.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewNotification.TabIndex = 3;
			this.listViewNotification.UseCompatibleStateImageBehavior = false;
			this.listViewNotification.View = System.Windows.Forms.View.List;
			// 
			// buttonNoNotification
			// 
			this.buttonNoNotification.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonNoNotification.Location = new System.Drawing.Point(113, 97);
			this.buttonNoNotification.Name = "buttonNoNotification";
			this.buttonNoNotification.Size = new System.Drawing.Size(30, 23);
			this.buttonNoNotification.TabIndex = 2;
			this.buttonNoNotification.Text = "<";
			this.buttonNoNotification.UseVisualStyleBackColor = true;
			this.buttonNoNotification.Click += new System.EventHandler(this.buttonNoNotification_Click);
			// 
			// buttonNotification
			// 
			this.buttonNotification.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonNotification.Location = new System.Drawing.Point(113, 19);
			this.buttonNotification.Name = "buttonNotification";
			this.buttonNotification.Size = new System.Drawing.Size(30, 23);
			this.buttonNotification.TabIndex = 1;
			this.buttonNotification.Text = ">";
			this.buttonNotification.UseVisualStyleBackColor = true;
			this.buttonNotification.Click += new System.EventHandler(this.buttonNotification_Click);
			// 
			// listViewNoNotification
			// 
			this.listViewNoNotification.FullRowSelect = true;
			this.listViewNoNotification.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewNoNotification.HideSelection = false;
			this.listViewNoNotification.Location = new System.Drawing.Point(6, 19);
			this.listViewNoNotification.MultiSelect = false;
			this.listViewNoNotification.Name = "listViewNoNotification";
			this.listViewNoNotification.Scrollable = false;
			this.listViewNoNotification.Size = new System.Drawing.Size(101, 101);
			this.listViewNoNotification.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewNoNotification.TabIndex = 0;
			this.listViewNoNotification.UseCompatibleStateImageBehavior = false;
			this.listViewNoNotification.View = System.Windows.Forms.View.List;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(194, 616);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// groupBoxGroupsOrder
			// 
			this.groupBoxGroupsOrder.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxGroupsOrder.Controls.Add(this.buttonDown);
			this.groupBoxGroupsOrder.Controls.Add(this.buttonUp);
			this.groupBoxGroupsOrder.Controls.Add(this.listViewGroupOrder);
			this.groupBoxGroupsOrder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxGroupsOrder.Location = new System.Drawing.Point(12, 210);
			this.groupBoxGroupsOrder.Name = "groupBoxGroupsOrder";
			this.groupBoxGroupsOrder.Size = new System.Drawing.Size(258, 118);
			this.groupBoxGroupsOrder.TabIndex = 7;
			this.groupBoxGroupsOrder.TabStop = false;
			// 
			// buttonDown
			// 
			this.buttonDown.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonDown.Location = new System.Drawing.Point(174, 82);
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.Size = new System.Drawing.Size(75, 23);
			this.buttonDown.TabIndex = 8;
			this.buttonDown.UseVisualStyleBackColor = true;
			this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// buttonUp
			// 
			this.buttonUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonUp.Location = new System.Drawing.Point(175, 19);
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.Size = new System.Drawing.Size(75, 23);
			this.buttonUp.TabIndex = 5;
			this.buttonUp.UseVisualStyleBackColor = true;
			this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// listViewGroupOrder
			// 
			this.listViewGroupOrder.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderOrder,
			this.columnHeaderGroup});
			this.listViewGroupOrder.FullRowSelect = true;
			this.listViewGroupOrder.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewGroupOrder.HideSelection = false;
			this.listViewGroupOrder.Location = new System.Drawing.Point(6, 19);
			this.listViewGroupOrder.MultiSelect = false;
			this.listViewGroupOrder.Name = "listViewGroupOrder";
			this.listViewGroupOrder.Scrollable = false;
			this.listViewGroupOrder.Size = new System.Drawing.Size(162, 86);
			this.listViewGroupOrder.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewGroupOrder.TabIndex = 1;
			this.listViewGroupOrder.UseCompatibleStateImageBehavior = false;
			this.listViewGroupOrder.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderOrder
			// 
			this.columnHeaderOrder.Width = 37;
			// 
			// columnHeaderGroup
			// 
			this.columnHeaderGroup.Width = 103;
			// 
			// groupBoxGroupOrGame
			// 
			this.groupBoxGroupOrGame.Controls.Add(this.radioButtonByGame);
			this.groupBoxGroupOrGame.Controls.Add(this.radioButtonByStatus);
			this.groupBoxGroupOrGame.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxGroupOrGame.Location = new System.Drawing.Point(12, 334);
			this.groupBoxGroupOrGame.Name = "groupBoxGroupOrGame";
			this.groupBoxGroupOrGame.Size = new System.Drawing.Size(258, 70);
			this.groupBoxGroupOrGame.TabIndex = 8;
			this.groupBoxGroupOrGame.TabStop = false;
			// 
			// radioButtonByGame
			// 
			this.radioButtonByGame.AutoSize = true;
			this.radioButtonByGame.Location = new System.Drawing.Point(6, 42);
			this.radioButtonByGame.Name = "radioButtonByGame";
			this.radioButtonByGame.Size = new System.Drawing.Size(14, 13);
			this.radioButtonByGame.TabIndex = 1;
			this.radioButtonByGame.TabStop = true;
			this.radioButtonByGame.UseVisualStyleBackColor = true;
			// 
			// radioButtonByStatus
			// 
			this.radioButtonByStatus.AutoSize = true;
			this.radioButtonByStatus.Location = new System.Drawing.Point(6, 19);
			this.radioButtonByStatus.Name = "radioButtonByStatus";
			this.radioButtonByStatus.Size = new System.Drawing.Size(14, 13);
			this.radioButtonByStatus.TabIndex = 0;
			this.radioButtonByStatus.TabStop = true;
			this.radioButtonByStatus.UseVisualStyleBackColor = true;
			// 
			// groupBoxGamerCardLanguage
			// 
			this.groupBoxGamerCardLanguage.Controls.Add(this.cbxGamerCardLanguage);
			this.groupBoxGamerCardLanguage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxGamerCardLanguage.Location = new System.Drawing.Point(12, 410);
			this.groupBoxGamerCardLanguage.Name = "groupBoxGamerCardLanguage";
			this.groupBoxGamerCardLanguage.Size = new System.Drawing.Size(258, 54);
			this.groupBoxGamerCardLanguage.TabIndex = 9;
			this.groupBoxGamerCardLanguage.TabStop = false;
			// 
			// cbxGamerCardLanguage
			// 
			this.cbxGamerCardLanguage.FormattingEnabled = true;
			this.cbxGamerCardLanguage.Items.AddRange(new object[] {
			"EN-English",
			"CA-Catalan",
			"ZH-Chinese",
			"CS-Czech",
			"DA-Danish",
			"NL-Dutch",
			"FI-Finnish",
			"FR-French",
			"DE-German",
			"EL-Greek",
			"HI-Hindi",
			"HU-Hungarian",
			"GA-Irish Gaelic",
			"IT-Italian",
			"JA-Japanese",
			"KO-Korean",
			"MS-Malay",
			"NB-Norwegian",
			"PL-Polish",
			"PT-Portuguese",
			"SK-Slovak",
			"ES-Spanish",
			"SV-Swedish",
			"CY-Welsh"});
			this.cbxGamerCardLanguage.Location = new System.Drawing.Point(63, 19);
			this.cbxGamerCardLanguage.Name = "cbxGamerCardLanguage";
			this.cbxGamerCardLanguage.Size = new System.Drawing.Size(138, 21);
			this.cbxGamerCardLanguage.TabIndex = 0;
			// 
			// groupBoxNotify
			// 
			this.groupBoxNotify.Controls.Add(this.checkBoxVisualNotification);
			this.groupBoxNotify.Controls.Add(this.checkBoxNotifySound);
			this.groupBoxNotify.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxNotify.Location = new System.Drawing.Point(12, 470);
			this.groupBoxNotify.Name = "groupBoxNotify";
			this.groupBoxNotify.Size = new System.Drawing.Size(257, 63);
			this.groupBoxNotify.TabIndex = 10;
			this.groupBoxNotify.TabStop = false;
			// 
			// checkBoxVisualNotification
			// 
			this.checkBoxVisualNotification.AutoSize = true;
			this.checkBoxVisualNotification.Location = new System.Drawing.Point(5, 39);
			this.checkBoxVisualNotification.Name = "checkBoxVisualNotification";
			this.checkBoxVisualNotification.Size = new System.Drawing.Size(15, 14);
			this.checkBoxVisualNotification.TabIndex = 1;
			this.checkBoxVisualNotification.UseVisualStyleBackColor = true;
			// 
			// checkBoxNotifySound
			// 
			this.checkBoxNotifySound.AutoSize = true;
			this.checkBoxNotifySound.Location = new System.Drawing.Point(5, 19);
			this.checkBoxNotifySound.Name = "checkBoxNotifySound";
			this.checkBoxNotifySound.Size = new System.Drawing.Size(15, 14);
			this.checkBoxNotifySound.TabIndex = 0;
			this.checkBoxNotifySound.UseVisualStyleBackColor = true;
			// 
			// groupBoxVisualTypeNotification
			// 
			this.groupBoxVisualTypeNotification.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxVisualTypeNotification.Controls.Add(this.radioButtonPopUp);
			this.groupBoxVisualTypeNotification.Controls.Add(this.radioButtonToolTip);
			this.groupBoxVisualTypeNotification.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxVisualTypeNotification.Location = new System.Drawing.Point(12, 539);
			this.groupBoxVisualTypeNotification.Name = "groupBoxVisualTypeNotification";
			this.groupBoxVisualTypeNotification.Size = new System.Drawing.Size(258, 71);
			this.groupBoxVisualTypeNotification.TabIndex = 11;
			this.groupBoxVisualTypeNotification.TabStop = false;
			// 
			// radioButtonPopUp
			// 
			this.radioButtonPopUp.AutoSize = true;
			this.radioButtonPopUp.Location = new System.Drawing.Point(7, 42);
			this.radioButtonPopUp.Name = "radioButtonPopUp";
			this.radioButtonPopUp.Size = new System.Drawing.Size(14, 13);
			this.radioButtonPopUp.TabIndex = 1;
			this.radioButtonPopUp.UseVisualStyleBackColor = true;
			// 
			// radioButtonToolTip
			// 
			this.radioButtonToolTip.AutoSize = true;
			this.radioButtonToolTip.Checked = true;
			this.radioButtonToolTip.Location = new System.Drawing.Point(7, 19);
			this.radioButtonToolTip.Name = "radioButtonToolTip";
			this.radioButtonToolTip.Size = new System.Drawing.Size(14, 13);
			this.radioButtonToolTip.TabIndex = 0;
			this.radioButtonToolTip.TabStop = true;
			this.radioButtonToolTip.UseVisualStyleBackColor = true;
			// 
			// FrmOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(281, 647);
			this.Controls.Add(this.groupBoxVisualTypeNotification);
			this.Controls.Add(this.groupBoxNotify);
			this.Controls.Add(this.groupBoxGamerCardLanguage);
			this.Controls.Add(this.groupBoxGroupOrGame);
			this.Controls.Add(this.groupBoxGroupsOrder);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.groupBoxNotification);
			this.Controls.Add(this.buttonOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.groupBoxNotification.ResumeLayout(false);
			this.groupBoxNotification.PerformLayout();
			this.groupBoxGroupsOrder.ResumeLayout(false);
			this.groupBoxGroupOrGame.ResumeLayout(false);
			this.groupBoxGroupOrGame.PerformLayout();
			this.groupBoxGamerCardLanguage.ResumeLayout(false);
			this.groupBoxNotify.ResumeLayout(false);
			this.groupBoxNotify.PerformLayout();
			this.groupBoxVisualTypeNotification.ResumeLayout(false);
			this.groupBoxVisualTypeNotification.PerformLayout();
			this.ResumeLayout(false);
		}
		
		
		/// <summary>
		/// center switches the start position from the designer's CenterParent to CenterScreen.
		/// </summary>
		public FrmOptions( bool center)
		{
			InitializeComponent();
			
			if(center)
			{
				this.StartPosition = FormStartPosition.CenterScreen;
			}
			
			// Captions are set after InitializeComponent because the controls don't exist before
			// it.
			this.Text = language.OPTIONS;
			buttonOk.Text = language.OK;
			buttonCancel.Text = language.CANCEL;
			buttonUp.Text = language.UP;
			buttonDown.Text = language.DOWN;
			groupBoxNotification.Text = language.CHOOSE_NOTIFY_GROUPS;
			groupBoxGroupsOrder.Text = language.CHOOSE_ORDER_GROUPS;
			textBoxNoNotification.Text = language.GROUPS_WITH_NO_NOTIFY;
			textBoxNotification.Text = language.GROUPS_WITH_NOTIFY;
			groupBoxGroupOrGame.Text = language.CHOOSE_GROUP_STYLE;
			radioButtonByStatus.Text = language.GROUP_BY_STATUS;
			radioButtonByGame.Text = language.GROUP_BY_GAMES;
			groupBoxGamerCardLanguage.Text = language.CHOOSE_GAMERCARD_LANGUAGE;
			groupBoxNotify.Text = language.NOTIFY;
			checkBoxNotifySound.Text = language.EAR_NOTIFY_SOUND;
			checkBoxVisualNotification.Text = language.SEE_VISUAL_NOTIFICATION;
			groupBoxVisualTypeNotification.Text = language.CHOOSE_VISUAL_NOTIFICATION;
			radioButtonToolTip.Text = language.TOOLTIP_NOTIFICATION;
			radioButtonPopUp.Text = language.POPUP_NOTIFICATION;
			
			// Settings are loaded last, so the controls they fill are already captioned and in
			// place.
			getConfig();
		}
		
		/// <summary>
		/// The group order list must be filled here, because setGroupOrder saves whatever rows it
		/// holds.
		/// </summary>
		private void getConfig()
		{
			getNotifyGroups();
			getGroupOrder();
			getGroupByStatus();
			getGamerCardLanguage();
			getNotification();
			getTypeVisualNotification();
		}
		
		/// <summary>
		/// Each of the five status groups goes into exactly one of the two lists, keyed by its
		/// display text. setNotifyGroups later writes that same text back.
		/// </summary>
		private void getNotifyGroups()
		{
			if(_reg.isStatusNotified(language.GROUP_ONLINE))
			{
				this.listViewNotification.Items.Add(language.GROUP_ONLINE);
			}else
			{
				this.listViewNoNotification.Items.Add(language.GROUP_ONLINE);
			}
			
			if(_reg.isStatusNotified(language.GROUP_OFFLINE))
			{
				this.listViewNotification.Items.Add(language.GROUP_OFFLINE);
			}else
			{
				this.listViewNoNotification.Items.Add(language.GROUP_OFFLINE);
			}
			
			if(_reg.isStatusNotified(language.GROUP_AWAY))
			{
				this.listViewNotification.Items.Add(language.GROUP_AWAY);
			}else
			{
				this.listViewNoNotification.Items.Add(language.GROUP_AWAY);
			}
			
			if(_reg.isStatusNotified(language.GROUP_BUSY))
			{
				this.listViewNotification.Items.Add(language.GROUP_BUSY);
			}else
			{
				this.listViewNoNotification.Items.Add(language.GROUP_BUSY);
			}
			
			if(_reg.isStatusNotified(language.GROUP_WAITING))
			{
				this.listViewNotification.Items.Add(language.GROUP_WAITING);
			}else
			{
				this.listViewNoNotification.Items.Add(language.GROUP_WAITING);
			}
		}
		
		/// <summary>
		/// Both radio buttons are set explicitly, so exactly one is checked whichever value is
		/// stored.
		/// </summary>
		private void getGroupByStatus()
		{
			if(_reg.getGroupByStatus()) 
			{ 
				this.radioButtonByStatus.Checked = true;
				this.radioButtonByGame.Checked = false;
			}else
			{
				this.radioButtonByStatus.Checked = false;
				this.radioButtonByGame.Checked = true;
			}
		}
		
		/// <summary>
		/// MultiSelect is off, so at most one row can be selected. The row is added to the notify
		/// list before it is removed from the source, and SelectedItems[0] is still valid when its
		/// Index is read.
		/// </summary>
		void buttonNotification_Click(object sender, EventArgs e)
		{
			if(this.listViewNoNotification.SelectedItems.Count == 1)
			{
				this.listViewNotification.Items.Add(this.listViewNoNotification.SelectedItems[0].Text);
				this.listViewNoNotification.Items.RemoveAt(this.listViewNoNotification.SelectedItems[0].Index);
			}
		}
		
		/// <summary>
		/// Mirror of buttonNotification_Click: moves the single selected row from the notify list
		/// back to the no-notify list.
		/// </summary>
		void buttonNoNotification_Click(object sender, EventArgs e)
		{
			if(this.listViewNotification.SelectedItems.Count == 1)
			{
				this.listViewNoNotification.Items.Add(this.listViewNotification.SelectedItems[0].Text);
				this.listViewNotification.Items.RemoveAt(this.listViewNotification.SelectedItems[0].Index);
			}
		}
		
		/// <summary>
		/// Setting DialogResult closes the modal dialog after every setting has been written.
		/// </summary>
		void buttonOk_Click(object sender, EventArgs e)
		{
			save();
			this.DialogResult = DialogResult.OK;
		}
		
		private void save()
		{
			setNotifyGroups();
			setGroupOrder();
			setGroupByStatus();
			setGamerCardLanguage();
			setNotification();
			setTypeVisualNotification();
		}
		
		/// <summary>
		/// Every row in the left list is stored as false and every row in the right list as true,
		/// so all five groups get a value on each save.
		/// </summary>
		private void setNotifyGroups()
		{
			foreach(ListViewItem l in this.listViewNoNotification.Items)
			{
				_reg.setNotifyStatus(l.Text,false);
			}
			foreach(ListViewItem l in this.listViewNotification.Items)
			{
				_reg.setNotifyStatus(l.Text,true);
			}
		}

		/// <summary>
		/// Stores each group name (second column) with its order text (first column), as shown
		/// after any Up or Down moves.
		/// </summary>
		private void setGroupOrder()
		{
			foreach(ListViewItem l in this.listViewGroupOrder.Items)
			{
				_reg.setGroupOrder(l.SubItems[1].Text,l.Text);
			}
		}
		
		private void setGroupByStatus()
		{
			_reg.setGroupByStatus(this.radioButtonByStatus.Checked);
		}
		
		private void getGroupOrder()
		{
			// The stored order comes back as an int and is shown as text in the first column.
			this.addGroupOrder(language.GROUP_ONLINE,_reg.getGroupOrder(language.GROUP_ONLINE));
			this.addGroupOrder(language.GROUP_OFFLINE,_reg.getGroupOrder(language.GROUP_OFFLINE));
			this.addGroupOrder(language.GROUP_AWAY,_reg.getGroupOrder(language.GROUP_AWAY));
			this.addGroupOrder(language.GROUP_BUSY,_reg.getGroupOrder(language.GROUP_BUSY));
			this.addGroupOrder(language.GROUP_WAITING,_reg.getGroupOrder(language.GROUP_WAITING));
			
			// The sort compares the first-column text, so rows appear in stored order as long as
			// the numbers are single digits.
			this.listViewGroupOrder.Sort();
		}

		private void addGroupOrder(string group,int order)
		{
			ListViewItem item = new ListViewItem(new string[]{order.ToString(),group});
      		this.listViewGroupOrder.Items.Add(item);
		}
		
		/// <summary>
		/// Renumbers rows 0, 1, 2… in their current list position, then turns sorting back on. With
		/// five rows, the largest number is 4.
		/// </summary>
		private void reorder()
		{
			int order = 0;
			foreach(ListViewItem l in this.listViewGroupOrder.Items)
			{				
				l.Text = order.ToString();
				order++;
			}
			this.listViewGroupOrder.Sorting = SortOrder.Ascending;
			this.listViewGroupOrder.Sort();
		}
		
		void buttonUp_Click(object sender, EventArgs e)
		{
			//UP
			if(this.listViewGroupOrder.SelectedItems.Count == 1)
			{
				int index = this.listViewGroupOrder.SelectedItems[0].Index;
				if(index >= 1)
				{
					// While Sorting is set, the ListView places inserted items by sort order, so
					// it is switched off for Insert to keep the row at index-1.
					this.listViewGroupOrder.Sorting = SortOrder.None;
					ListViewItem l = this.listViewGroupOrder.SelectedItems[0];
					this.listViewGroupOrder.Items.RemoveAt(index);
					this.listViewGroupOrder.Items.Insert(index-1,l);
					reorder();
				}
			}
		}

		void buttonDown_Click(object sender, EventArgs e)
		{
			//DOWN
			if(this.listViewGroupOrder.SelectedItems.Count == 1)
			{
				int index = this.listViewGroupOrder.SelectedItems[0].Index;
				// With five rows the last index is 4, so only rows 0 to 3 can move down. For
				// example, a row at 3 is inserted at 4 and then renumbered 4.
				if(index <= 3)
				{
					this.listViewGroupOrder.Sorting = SortOrder.None;
					ListViewItem l = this.listViewGroupOrder.SelectedItems[0];
					this.listViewGroupOrder.Items.RemoveAt(index);
					this.listViewGroupOrder.Items.Insert(index+1,l);
					reorder();
				}
			}
		}
		
		private void getGamerCardLanguage()
		{
			// If no entry matches the stored code, the index is -1, which leaves the combo box
			// with no selection.
			this.cbxGamerCardLanguage.SelectedIndex = getIndexGamerCardLanguage(_reg.getGamerCardLanguage());
		}
		
		private void setGamerCardLanguage()
		{
			// The code is the first two characters of the chosen entry, e.g. "DE-German" gives
			// "DE". With no selection, "EN" is stored instead.
			int index = this.cbxGamerCardLanguage.SelectedIndex;
			if (index != -1)
			{
				_reg.setGamerCardLanguage(this.cbxGamerCardLanguage.Items[index].ToString().Substring(0,2));
			}else
			{
				_reg.setGamerCardLanguage("EN");
			}
		}
		
		/// <summary>
		/// Returns the first entry whose text starts with the given code, e.g. "FR" matches
		/// "FR-French" at index 7, or -1 if none matches. The parameter hides the language type
		/// inside this method.
		/// </summary>
		private int getIndexGamerCardLanguage(string language)
		{
			int index = -1;
			for (int i=0;i<this.cbxGamerCardLanguage.Items.Count;i++)
			{
				if(this.cbxGamerCardLanguage.Items[i].ToString().StartsWith(language))
				{
					index = i;
					break;
				}
			}
			return index;
		}
		
		
		///<summary>
		///Notifications
		///</summary>
		
		private void getNotification()
		{
			// Both checkboxes map one-to-one to stored booleans.
			this.checkBoxNotifySound.Checked = _reg.getEarNotifySound();
			this.checkBoxVisualNotification.Checked = _reg.getSeeVisualNotification();
		}
		
		private void setNotification()
		{
			_reg.setEarNotifySound(this.checkBoxNotifySound.Checked);
			_reg.setSeeVisualNotification(this.checkBoxVisualNotification.Checked);
		}
		
		private void getTypeVisualNotification()
		{
			// The two radio buttons share a group box, so checking one clears the other. The
			// designer's default of ToolTip is replaced here either way.
			if(_reg.isToolTipNotification())
			{
				this.radioButtonToolTip.Checked = true;
			}else
			{
				this.radioButtonPopUp.Checked = true;
			}
		}
		
		private void setTypeVisualNotification()
		{
			// Only the tooltip flag is stored; false means the pop-up choice.
			_reg.setToolTipNotification(this.radioButtonToolTip.Checked);
		}
		
		/// <summary>
		/// Designer controls, created in InitializeComponent and captioned in the constructor.
		/// </summary>
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.GroupBox groupBoxNotification;
		private System.Windows.Forms.ListView listViewNotification;
		private System.Windows.Forms.Button buttonNoNotification;
		private System.Windows.Forms.Button buttonNotification;
		private System.Windows.Forms.ListView listViewNoNotification;
		private System.Windows.Forms.TextBox textBoxNotification;
		private System.Windows.Forms.TextBox textBoxNoNotification;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.GroupBox groupBoxGroupsOrder;
		private System.Windows.Forms.ListView listViewGroupOrder;
		private System.Windows.Forms.Button buttonDown;
		private System.Windows.Forms.Button buttonUp;
		private System.Windows.Forms.ColumnHeader columnHeaderOrder;
		private System.Windows.Forms.ColumnHeader columnHeaderGroup;
		private System.Windows.Forms.GroupBox groupBoxGroupOrGame;
		private System.Windows.Forms.RadioButton radioButtonByGame;
		private System.Windows.Forms.RadioButton radioButtonByStatus;
		private System.Windows.Forms.GroupBox groupBoxGamerCardLanguage;
		private System.Windows.Forms.ComboBox cbxGamerCardLanguage;
		private System.Windows.Forms.GroupBox groupBoxNotify;
		private System.Windows.Forms.CheckBox checkBoxNotifySound;
		private System.Windows.Forms.CheckBox checkBoxVisualNotification;
		private System.Windows.Forms.GroupBox groupBoxVisualTypeNotification;
		private System.Windows.Forms.RadioButton radioButtonPopUp;
		private System.Windows.Forms.RadioButton radioButtonToolTip;
	}
}
