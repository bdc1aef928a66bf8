/*
 * Lets the user pick a module description and a serial port, then opens a ModulView for that pair.
 * On load it reads the registration key beside the executable, lists the XML files from the modul
 * subfolder in sorted order and fills the port submenu. The chosen port is kept in portName. The
 * registration result is kept in ProgramRegister, UserName and CompanyName. Connect passes the
 * selected file path and port to a new ModulView, and the About dialog shows the stored
 * registration data.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.IO.Ports;

namespace TunningModul
{
	public class ModulSelect : System.Windows.Forms.Form
	{
		/// <summary>
		/// Currently chosen serial port name; it starts as COM0, is replaced by miComPort_Click and
		/// is handed to each ModulView that Connect creates.
		/// </summary>
		string portName = null;
		ModulView modulView;
		/// <summary>
		/// Set true only when the key file hash matches; copied to each opened ModulView and used
		/// by the About dialog to choose between registered and demo display.
		/// </summary>
		public bool ProgramRegister;
		public string UserName;
		public string CompanyName;
		public string UUID;
		private System.ComponentModel.IContainer components;

		public ModulSelect()
		{
			InitializeComponent();
			this.portName = "COM0";
			this.ProgramRegister = false;
			this.modulView = null;
			this.UserName = "";
			this.CompanyName = "";
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// LoadKeyFile runs outside the try block, so its exceptions are not turned into the
			// error message below.
			this.LoadKeyFile();
			try
			{
				// Module descriptions are the *.xml files in the modul folder beside the
				// executable; a missing folder throws and lands in the catch below.
				DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + "\\modul");
				FileInfo[] list = dir.GetFiles("*.xml");
				modulListView.BeginUpdate();
				modulListView.Items.Clear();
				foreach (FileInfo fi in list)
				{
					ShortFileInfo sfi = new ShortFileInfo(fi.FullName);
					modulListView.Items.Add(new System.Windows.Forms.ListViewItem(new string[2] { sfi.ShortName, sfi.FullPath }));
					// Every listed module gets image 2 from imageList.
					modulListView.Items[modulListView.Items.Count-1].ImageIndex = 2;
				}
				// Items are wrapped with column 0 (the short name), sorted with the comparer and
				// re-added in that order; EndUpdate is called only after this re-adding.
				int k = modulListView.Items.Count;
				{
					ArrayList wrappedItems = new ArrayList();
					for( int i = 0; i < k; i++)
					{
						wrappedItems.Add(new SortWrapper(modulListView.Items[i], 0));
					}
					wrappedItems.Sort(0, wrappedItems.Count, new SortWrapper.SortComparer(true));
					modulListView.Items.Clear();
					for( int i = 0; i < k; i++ )
					{
						modulListView.Items.Add(((SortWrapper)wrappedItems[i]).sortItem);
					}
					modulListView.EndUpdate();
				}
				this.GetComPortList();
			}
			catch (Exception ex)
			{
				// Any failure while listing modules or ports shows this message and ends the
				// application.
				MessageBox.Show("При загрузке списка модулей произошла ошибка.");
				Application.Exit();
			}
		}

		/// <summary>
		/// Reads reg.key as 16 bytes of MD5 followed by 128 bytes of text. The hash is checked
		/// against a 160-byte buffer holding the device UUID bytes at offset 0 and the text at
		/// offset 32. Only a match sets ProgramRegister and decodes the names; otherwise those
		/// fields keep their constructor values, while UUID is always set.
		/// </summary>
		private void LoadKeyFile()
		{
			string keyFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + "\\reg.key";
			this.UUID = DeviceID.GetDeviceID();
			if (File.Exists(keyFile))
			{
				FileStream fs = new FileStream(keyFile, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				byte[] md5 = new byte[16];
				byte[] textData = new Byte[128];
				br.Read(md5, 0, 16);
				br.Read(textData, 0, 128);
				br.Close();
				fs.Close();
				Byte[] buf = new Byte[160];
				Byte[] uuidB = System.Text.Encoding.Default.GetBytes(this.UUID);
				uuidB.CopyTo(buf, 0);
				textData.CopyTo(buf, 32);
				if (CalcMD5.verifyMd5Hash(buf, md5))
				{
					this.ProgramRegister = true;
					try
					{
						// Bytes 0 to 63 of the text hold the user name in code page 1251; they are
						// converted to UTF-16 and decoded to a string, and a failure leaves the
						// name empty.
						Byte[] nameB = System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding(1251), System.Text.Encoding.Unicode, textData, 0, 64);
						Decoder decoder = System.Text.Encoding.Unicode.GetDecoder();
						int charCount = decoder.GetCharCount(nameB, 0, nameB.Length);
						char[] chars = new char[charCount];
						decoder.GetChars(nameB, 0, nameB.Length, chars, 0);
						this.UserName = new string(chars);
					}
					catch (Exception Ex)
					{
						this.UserName = "";
					}
					try
					{
						// Bytes 64 to 127 hold the company name, decoded the same way.
						Byte[] companyB = System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding(1251), System.Text.Encoding.Unicode, textData, 64, 64);
						Decoder decoder = System.Text.Encoding.Unicode.GetDecoder();
						int charCount = decoder.GetCharCount(companyB, 0, companyB.Length);
						char[] chars = new char[charCount];
						decoder.GetChars(companyB, 0, companyB.Length, chars, 0);
						this.CompanyName = new string(chars);
					}
					catch (Exception Ex)
					{
						this.CompanyName = "";
					}
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModulSelect));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.miMenu = new System.Windows.Forms.MenuItem();
			this.miSelectComPorts = new System.Windows.Forms.MenuItem();
			this.miScan = new System.Windows.Forms.MenuItem();
			this.miListComPort = new System.Windows.Forms.MenuItem();
			this.miAbout = new System.Windows.Forms.MenuItem();
			this.miHelp = new System.Windows.Forms.MenuItem();
			this.miConnection = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.modulListView = new System.Windows.Forms.ListView();
			this.imageList = new System.Windows.Forms.ImageList();
			this.labelLoad = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.miMenu);
			this.mainMenu.MenuItems.Add(this.miConnection);
			// 
			// miMenu
			// 
			this.miMenu.MenuItems.Add(this.miSelectComPorts);
			this.miMenu.MenuItems.Add(this.miAbout);
			this.miMenu.MenuItems.Add(this.miHelp);
			this.miMenu.Text = "Меню";
			// 
			// miSelectComPorts
			// 
			this.miSelectComPorts.MenuItems.Add(this.miScan);
			this.miSelectComPorts.MenuItems.Add(this.miListComPort);
			this.miSelectComPorts.Text = "Com-порты";
			// 
			// miScan
			// 
			this.miScan.Text = "Сканировать";
			this.miScan.Click += new System.EventHandler(this.miScan_Click);
			// 
			// miListComPort
			// 
			this.miListComPort.Text = "Список";
			// 
			// miAbout
			// 
			this.miAbout.Text = "О программе ...";
			this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
			// 
			// miHelp
			// 
			this.miHelp.Text = "Помощь";
			this.miHelp.Click += new System.EventHandler(this.miHelp_Click);
			// 
			// miConnection
			// 
			this.miConnection.Text = "Выбрать";
			this.miConnection.Click += new System.EventHandler(this.miConnection_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(3, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(234, 20);
			this.label1.Text = "Выбор модуля для настройки";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// modulListView
			// 
			this.modulListView.FullRowSelect = true;
			this.modulListView.LargeImageList = this.imageList;
			this.modulListView.Location = new System.Drawing.Point(3, 32);
			this.modulListView.Name = "modulListView";
			this.modulListView.Size = new System.Drawing.Size(234, 217);
			this.modulListView.TabIndex = 2;
			this.modulListView.ItemActivate += new System.EventHandler(this.modulListView_ItemActivate);
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(32, 32);
			this.imageList.Images.Clear();
			this.imageList.Images.Add( ((System.Drawing.Icon)(resources.GetObject("resource"))) );
			this.imageList.Images.Add( ((System.Drawing.Icon)(resources.GetObject("resource1"))) );
			this.imageList.Images.Add( ((System.Drawing.Icon)(resources.GetObject("resource2"))) );
			this.imageList.Images.Add( ((System.Drawing.Icon)(resources.GetObject("resource3"))) );
			// 
			// labelLoad
			// 
			this.labelLoad.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelLoad.Location = new System.Drawing.Point(6, 252);
			this.labelLoad.Name = "labelLoad";
			this.labelLoad.Size = new System.Drawing.Size(229, 13);
			this.labelLoad.Text = "Идет загрузка конфигурации...";
			this.labelLoad.Visible = false;
			// 
			// ModulSelect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelLoad);
			this.Controls.Add(this.modulListView);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "ModulSelect";
			this.Text = "Настройка модулей";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}
		#endregion




		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem miConnection;
		private System.Windows.Forms.MenuItem miSelectComPorts;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MenuItem miMenu;
		private System.Windows.Forms.MenuItem miAbout;
		private System.Windows.Forms.MenuItem miScan;
		private System.Windows.Forms.MenuItem miListComPort;
		private System.Windows.Forms.MenuItem miHelp;
		private System.Windows.Forms.ListView modulListView;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Label labelLoad;

		/// <summary>
		/// Rebuilds the port submenu from the ports present now, checking the entry equal to
		/// portName; if the saved port is not present, no entry is checked.
		/// </summary>
		private void GetComPortList()
		{
			string[] s = SerialPort.GetPortNames();
			this.miListComPort.MenuItems.Clear();
			foreach (string str in s)
			{
				MenuItem mi = new MenuItem();
				mi.Text = str;
				if (str == this.portName) mi.Checked = true;
				mi.Click += new EventHandler(this.miComPort_Click);
				this.miListComPort.MenuItems.Add(mi);
			}
		}

		private void miComPort_Click(object sender, EventArgs e)
		{
			this.portName = ((MenuItem)sender).Text;
			// Clearing every check first keeps only the clicked port marked.
			foreach (MenuItem mi in this.miListComPort.MenuItems)
			{
				mi.Checked = false;
			}
			((MenuItem)sender).Checked = true;
		}

		private void miConnection_Click(object sender, EventArgs e)
		{
			this.Connect();
		}

		/// <summary>
		/// Opens a ModulView for the first selected item, using its full path from sub-item 1 and
		/// the current port; with nothing selected, only the loading label is shown and hidden.
		/// </summary>
		private void Connect()
		{
			this.labelLoad.Visible = true;
			// Refresh paints the label immediately, since the ModulView construction below runs on
			// this thread before the label is hidden again.
			this.labelLoad.Refresh();
			if(modulListView.SelectedIndices.Count != 0)
			{
				this.modulView = new ModulView(modulListView.Items[modulListView.SelectedIndices[0]].SubItems[1].Text, this.portName);
				modulView.ProgramRegister = this.ProgramRegister;
				modulView.Show();
			}
			this.labelLoad.Visible = false;
		}

		private void miAbout_Click(object sender, EventArgs e)
		{
			About AboutForm = new About();
			AboutForm.labelDeviceID.Text = this.UUID;
			// Registered installs show the stored name and company; otherwise the demo label
			// replaces that panel.
			if(this.ProgramRegister)
			{
				AboutForm.panel1.Visible = true;
				AboutForm.labelUserName.Text = this.UserName;
				AboutForm.labelCompany.Text = this.CompanyName;
				AboutForm.labelDemo.Visible = false;
			}
			else 
			{
				AboutForm.panel1.Visible = false;
				AboutForm.labelDemo.Visible = true;
			}
			AboutForm.ShowDialog();
		}

		private void miScan_Click(object sender, EventArgs e)
		{
			this.GetComPortList();
		}

		private void miHelp_Click(object sender, EventArgs e)
		{
			// Help is readme.html beside the executable; if starting it throws, a message says the
			// help file is missing.
			string helppath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName).ToString();
			try
			{
				System.Diagnostics.Process.Start(helppath + "\\readme.html", null);
			}
			catch (Exception Ex)
			{
				MessageBox.Show("Файл помощи отсутствует.");
			}
		}

		private void modulListView_ItemActivate(object sender, EventArgs e)
		{
			this.Connect();
		}
	}
}
