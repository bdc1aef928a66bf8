using System;
using System.Xml.Serialization;

namespace ModulStruct
{
    /// <summary>
    /// Контрол знакового целого 8 битного параметра
    /// </summary>
    public class ParamInt8 : ParamDigit
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private sbyte paramValue;

        /// <summary>
        /// Конструтор
        /// </summary>
        public ParamInt8()
            : base()
        { paramValue = 0; }

        /// <summary>
        /// Конструтор с параметрами
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="adress">Адрес</param>
        public ParamInt8(string name, ushort adress)
            : base()
        {
            this.Text = name;
            Adress = adress;
            paramValue = 0;
        }

        /// <summary>
        /// Строковое представление параметра
        /// </summary>
        [XmlText]
        public override string ParamValueStr
        {
            get
            {
                // The result is shown as a float, so fractions stay. For example, raw 7 with A=2
                // shows 3.5.
                return ((paramValue + CoefB) / CoefA).ToString(Format);
            }
            set
            {
                try
                {
                    // The cast is checked, so values outside -128..127 raise OverflowException.
                    paramValue = checked((sbyte)(CoefA * Single.Parse(value) - CoefB));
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

        protected override byte[] ParamValueArray
        {
            set
            {
                // A single received byte is taken as two's complement. For example, 0xFF becomes
                // -1.
                this.paramValue = (sbyte)value[0];
            }
            get
            {
                byte[] ret = new byte[1];
                ret[0] = (byte)paramValue;
                return ret;
            }
        }

        [XmlIgnore]
        public override byte Size
        {
            get
            {
                return 1;
            }
        }
    }
}
