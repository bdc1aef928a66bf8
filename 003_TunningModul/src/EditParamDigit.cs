/*
 * A dialog for editing one numeric parameter. When the form loads, it shows the parameter's title
 * and current value string. Write stores the typed text in param, checks its range, and asks param
 * to write it. On completion, TransmitOK shows a success label and starts a 1.5 s timer that
 * closes the dialog with OK. Read asks param to read and refreshes the box through RecieveOK. The
 * soft input panel is shown only while the text box has focus.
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
    public class EditParamDigit : System.Windows.Forms.Form
    {
        private IContainer components;
        private MainMenu mainMenu1;
        public Label lblTitle;
        private Label lOK;
        private Timer timerClose;
        private InputPanel inputPanel;
        private System.Windows.Forms.MenuItem miWrite;
        private System.Windows.Forms.MenuItem miRead;
        private NumericTextBox txtEdit;
        /// <summary>
        /// The caller must set this before the form loads. Load, Write and Read all use it, and
        /// miWrite_Click casts it to ParamDigit.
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
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.txtEdit = new ModulStruct.NumericTextBox();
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
            // txtEdit
            // 
            this.txtEdit.Location = new System.Drawing.Point(3, 59);
            this.txtEdit.MaxLength = 12;
            this.txtEdit.Name = "txtEdit";
            this.txtEdit.Size = new System.Drawing.Size(234, 21);
            this.txtEdit.TabIndex = 2;
            this.txtEdit.GotFocus += new System.EventHandler(this.txtEdit_GotFocus);
            this.txtEdit.LostFocus += new System.EventHandler(this.txtEdit_LostFocus);
            this.txtEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtEdit_KeyDown);
            // 
            // EditParamDigit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.txtEdit);
            this.Controls.Add(this.lOK);
            this.Controls.Add(this.lblTitle);
            this.Menu = this.mainMenu1;
            this.Name = "EditParamDigit";
            this.Text = "Редактирование";
            this.Closed += new System.EventHandler(this.EditParamString_Closed);
            this.Load += new System.EventHandler(this.EditParamString_Load);
            this.ResumeLayout(false);

        }

        public EditParamDigit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fires 1500 ms after a successful write. It disables itself so it fires only once, and
        /// setting DialogResult closes a modally shown form with OK.
        /// </summary>
        private void timerClose_Tick(object sender, System.EventArgs e)
        {
            timerClose.Enabled = false;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Turns the soft keyboard off on close so it is not left over the next screen.
        /// </summary>
        private void EditParamString_Closed(object sender, System.EventArgs e)
        {
            inputPanel.Enabled = false;
        }

        private void txtEdit_GotFocus(object sender, System.EventArgs e)
        {
            inputPanel.Enabled = true;
        }

        private void txtEdit_LostFocus(object sender, System.EventArgs e)
        {
            inputPanel.Enabled = false;
        }

        /// <summary>
        /// Any keystroke hides the success label, so the label never stands next to text typed
        /// after the last operation.
        /// </summary>
        private void txtEdit_KeyDown(object sender, KeyEventArgs e)
        {
            lOK.Visible = false;
        }

        private void miWrite_Click(object sender, System.EventArgs e)
        {
            // The typed text is stored first because Validate checks the parameter's value, not
            // the box. Text the setter cannot take is reported by its message and nothing is sent.
            try
            {
                param.ParamValueStr = txtEdit.Text;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                txtEdit.Focus();
                return;
            }
            // The range check runs on the value just stored. On failure nothing is written and
            // focus goes back to the box.
            if (((ParamDigit)param).Validate())
            {
                param.Write(new DoComplite(TransmitOK));
            }
            else
            {
                MessageBox.Show("Превышен допустимый диапазон.");
                txtEdit.Focus();
            }
        }

        private void miRead_Click(object sender, System.EventArgs e)
        {
            param.Read(new DoComplite(RecieveOK));
        }

        /// <summary>
        /// Completion callback given to param.Write. Invoke runs each control update on the thread
        /// that owns the control, so this can be called from another thread. The box is refilled
        /// from param so it shows the value as param formats it.
        /// </summary>
        public void TransmitOK()
        {
            txtEdit.Invoke(new System.EventHandler(delegate
            {
                txtEdit.Text = param.ParamValueStr;
            }));
            lOK.Invoke(new System.EventHandler(delegate
            {
                lOK.Visible = true;
            }));  
            timerClose.Enabled = true;
        }

        /// <summary>
        /// Completion callback for Read. It does the same refresh as TransmitOK but starts no
        /// timer, so the form stays open after a read.
        /// </summary>
        public void RecieveOK()
        {
            txtEdit.Invoke(new System.EventHandler(delegate
            {
                txtEdit.Text = param.ParamValueStr;
            }));
            lOK.Invoke(new System.EventHandler(delegate
            {
                lOK.Visible = true;
            }));  
        }

        /// <summary>
        /// Title and box are filled from param here, so param must be assigned before the form is
        /// shown.
        /// </summary>
        private void EditParamString_Load(object sender, System.EventArgs e)
        {
            lblTitle.Text = param.Text;
            txtEdit.Text = param.ParamValueStr; 
            txtEdit.Focus();
        }
    }
}
