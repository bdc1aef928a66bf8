using System;
using System.Text;
using System.Xml.Serialization;

namespace ModulStruct
{
    /// <summary>
    /// Контрол числа с плавающей точкой, 32 битного
    /// </summary>
    public class ParamFloat32 : ParamDigit
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private float paramValue;
        

        /// <summary>
        /// Конструтор
        /// </summary>
        public ParamFloat32()
            : base()
        { paramValue = 0; }

        /// <summary>
        /// Конструтор с параметрами
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="adress">Адрес</param>
        public ParamFloat32(string name, ushort adress)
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
                // The scaled float is shown with Format. An empty Format gives the default general
                // format.
                return ((float)((paramValue + CoefB) / CoefA)).ToString(Format);
            }
            set
            {
                try
                {
                    // The raw float is A * text - B. For example, text "2" with A=0.5 and B=1
                    // gives 0.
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
                // Four bytes are decoded in platform byte order.
                paramValue = BitConverter.ToSingle(value, 0);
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
                // Four bytes, matching the full size of a float.
                return 4;
            }
        }
    }
}
