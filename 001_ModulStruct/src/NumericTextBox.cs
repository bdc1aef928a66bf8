using System;
using System.Globalization;
using System.Windows.Forms;

namespace ModulStruct
{
    /// <summary>
    /// Text box that limits keyboard input to characters of a number in the current culture.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The base handler runs first, so the filtering below can still set Handled
            // afterwards.
            base.OnKeyPress(e);
            NumberFormatInfo numberFormat = CultureInfo.CurrentCulture.NumberFormat;
            string decimalSeparator = numberFormat.NumberDecimalSeparator;
            string groupSeparator = numberFormat.NumberGroupSeparator;
            string negativeSign = numberFormat.NegativeSign;

            string keyInput = e.KeyChar.ToString();

            // An empty branch means the key is accepted. Digits always pass.
            if (Char.IsDigit(e.KeyChar))
            {
                // Разрешить ввод цифр
            }
            else if (keyInput.Equals(decimalSeparator) || keyInput.Equals(groupSeparator)
                || keyInput.Equals(negativeSign))
            {
                // Разрешить ввод  десятичного разделителя
                // Each separator and the sign is blocked once its own character is in the text, so
                // "-2.25" can be typed but not a second "-" or ".". The check looks at the whole
                // text, not the caret position.
                if (Text.IndexOf(keyInput) != -1)
                    e.Handled = true;
            }
            else if (e.KeyChar == '\b')
            {
                // Разрешить ввод клавиши backspace
                return;
            }
            else
            {
                // Не все в порядке - не обрабатывать ввод с клавиатуры
                e.Handled = true;
            }
        }
    }
}
