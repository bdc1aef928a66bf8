using System;
using System.Text;
using System.Xml.Serialization;

namespace ModulStruct
{
        /// <summary>
    /// Контрол беззнакового целого 32 битного параметра
    /// </summary>
    public class ParamUint32 : ParamDigit
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private uint paramValue;

        /// <summary>
        /// Конструтор
        /// </summary>
        public ParamUint32()
            : base()
        { paramValue = 0; }

         /// <summary>
        /// Конструтор с параметрами
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="adress">Адрес</param>
        public ParamUint32(string name, ushort adress)
            : base()
        {
            this.Text = name;
            Adress = adress;
            paramValue = 0;
        }
        [XmlText]
        public override string ParamValueStr
        {
            get
            {
                // Decimal keeps every digit of a 32-bit value and the fraction of the scaled one:
                // raw 15 with A=10 shows 1.5.
                return ((paramValue + (decimal)CoefB) / (decimal)CoefA).ToString(Format);
            }
            set
            {
                try
                {
                    // The raw value is A * text - B, truncated. With A=10, B=0 and text "1.5", raw
                    // becomes 15. The cast is checked, so an out-of-range value raises
                    // OverflowException rather than wrapping.
                    paramValue = checked((uint)(CoefA * Single.Parse(value) - CoefB));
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
                // Bytes are read little-endian on little-endian hosts, as BitConverter follows the
                // platform order. At least 4 bytes are needed.
                paramValue = BitConverter.ToUInt32(value, 0);                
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
