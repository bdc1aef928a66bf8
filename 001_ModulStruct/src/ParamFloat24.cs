using System;
using System.Text;
using System.Xml.Serialization;

namespace ModulStruct
{
    /// <summary>
    /// Контрол 24 битного параметра с плавающей точкой
    /// </summary>
    public class ParamFloat24 : ParamDigit
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private float paramValue;

        /// <summary>
        /// Конструтор
        /// </summary>
        public ParamFloat24()
            : base()
        { paramValue = 0; }

        /// <summary>
        /// Конструтор с параметрами
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="adress">Адрес</param>
        public ParamFloat24(string name, ushort adress)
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
                // Same scaling as the other numeric types, kept as a fraction: raw 3 with A=2
                // shows as 1.5.
                return ((float)((paramValue + CoefB) / CoefA)).ToString(Format);
            }
            set
            {
                try
                {
                    // Scaled input stored as a 32-bit float.
                    paramValue = (float)(CoefA * Single.Parse(value) - CoefB);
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

        /// <summary>
        /// Данный параметра в виде массива байтов для отправки
        /// по сети
        /// </summary>
        protected override byte[] ParamValueArray
        {
            set
            {
                    // The 3 bytes are the float's upper three; its lowest mantissa byte is zero.
                    paramValue = BitConverter.ToSingle(new byte[] { 0, value[0], value[1], value[2] }, 0);
            }
            get
            {
                // The float's upper three bytes, without its lowest mantissa byte.
                byte[] ret = new byte[3];
                Array.Copy(BitConverter.GetBytes(paramValue), 1, ret, 0, 3);
                return ret;
            }
        }

        [XmlIgnore]
        public override byte Size
        {
            get
            {
                // The packet length is 3 bytes even though the float is stored in 4.
                return 3;
            }
        }
    }
}
