using System;
using System.Text;
using System.Xml.Serialization;

namespace ModulStruct
{
    /// <summary>
    /// Контрол беззнакового целого 16 битного параметра
    /// </summary>
    public class ParamUint16 : ParamDigit
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private UInt16 paramValue;

        /// <summary>
        /// Конструтор
        /// </summary>
        public ParamUint16()
            : base()
        { paramValue = 0; }

        /// <summary>
        /// Конструтор с параметрами
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="adress">Адрес</param>
        public ParamUint16(string name, ushort adress)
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
                // The result is shown as a float, not cast to an integer, so fractions stay: raw 5
                // with A=2 shows 2.5.
                return ((paramValue + CoefB) / CoefA).ToString(Format);
            }
            set
            {
                try
                {
                    // Convert.ToSingle returns 0 for null instead of throwing, so null input
                    // writes the scaled zero. The cast is checked, so an out-of-range value raises
                    // OverflowException rather than wrapping.
                    paramValue = checked((UInt16)(CoefA * Convert.ToSingle(value) - CoefB));
                }
                catch (OverflowException exc)
                {
                    throw (new Exception("Число вышло за пределы диапазона"));
                }
                catch (FormatException exc)
                {
                    throw (new Exception("Неверный формат числа"));
                }
                // Unlike the sibling types, Refresh runs only once, after a successful parse.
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
                    // Needs at least 2 bytes in platform byte order.
                    paramValue = BitConverter.ToUInt16(value, 0);
                }
                catch (ArgumentNullException ane)
                {
                    // Errors are rethrown with an empty message, so the cause is lost to the
                    // caller.
                    throw new Exception("");
                }
                catch (ArgumentOutOfRangeException aore)
                {
                    throw new Exception("");
                }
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
                return 2;
            }

        }
    }
}
