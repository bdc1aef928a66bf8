/*
 * Form that loads a module description file into a tree and exchanges its parameter values with
 * the module. The file is read in the constructor, so the first module node is known when Load
 * opens a PortMC01 with that module's connection mode and bus address. The port is also put in the
 * static ParamListViewItem.Port, shared by every parameter. Choosing a group lists its parameters
 * and reads them all; activating a parameter writes it, reads it or opens its editor; closing the
 * form disconnects. LED 0 follows the port state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;
using SerialPortMC01;
using ModulStruct;

namespace TunningModul
{
    /// <summary>
    /// Shows the module read from its file, its groups and their parameters, and exchanges their
    /// values with the module over the port.
    /// </summary>
    public class ModulView : System.Windows.Forms.Form
    {
        private IContainer components;
        private ModulTreeView modulTreeView;
        private ParamListView paramListView;
        private PortMC01 port;
        private ModulNode modul;
        private string portName;
        public bool ProgramRegister;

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
            this.modulTreeView = new ModulStruct.ModulTreeView();
            this.paramListView = new ModulStruct.ParamListView();
            this.SuspendLayout();
            // 
            // modulTreeView
            // 
            this.modulTreeView.Location = new System.Drawing.Point(0, 0);
            this.modulTreeView.Name = "modulTreeView";
            this.modulTreeView.Size = new System.Drawing.Size(240, 90);
            this.modulTreeView.TabIndex = 0;
            this.modulTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.modulTreeView_AfterSelect);
            // 
            // paramListView
            // 
            this.paramListView.FullRowSelect = true;
            this.paramListView.Location = new System.Drawing.Point(0, 92);
            this.paramListView.Name = "paramListView";
            this.paramListView.Size = new System.Drawing.Size(240, 176);
            this.paramListView.TabIndex = 1;
            this.paramListView.View = System.Windows.Forms.View.Details;
            this.paramListView.ItemActivate += new System.EventHandler(this.paramListView_ItemActivate);
            // 
            // ModulView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.paramListView);
            this.Controls.Add(this.modulTreeView);
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.MinimizeBox = false;
            this.Name = "ModulView";
            this.Text = "Настройка модулей";
            this.Closed += new System.EventHandler(this.ModulView_Closed);
            this.Load += new System.EventHandler(this.ModulView_Load);
            this.Shown += new System.EventHandler(this.ModulView_Shown);
            this.ResumeLayout(false);

        }

        public ModulView(string fileName, string portName)
        {
            InitializeComponent();
            this.portName = portName;
            LoadModul(fileName);
        }

        /// <summary>
        /// Reads the module file into the tree. The Windows Forms properties of the tree, its
        /// nodes and items are left out, but for the modules, groups and parameter names.
        /// </summary>
        private void LoadModul(string fileName)
        {
            XmlAttributeOverrides overrides = new XmlAttributeOverrides();
            foreach (Type type in new Type[] { typeof(ModulTreeView), typeof(ModulNode), typeof(GroupNode), typeof(ParamListViewItem) })
            {
                // The walk climbs each type's base chain up to object, skipping classes from the
                // ModulStruct types' own assembly so their members keep the default mapping.
                for (Type baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                {
                    if (baseType.Assembly == typeof(ModulNode).Assembly)
                        continue;
                    foreach (PropertyInfo property in baseType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        // A base class reached from more than one of the types comes up again;
                        // this keeps one override per member.
                        if (overrides[baseType, property.Name] != null)
                            continue;
                        XmlAttributes attributes = new XmlAttributes();
                        if (baseType == typeof(TreeView) && property.Name == "Nodes")
                            attributes.XmlElements.Add(new XmlElementAttribute("modul", typeof(ModulNode)));
                        else if (baseType == typeof(TreeNode) && property.Name == "Nodes")
                            attributes.XmlElements.Add(new XmlElementAttribute("group", typeof(GroupNode)));
                        else if (baseType == typeof(ListViewItem) && property.Name == "Text")
                            attributes.XmlAttribute = new XmlAttributeAttribute("name");
                        else
                            attributes.XmlIgnore = true;
                        overrides.Add(baseType, property.Name, attributes);
                    }
                }
            }
            XmlSerializer serializer = new XmlSerializer(typeof(ModulTreeView), overrides);
            ModulTreeView tree;
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                tree = (ModulTreeView)serializer.Deserialize(fs);
            }
            // A TreeNode can belong to only one TreeView, so the nodes are taken out of the
            // deserialized tree before going into the form's.
            TreeNode[] nodes = new TreeNode[tree.Nodes.Count];
            tree.Nodes.CopyTo(nodes, 0);
            tree.Nodes.Clear();
            modulTreeView.Nodes.AddRange(nodes);
            modulTreeView.ExpandAll();
            // The first top-level node is the module whose mode and address Load uses; a file with
            // no module element makes this throw.
            modul = (ModulNode)modulTreeView.Nodes[0];
        }

        private void ModulView_Load(object sender, System.EventArgs e)
        {
            port = new PortMC01();
            ParamListViewItem.Port = port;
            // PortMC01 raises its events without a null check, so they are attached first.
            port.OnOpen += new EventHandler(port_OnOpen);
            port.OnClose += new EventHandler(port_OnClose);
            port.OnDisconnect += new EventHandler(port_OnClose);
            // Connect uses the module's mode and address from the file, with the port name given
            // to the constructor.
            port.Connect(portName, modul.ModeConnection, modul.Adress);
        }

        private void ModulView_Shown(object sender, System.EventArgs e)
        {
            paramListView.SetGridLines();
        }

        private void ModulView_Closed(object sender, System.EventArgs e)
        {
            port.Disconnect();
        }

        private void port_OnOpen(object sender, EventArgs e)
        {
            // LED 0 is lit while the port is open; OnClose and OnDisconnect both turn it off.
            LED.SetLedStatus(0, 1);
        }

        private void port_OnClose(object sender, EventArgs e)
        {
            LED.SetLedStatus(0, 0);
            // While the port is closed Refresh empties the shown values.
            foreach (ParamListViewItem param in paramListView.Items)
                param.Refresh("");
        }

        private void modulTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            GroupNode group = modulTreeView.SelectedGroup;
            // Cleared before the check, so selecting a node that is not a group leaves the list
            // empty.
            paramListView.Items.Clear();
            if (group == null)
                return;
            paramListView.Items.AddRange(group.ParamList.ToArray());
            // Reads every listed value without a completion callback.
            group.ReadAll(null);
        }

        private void paramListView_ItemActivate(object sender, EventArgs e)
        {
            ParamListViewItem param = paramListView.SelectedParam;
            if (param == null)
                return;
            // Checks run in this order: a command is written at once, a read-only value is only
            // re-read, and editable ones open the editor for their type. A parameter of none of
            // these types does nothing.
            if (param is ParamCommand)
                param.Write();
            else if (param.ReadOnly)
                param.Read();
            else if (param is ParamEnum)
            {
                EditParamEnum edit = new EditParamEnum();
                // The editor's Load reads param, so it is set before ShowDialog, which blocks
                // until the editor closes.
                edit.param = param;
                edit.ShowDialog();
            }
            else if (param is ParamDigit)
            {
                EditParamDigit edit = new EditParamDigit();
                edit.param = param;
                edit.ShowDialog();
            }
            else if (param is ParamString)
            {
                EditParamString edit = new EditParamString();
                edit.param = param;
                edit.ShowDialog();
            }
        }
    }
}
