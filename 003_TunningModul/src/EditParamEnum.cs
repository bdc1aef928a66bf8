/*
 * A dialog for editing one enumerated parameter through a combo box bound to the parameter's list
 * of name/value entries. On load the list is bound and the current value string is put into the
 * combo. Write stores the selected position in the ParamEnum and asks param to write it. After the
 * write, a success label appears and a 1.5 s timer closes the dialog with OK. Read asks param to
 * read and refreshes the combo without closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.WindowsCE.Forms;
using SerialPortMC01;
using ModulStruct;

namespace TunningModul
{
    public class EditParamEnum : System.Windows.Forms.Form
    {
        private IContainer components;
        private MainMenu mainMenu1;
        public Label lblTitle;
        private Label lOK;
        private Timer timerClose;
        private System.Windows.Forms.MenuItem miWrite;
        private System.Windows.Forms.MenuItem miRead;
        private ComboBox txtComboBox;
        /// <summary>
        /// Must be a ParamEnum, set before the form loads, because Load and Write cast it.
        /// </summary>
        public ParamListViewItem param;


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miWrite = new System.Windows.Forms.MenuItem();
            this.miRead = new System.Windows.Forms.MenuItem();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lOK = new System.Windows.Forms.Label();
            this.timerClose = new System.Windows.Forms.Timer();
            this.txtComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miWrite);
            this.mainMenu1.MenuItems.Add(this.miRead);
            // 
            // miWrite
            // 
            this.miWrite.Text = "Записать";
            this.miWrite.Click += new System.EventHandler(this.miWrite_Click);
            // 
            // miRead
            // 
            this.miRead.Text = "Прочитать";
            this.miRead.Click += new System.EventHandler(this.miRead_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(3, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(234, 36);
            // 
            // lOK
            // 
            this.lOK.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lOK.Location = new System.Drawing.Point(5, 127);
            this.lOK.Name = "lOK";
            this.lOK.Size = new System.Drawing.Size(231, 14);
            this.lOK.Text = "Операция выполнена успешно";
            this.lOK.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lOK.Visible = false;
            // 
            // timerClose
            // 
            this.timerClose.Interval = 1500;
            this.timerClose.Tick += new System.EventHandler(this.timerClose_Tick);
            // 
            // txtComboBox
            // 
            this.txtComboBox.DisplayMember = "EnumName";
            this.txtComboBox.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtComboBox.Location = new System.Drawing.Point(3, 59);
            this.txtComboBox.Name = "txtComboBox";
            this.txtComboBox.Size = new System.Drawing.Size(233, 20);
            this.txtComboBox.TabIndex = 2;
            this.txtComboBox.ValueMember = "EnumValue";
            this.txtComboBox.SelectedIndexChanged += new System.EventHandler(this.txtComboBox_SelectedIndexChanged);
            // 
            // EditParamEnum
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.txtComboBox);
            this.Controls.Add(this.lOK);
            this.Controls.Add(this.lblTitle);
            this.Menu = this.mainMenu1;
            this.Name = "EditParamEnum";
            this.Text = "Редактирование";
            this.Load += new System.EventHandler(this.EditParamString_Load);
            this.ResumeLayout(false);

        }

        public EditParamEnum()
        {
            InitializeComponent();
        }

        private void timerClose_Tick(object sender, System.EventArgs e)
        {
            timerClose.Enabled = false;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Passes the list position, not the value member, so it relies on ParamEnumList keeping
        /// the order it had when bound in Load.
        /// </summary>
        private void miWrite_Click(object sender, System.EventArgs e)
        {
            ((ParamEnum)param).SelectedEnumIndex = txtComboBox.SelectedIndex;
            param.Write(new DoComplite(TransmitOK));
        }

        private void miRead_Click(object sender, System.EventArgs e)
        {
            param.Read(new DoComplite(RecieveOK));
        }

        /// <summary>
        /// Write completion callback. It updates the controls through Invoke, shows the success
        /// label, then starts the timer that closes the form.
        /// </summary>
        public void TransmitOK()
        {
            txtComboBox.Invoke(new System.EventHandler(delegate
            {
                txtComboBox.Text = param.ParamValueStr;
            }));
            lOK.Invoke(new System.EventHandler(delegate
            {
                lOK.Visible = true;
            })); 
            timerClose.Enabled = true;
        }

        /// <summary>
        /// Read completion callback. It does the same refresh as TransmitOK but leaves the form
        /// open.
        /// </summary>
        public void RecieveOK()
        {
            txtComboBox.Invoke(new System.EventHandler(delegate
            {
                txtComboBox.Text = param.ParamValueStr;
            }));
            lOK.Invoke(new System.EventHandler(delegate
            {
                lOK.Visible = true;
            }));
        }

        /// <summary>
        /// The list is bound before the text is set, so the current value string is matched against
        /// the bound names.
        /// </summary>
        private void EditParamString_Load(object sender, System.EventArgs e)
        {
            lblTitle.Text = param.Text;
            txtComboBox.DataSource = ((ParamEnum)param).ParamEnumList;
            txtComboBox.DisplayMember = "EnumName";
            txtComboBox.ValueMember = "EnumValue";
            txtComboBox.Text = param.ParamValueStr;
            txtComboBox.Focus();
        }

        /// <summary>
        /// Any change of selection hides the success label, including changes caused by setting the
        /// text in Load or in the callbacks.
        /// </summary>
        private void txtComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            lOK.Visible = false;
        }
    }
}
