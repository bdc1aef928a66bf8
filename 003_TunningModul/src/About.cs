/*
 * Designer-built About dialog with a bold title, a device ID line, a panel of three registration
 * labels and a bold demo label. The panel and the demo label both sit at y 80; they and the device
 * ID, user and company labels are public, and their content is left to be set from outside.
 */
using System;
using System.Windows.Forms;

namespace TunningModul
{
	public class About : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelID;
		public System.Windows.Forms.Label labelDeviceID;
		public System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label labelRegister;
		public System.Windows.Forms.Label labelUserName;
		public System.Windows.Forms.Label labelCompany;
		public System.Windows.Forms.Label labelDemo;

		public About()
		{
			InitializeComponent();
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
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelID = new System.Windows.Forms.Label();
			this.labelDeviceID = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelRegister = new System.Windows.Forms.Label();
			this.labelUserName = new System.Windows.Forms.Label();
			this.labelCompany = new System.Windows.Forms.Label();
			this.labelDemo = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(3, 9);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(234, 20);
			this.labelTitle.Text = "Настройка модулей";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelID
			// 
			this.labelID.Location = new System.Drawing.Point(3, 40);
			this.labelID.Name = "labelID";
			this.labelID.Size = new System.Drawing.Size(234, 14);
			this.labelID.Text = "Идентификатор устройства:";
			// 
			// labelDeviceID
			// 
			this.labelDeviceID.Location = new System.Drawing.Point(3, 56);
			this.labelDeviceID.Name = "labelDeviceID";
			this.labelDeviceID.Size = new System.Drawing.Size(234, 14);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.labelRegister);
			this.panel1.Controls.Add(this.labelUserName);
			this.panel1.Controls.Add(this.labelCompany);
			this.panel1.Location = new System.Drawing.Point(0, 80);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 50);
			// 
			// labelRegister
			// 
			this.labelRegister.Location = new System.Drawing.Point(3, 0);
			this.labelRegister.Name = "labelRegister";
			this.labelRegister.Size = new System.Drawing.Size(234, 14);
			this.labelRegister.Text = "Зарегистрировано на:";
			// 
			// labelUserName
			// 
			this.labelUserName.Location = new System.Drawing.Point(3, 16);
			this.labelUserName.Name = "labelUserName";
			this.labelUserName.Size = new System.Drawing.Size(234, 14);
			// 
			// labelCompany
			// 
			this.labelCompany.Location = new System.Drawing.Point(3, 32);
			this.labelCompany.Name = "labelCompany";
			this.labelCompany.Size = new System.Drawing.Size(234, 14);
			// 
			// labelDemo
			// 
			this.labelDemo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelDemo.Location = new System.Drawing.Point(3, 80);
			this.labelDemo.Name = "labelDemo";
			this.labelDemo.Size = new System.Drawing.Size(234, 20);
			this.labelDemo.Text = "Демонстрационная версия";
			this.labelDemo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// About
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelDemo);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.labelDeviceID);
			this.Controls.Add(this.labelID);
			this.Controls.Add(this.labelTitle);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.MinimizeBox = false;
			this.Name = "About";
			this.Text = "О программе";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
