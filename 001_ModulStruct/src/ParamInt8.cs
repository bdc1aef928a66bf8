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
                // The scaled result is cast back to sbyte, so fractions are dropped. For example,
                // raw 7 with A=2 gives 3.5, which shows as 3.
                return ((sbyte)((paramValue + CoefB) / CoefA)).ToString(Format);
            }
            set
            {
                try
                {
                    // The cast to sbyte wraps values outside -128..127.
                    paramValue = (sbyte)(CoefA * Single.Parse(value) - CoefB);
                    Refresh(value);
                }
                catch (System.ArgumentNullException exc)
                {
                    throw (new Exception("Пустая строка"));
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
