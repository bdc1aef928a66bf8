using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ModulStruct
{
        /// <summary>
    /// Контрол знакового целого 32 битного параметра
    /// </summary>
    public class ParamInt32 : ParamDigit
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private int paramValue;

        /// <summary>
        /// Конструтор
        /// </summary>
        public ParamInt32()
            : base()
        { paramValue = 0; }

        /// <summary>
        /// Конструтор с параметрами
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="adress">Адрес</param>
        public ParamInt32(string name, ushort adress)
            : base()
        {
            this.Text = name;
            Adress = adress;
            paramValue = 0;
        }

        /// <summary>
        /// Строковое значение параметра
        /// </summary>
        [XmlText]
        public override string ParamValueStr
        {
            get
            {
                // Decimal keeps every digit of a 32-bit value and the fraction of the scaled one.
                return ((paramValue + (decimal)CoefB) / (decimal)CoefA).ToString(Format);
            }
            set
            {
                try
                {
                    // Conversion goes through float, so inputs above 2^24 lose precision before
                    // the cast to int. The cast is checked, so an out-of-range value raises
                    // OverflowException rather than wrapping.
                    paramValue = checked((int)(CoefA * Single.Parse(value) - CoefB));
                    Refresh(value); 
                }
                catch (System.ArgumentNullException exc)
                {
                    throw (new Exception("Пустая строка"));
                }
                catch (System.OverflowException exc)
                {
                    throw (new Exception("Число вышло за пределы диапазона"));
                }
                catch (System.FormatException exc)
                {
                    throw (new Exception("Неверный формат числа"));
                }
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
                    // Reads the first 4 bytes in platform byte order.
                    paramValue = BitConverter.ToInt32(value, 0);
            }
            get
            {
                return BitConverter.GetBytes(paramValue);
            }
        }

        [XmlIgnore]
        public override byte Size
        {
            get
            {
                // Four bytes are sent and read.
                return 4;
            }
        }
    }
}
