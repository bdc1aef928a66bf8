/*
 * Checks that a module description file loads into ModulView's tree. It also checks that the view
 * drives the module through the static ParamListViewItem.Port: reading a group when it is
 * selected, sending a command, rereading a read-only value, disconnecting on close, and refusing
 * edits the parameter cannot take. Controls are reached with UI.Field and handlers are fired with
 * UI.Raise. Registers are set or read directly with UI.WriteModule and UI.ReadModule to prepare
 * and observe each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SerialPortMC01;
using ModulStruct;
using Xunit;

namespace TunningModul.Tests
{
    [Collection("MC01")]
    public class ModulViewTests
    {
        static readonly string ModulFile = Path.Combine(StandIn.BinDir, "modul", "5400.xml");

        /// <summary>
        /// Returns the runtime types of a group's parameters in order, so a single assertion checks
        /// both what was created and the sequence.
        /// </summary>
        static Type[] Types(GroupNode group)
        {
            return group.ParamList.Select(param => param.GetType()).ToArray();
        }

        /// <summary>
        /// The port name "COM0" is only passed to build the view; the view is never shown, so only
        /// the parsed tree is checked.
        /// </summary>
        [Fact]
        public void ModulFile_LoadsIntoTheTree()
        {
            using (ModulView view = new ModulView(ModulFile, "COM0"))
            {
                ModulTreeView tree = UI.Field<ModulTreeView>(view, "modulTreeView");
                ModulNode modul = (ModulNode)Assert.Single(tree.Nodes.Cast<TreeNode>());
                Assert.Equal("Модуль 5400", modul.Text);
                Assert.Equal(ModeMC01.I2C1b, modul.ModeConnection);
                Assert.Equal(1, modul.Adress);
                GroupNode main = (GroupNode)modul.Nodes[0], extra = (GroupNode)modul.Nodes[1];
                Assert.Equal(new[] { "Основные", "Дополнительные" }, new[] { main.Text, extra.Text });
                // The group's parameter order is fixed: index 0 is the setpoint, 1 the enum, 2 the
                // string, 3 the command and 4 the read-only byte, and the checks below rely on
                // this.
                Assert.Equal(new[] { typeof(ParamUint16), typeof(ParamEnum), typeof(ParamString), typeof(ParamCommand), typeof(ParamUint8) }, Types(main));
                Assert.Equal(new[] { typeof(ParamInt8), typeof(ParamInt16), typeof(ParamUint32), typeof(ParamInt32), typeof(ParamFloat24), typeof(ParamFloat32) }, Types(extra));
                ParamUint16 setpoint = (ParamUint16)main.ParamList[0];
                Assert.Equal(new object[] { "Уставка", (ushort)16, 10F, "0", "100", false },
                    new object[] { setpoint.Text, setpoint.Adress, setpoint.CoefA, setpoint.ParamValueMin, setpoint.ParamValueMax, setpoint.ReadOnly });
                ParamEnum mode = (ParamEnum)main.ParamList[1];
                // BitShift and Length are both 2 for this enum, and its entries keep the names and
                // values in order.
                Assert.Equal(new byte[] { 2, 2 }, new[] { mode.BitShift, mode.Length });
                Assert.Equal(new[] { "Выкл:0", "Вкл:1", "Авто:2" }, mode.ParamEnumList.Select(entry => entry.EnumName + ":" + entry.EnumValue));
                Assert.Equal(8, main.ParamList[2].Size);
                Assert.Equal(1, ((ParamCommand)main.ParamList[3]).CommandValue);
                // The command parameter sits at register 255 and sends the value 1;
                // ModulView_ReadsGroup relies on both.
                Assert.Equal(255, main.ParamList[3].Adress);
                Assert.True(main.ParamList[4].ReadOnly);
            }
        }

        [Fact]
        public void ModulFile_WithSelectedEnumIndex_Loads()
        {
            // A copy in the temp folder gets selectedEnumIndex="1" on every paramEnum element,
            // leaving the installed file untouched. The enum must still have all three entries.
            string file = Path.Combine(Path.GetTempPath(), "5400.xml");
            File.WriteAllText(file, File.ReadAllText(ModulFile).Replace("<paramEnum ", "<paramEnum selectedEnumIndex=\"1\" "));
            using (ModulView view = new ModulView(file, "COM0"))
            {
                ModulTreeView tree = UI.Field<ModulTreeView>(view, "modulTreeView");
                Assert.Equal(3, ((ParamEnum)((GroupNode)tree.Nodes[0].Nodes[0]).ParamList[1]).ParamEnumList.Count);
            }
        }

        [Fact]
        public void ModulView_ReadsGroup_SendsCommand_RereadsReadOnly_DisconnectsOnClose()
        {
            // Showing the view connects to the program. The wait covers both an unset port and one
            // that is not yet open.
            ModulView view = new ModulView(ModulFile, StandIn.PortName);
            UI.Answering(view.Show);
            Assert.True(UI.PumpUntil(() => ParamListViewItem.Port != null && ParamListViewItem.Port.IsOpen));
            PortMC01 port = ParamListViewItem.Port;
            // Register 0 gets 7 for the read-only byte to display, and register 255 is cleared so
            // that the command's effect can be seen.
            UI.WriteModule(port, 0, 7);
            UI.WriteModule(port, 255, 0);
            ModulTreeView tree = UI.Field<ModulTreeView>(view, "modulTreeView");
            ParamListView list = UI.Field<ParamListView>(view, "paramListView");
            // Selecting the first group fills the list with its five parameters and reads them;
            // item 4 shows 7 once the answer arrives.
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            Assert.Equal(5, list.Items.Count);
            ListViewItem version = list.Items[4];
            Assert.True(UI.PumpUntil(() => version.SubItems.Count > 1 && version.SubItems[1].Text == "7"));

            // The form count is taken so that the later check proves neither activation opened an
            // edit window.
            int forms = Application.OpenForms.Count;
            list.Items[3].Selected = true;
            UI.Raise(view, "paramListView_ItemActivate");
            // Activating the command writes its value 1 to register 255, which is polled directly
            // from the module.
            Assert.True(UI.PumpUntil(() => UI.ReadModule(port, 255, 1)[0] == 1));
            list.Items[3].Selected = false;
            UI.WriteModule(port, 0, 9);
            // With register 0 now 9, activating the read-only item has to reread it instead of
            // opening an editor.
            version.Selected = true;
            UI.Raise(view, "paramListView_ItemActivate");
            Assert.True(UI.PumpUntil(() => version.SubItems[1].Text == "9"));
            Assert.Equal(forms, Application.OpenForms.Count);

            // Closing the view must disconnect the port and clear the displayed value.
            view.Close();
            Assert.False(port.IsOpen);
            Assert.Equal("", version.SubItems[1].Text);
        }

        /// <summary>
        /// Opens the setpoint's edit window and tries two writes it must refuse. An empty text is
        /// rejected as a bad number, and 7000 is rejected as out of range.
        /// </summary>
        [Fact]
        public void EditParamDigit_TextTheParamCannotTake_ShowsItsMessage_SendsNothing_StaysOpen()
        {
            ModulView view = new ModulView(ModulFile, StandIn.PortName);
            UI.Answering(view.Show);
            Assert.True(UI.PumpUntil(() => ParamListViewItem.Port != null && ParamListViewItem.Port.IsOpen));
            ModulTreeView tree = UI.Field<ModulTreeView>(view, "modulTreeView");
            ParamListView list = UI.Field<ParamListView>(view, "paramListView");
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            // Waiting for the group read to finish keeps its requests out of SentPackets, which is
            // created afterwards.
            Assert.True(UI.PumpUntil(() => list.Items[4].SubItems.Count > 1));
            list.Items[0].Selected = true;
            List<string> messages = null;
            bool open = false;
            using (SentPackets sent = new SentPackets())
            {
                // The edit window is new, so Answering hands it to the callback. The nested
                // Answering calls treat it as already open and close only the message boxes, and
                // after the callback the outer call closes the window.
                UI.Answering(() => UI.Raise(view, "paramListView_ItemActivate"), edit =>
                {
                    TextBox box = UI.Field<TextBox>(edit, "txtEdit");
                    box.Text = "";
                    messages = UI.Answering(() => UI.Raise(edit, "miWrite_Click"));
                    box.Text = "7000";
                    messages.AddRange(UI.Answering(() => UI.Raise(edit, "miWrite_Click")));
                    // Waits the full five seconds unless a request goes out, giving a delayed
                    // write the chance to appear.
                    UI.PumpUntil(() => sent.Lines.Count > 0);
                    // Read before the callback returns, because the outer Answering closes the
                    // window afterwards.
                    open = edit.Visible;
                });
                Assert.Empty(sent.Lines);
            }
            Assert.Equal(new[] { "Неверный формат числа", "Число вышло за пределы диапазона" }, messages);
            Assert.True(open);
            view.Close();
        }
    }
}
