/*
 * Editor tests run against module memory at address 0x0400 through the port that Connected
 * provides; the MC01 collection keeps them from running in parallel with other tests of that
 * collection. Each test sets an editor's param, shows it, fills its controls, raises its Write
 * menu handler, waits for the success label and compares the module's bytes. Reading back must
 * then restore the text.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ModulStruct;
using Xunit;

namespace TunningModul.Tests
{
    [Collection("MC01")]
    public class EditorTests : Connected
    {
        const ushort Adress = 0x0400;

        static T Open<T>(ParamListViewItem param) where T : Form, new()
        {
            T edit = new T();
            // The param field is set by reflection before Show, because the editors' Load reads
            // it.
            typeof(T).GetField("param").SetValue(edit, param);
            edit.Show();
            Assert.True(UI.PumpUntil(() => edit.Visible));
            return edit;
        }

        static void Written(Form edit)
        {
            Label ok = UI.Field<Label>(edit, "lOK");
            // Waits until the success label shows, which the forms do when the write completes.
            Assert.True(UI.PumpUntil(() => ok.Visible));
        }

        /// <summary>
        /// Bytes are little-endian: 5000 is 0x1388, sent 88 13; 70000 is 0x011170, sent 70 11 01
        /// 00; -5 is 0xFB in one byte.
        /// </summary>
        [Theory]
        [InlineData(typeof(ParamUint8), "200", new byte[] { 200 })]
        [InlineData(typeof(ParamInt8), "-5", new byte[] { 0xFB })]
        [InlineData(typeof(ParamUint16), "5000", new byte[] { 0x88, 0x13 })]
        [InlineData(typeof(ParamInt16), "-2", new byte[] { 0xFE, 0xFF })]
        [InlineData(typeof(ParamUint32), "70000", new byte[] { 0x70, 0x11, 0x01, 0x00 })]
        [InlineData(typeof(ParamInt32), "-70000", new byte[] { 0x90, 0xEE, 0xFE, 0xFF })]
        [InlineData(typeof(ParamFloat32), "1.5", new byte[] { 0x00, 0x00, 0xC0, 0x3F })]
        [InlineData(typeof(ParamFloat24), "-2.75", new byte[] { 0x00, 0x30, 0xC0 })]
        public void EditParamDigit_WritesAndReadsEachNumericType(Type type, string text, byte[] bytes)
        {
            // The decimal point is swapped for the current culture's separator, so the box parses
            // it and the read-back text compares equal.
            text = text.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            ParamDigit param = (ParamDigit)Activator.CreateInstance(type, "Параметр", Adress);
            using (EditParamDigit edit = Open<EditParamDigit>(param))
            {
                TextBox box = UI.Field<TextBox>(edit, "txtEdit");
                box.Text = text;
                UI.Raise(edit, "miWrite_Click");
                Written(edit);
                Assert.Equal(bytes, UI.ReadModule(port, Adress, (byte)bytes.Length));
                // Param and box are emptied so the read has to bring the value back from the
                // module.
                param.ParamValueStr = "0";
                box.Text = "";
                UI.Raise(edit, "miRead_Click");
                Assert.True(UI.PumpUntil(() => box.Text == text));
            }
        }

        [Fact]
        public void EditParamDigit_ScalesByCoefficients_AndSendsNothingOutsideMinMax()
        {
            ParamUint16 param = new ParamUint16("Уставка", Adress);
            // With CoefA 10 the module holds ten times the shown value: 42 becomes 420, which is
            // 0x01A4, stored as A4 01.
            param.CoefA = 10;
            param.ParamValueMin = "0";
            param.ParamValueMax = "100";
            using (EditParamDigit edit = Open<EditParamDigit>(param))
            {
                TextBox box = UI.Field<TextBox>(edit, "txtEdit");
                box.Text = "42";
                UI.Raise(edit, "miWrite_Click");
                Written(edit);
                Assert.Equal(new byte[] { 0xA4, 0x01 }, UI.ReadModule(port, Adress, 2));
                // 150 is above ParamValueMax 100, so the write is refused with a message and the
                // module still holds A4 01.
                box.Text = "150";
                using (SentPackets sent = new SentPackets())
                {
                    Assert.Equal(new[] { "Превышен допустимый диапазон." },
                        UI.Answering(() => UI.Raise(edit, "miWrite_Click")));
                    Assert.Equal(new byte[] { 0xA4, 0x01 }, UI.ReadModule(port, Adress, 2));
                    Assert.Single(sent.Lines);
                }
            }
        }

        [Theory]
        [InlineData(typeof(ParamUint8), "26")]
        [InlineData(typeof(ParamInt8), "13")]
        [InlineData(typeof(ParamInt16), "3300")]
        [InlineData(typeof(ParamUint32), "-1")]
        [InlineData(typeof(ParamInt32), "300000000")]
        public void EditParamDigit_ScaledIntegerKeepsItsFraction_ValueOutsideTheTypeIsRefused(Type type, string outside)
        {
            // 1.5 with CoefA 10 is stored as 15, and the box keeps showing 1.5.
            string text = "1" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "5";
            ParamDigit param = (ParamDigit)Activator.CreateInstance(type, "Параметр", Adress);
            param.CoefA = 10;
            using (EditParamDigit edit = Open<EditParamDigit>(param))
            {
                TextBox box = UI.Field<TextBox>(edit, "txtEdit");
                box.Text = text;
                UI.Raise(edit, "miWrite_Click");
                Written(edit);
                Assert.Equal(15, UI.ReadModule(port, Adress, 1)[0]);
                Assert.Equal(text, box.Text);
                // Each outside value times 10 leaves its type: 260 over 255 for Uint8, 130 over
                // 127 for Int8, 33000 over 32767 for Int16, -10 below 0 for Uint32, 3000000000
                // over 2147483647 for Int32.
                box.Text = outside;
                using (SentPackets sent = new SentPackets())
                {
                    Assert.Equal(new[] { "Число вышло за пределы диапазона" },
                        UI.Answering(() => UI.Raise(edit, "miWrite_Click")));
                    Assert.Equal(15, UI.ReadModule(port, Adress, 1)[0]);
                    Assert.Single(sent.Lines);
                }
            }
        }

        [Fact]
        public void GroupReadAll_EndingInCommand_CallsBackAfterTheLastRead()
        {
            UI.WriteModule(port, Adress, 42);
            ParamUint8 value = new ParamUint8("Байт", Adress);
            GroupNode group = new GroupNode("Группа");
            group.AddParam(value);
            group.AddParam(new ParamCommand("Сохранить", 1, 255));
            string shown = null;
            // The group ends with a command; the callback must still come after the byte is read,
            // and show 42.
            group.ReadAll(() => shown = value.ParamValueStr);
            Assert.True(UI.PumpUntil(() => shown != null));
            Assert.Equal("42", shown);
            GroupNode commands = new GroupNode("Команды");
            commands.AddParam(new ParamCommand("Сохранить", 1, 255));
            bool called = false;
            // With only commands there is nothing to read, and called is checked without pumping,
            // so ReadAll must call back before returning.
            commands.ReadAll(() => called = true);
            Assert.True(called);
        }

        [Fact]
        public void NumericTextBox_TakesNegativeFraction_RefusesSecondSignOrSeparator()
        {
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            using (NumericTextBox box = new NumericTextBox())
            {
                MethodInfo wndProc = typeof(TextBox).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                // 0x0102 is WM_CHAR; each character goes straight to WndProc, and the second
                // minus, the second separator and the letter must be dropped.
                foreach (char key in "-2" + separator + "25-" + separator + "x")
                    wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x0102, (IntPtr)key, IntPtr.Zero) });
                Assert.Equal("-2" + separator + "25", box.Text);
            }
        }

        [Fact]
        public void EditParamEnum_WritesEntryIntoItsBits_KeepingTheOthers_ShowsUnlistedBitsAsNumber()
        {
            ParamEnum param = new ParamEnum("Режим", Adress);
            // BitShift 2 and Length 2 place the entry in bits 2 and 3.
            param.BitShift = 2;
            param.Length = 2;
            param.ParamEnumList.Add(new ParamEnumType("Выкл", 0));
            param.ParamEnumList.Add(new ParamEnumType("Вкл", 1));
            param.ParamEnumList.Add(new ParamEnumType("Авто", 2));
            // 0xF7 is 1111 0111; bits 2 and 3 hold 01, the entry with value 1.
            UI.WriteModule(port, Adress, 0xF7);
            using (EditParamEnum edit = Open<EditParamEnum>(param))
            {
                ComboBox box = UI.Field<ComboBox>(edit, "txtComboBox");
                UI.Raise(edit, "miRead_Click");
                Assert.True(UI.PumpUntil(() => box.Text == "Вкл"));
                // Index 2 is value 2: 0xF7 with bits 2 and 3 cleared is 0xF3, and 2 shifted by 2
                // adds 0x08, giving 0xFB.
                box.SelectedIndex = 2;
                UI.Raise(edit, "miWrite_Click");
                Written(edit);
                Assert.Equal(new byte[] { 0xFB }, UI.ReadModule(port, Adress, 1));
                // 0x0C puts 3 in the field, which no entry lists, so the box shows the number.
                UI.WriteModule(port, Adress, 0x0C);
                UI.Raise(edit, "miRead_Click");
                Assert.True(UI.PumpUntil(() => box.Text == "3"));
            }
        }

        [Fact]
        public void EditParamString_WritesTextPaddedToItsLength_AndReadsItBack()
        {
            ParamString param = new ParamString("Имя", Adress, 8);
            using (EditParamString edit = Open<EditParamString>(param))
            {
                TextBox box = UI.Field<TextBox>(edit, "txtEdit");
                // MaxLength comes from the parameter's size, 8.
                Assert.Equal(8, box.MaxLength);
                box.Text = "Тест";
                UI.Raise(edit, "miWrite_Click");
                Written(edit);
                // The four letters take one byte each, and the rest of the 8 bytes is zero.
                Assert.Equal(new byte[] { 0xD2, 0xE5, 0xF1, 0xF2, 0, 0, 0, 0 }, UI.ReadModule(port, Adress, 8));
                param.ParamValueStr = "";
                box.Text = "";
                UI.Raise(edit, "miRead_Click");
                Assert.True(UI.PumpUntil(() => box.Text == "Тест"));
                Assert.Equal("Тест", param.ParamValueStr);
            }
        }
    }
}
