using System;
using System.Text;
using System.Xml.Serialization;
using SerialPortMC01;

namespace ModulStruct
{
    /// <summary>
    /// Контрол строкового параметра
    /// </summary>
    public class ParamString : ParamListViewItem
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private string paramValue;
        /// <summary>
        /// Размер поля данных в байтах
        /// </summary>
        private byte size;

        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="adress">Адрес</param>
        /// <param name="size">Размер поля данных параметра в байтах</param>
        public ParamString(string name, ushort adress, byte size)
        {
            Text = name;
            Adress = adress;
            // paramValue is still null at this point, so the value column starts with null text.
            // Refresh with a null value also runs here.
            ParamValueStr = paramValue;
            this.size = size;
        }
        
        /// <summary>
        /// Конструктор
        /// </summary>
        public ParamString()
            :
            base()
        {
            paramValue = "";
            this.size = 1;
        }

        /// <summary>
        /// Строковое значение параметра
        /// </summary>
        [XmlText]
        public override string ParamValueStr
        {
            get
            {
                return paramValue;
            }
            set
            {
                paramValue = value;
                // Setting the value updates the list column immediately, before anything is
                // written to the module.
                Refresh(value);
            }
        }

        /// <summary>
        /// Данный параметра в виде массива байтов для отправки
        /// по сети
        /// </summary>
        protected override byte[] ParamValueArray
        {
            set
            {
                try
                {
                    // Module bytes are decoded as code page 1251. Any decoding failure leaves an
                    // empty string.
                    Byte[] byteArray = Encoding.Convert(Encoding.GetEncoding(1251), Encoding.Unicode, value);
                    Decoder unicodeDecoder = Encoding.Unicode.GetDecoder();
                    int charCount = unicodeDecoder.GetCharCount(byteArray, 0, byteArray.Length);
                    Char[] temp = new Char[charCount];
                    unicodeDecoder.GetChars(byteArray, 0, byteArray.Length, temp, 0);
                    // The zeros that pad the field are not part of the text.
                    paramValue = new string(temp).TrimEnd('\0');
                }
                catch (Exception)
                {
                    paramValue = "";
                }
            }
            get
            {
                Byte[] unicodeArray = Encoding.Unicode.GetBytes(paramValue);
                // Text is encoded to code page 1251 bytes for sending, padded with zeros or cut to
                // Size, the length the packet copies.
                Byte[] byteArray = Encoding.Convert(Encoding.Unicode, Encoding.GetEncoding(1251), unicodeArray);
                Array.Resize(ref byteArray, Size);
                return byteArray;
            }
        }
        /// <summary>
        /// Размер поля данных для параметра в байтах
        /// </summary>
        [XmlAttribute("length")]
        public override byte Size
        {
            set
            {
                this.size = value;
            }
            get
            {
                return size;
            }
        }
    }
}
