using System;
using System.Text;
using System.Xml.Serialization;

namespace ModulStruct
{
    /// <summary>
    /// Контрол знакового целого 16 битного параметра
    /// </summary>
    public class ParamInt16 : ParamDigit
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private short paramValue;

        /// <summary>
        /// Конструтор
        /// </summary>
        public ParamInt16()
            : base()
        { paramValue = 0; }

        /// <summary>
        /// Конструтор с параметрами
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="adress">Адрес</param>
        public ParamInt16(string name, ushort adress)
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
                // The result is shown as a float, so fractions stay.
                return ((paramValue + CoefB) / CoefA).ToString(Format);
            }
            set
            {
                try
                {
                    // The cast is checked, so values outside -32768..32767 raise OverflowException.
                    paramValue = checked((short)(CoefA * Single.Parse(value) - CoefB));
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
                // Takes the first 2 bytes in platform byte order. A shorter reply makes
                // BitConverter throw.
                paramValue = BitConverter.ToInt16(value, 0);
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
                // Two bytes are sent and read.
                return 2;
            }
        }
    }
}
