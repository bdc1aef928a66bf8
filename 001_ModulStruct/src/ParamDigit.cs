/*
 * Holds the settings shared by the numeric parameter types: the scale coefficients A and B, a
 * display format and min and max bounds kept as text. The XmlInclude list lets the serializer
 * accept each numeric subclass where this type is declared. Subclasses supply the stored value,
 * its byte form and its size, and show the value as (raw + B) / A. Validate checks that shown
 * value against the bounds.
 */
using System;
using System.Xml.Serialization;

namespace ModulStruct
{
    /// <summary>
    /// Контрол параметра
    /// </summary>
    [XmlInclude(typeof(ParamUint32)), XmlInclude(typeof(ParamInt32))]
    [XmlInclude(typeof(ParamFloat32))]
    [XmlInclude(typeof(ParamUint16))]  [XmlInclude(typeof(ParamInt16))] 
    [XmlInclude(typeof(ParamFloat24))]
    [XmlInclude(typeof(ParamUint8))]  [XmlInclude(typeof(ParamInt8))] 
    public class ParamDigit : ParamListViewItem
    {

        /// <summary>
        /// Коефициент А
        /// </summary>
        private float coefA;
        /// <summary>
        /// Коефициент Б
        /// </summary>
        private float coefB;
        /// <summary>
        /// Формат числа
        /// </summary>
        private string format;
        /// <summary>
        /// Максимальное значение для параметра
        /// </summary>
        private string paramValueMax;
        /// <summary>
        /// Мимимальное значение для параметра
        /// </summary>
        private string paramValueMin;

        /// <summary>
        /// Конструтор
        /// </summary>
        public ParamDigit()
            :
            base()
        {
            // With A=1 and B=0 the shown value equals the raw one: raw 42 shows 42.
            coefA = 1.0F;
            coefB = 0.0F;
            format = "";
            // An empty min or max means that side is not checked in Validate.
            paramValueMax = "";
            paramValueMin = "";
        }

        #region Свойства XML-сериализации класса

        /// <summary>
        /// Коефициент А
        /// </summary>
        [XmlAttribute(AttributeName="coefA")]
        public float CoefA
        {
            set
            {
                coefA = value;
            }
            get
            {
                return coefA;
            }
        }

        /// <summary>
        /// Коефициент Б
        /// </summary>
        [XmlAttribute(AttributeName = "coefB")]
        public float CoefB
        {
            set
            {
                coefB = value;
            }
            get
            {
                return coefB;
            }
        }

        /// <summary>
        /// Формат числа
        /// </summary>
        [XmlAttribute(AttributeName = "format")]
        public string Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
            }
        }

        /// <summary>
        /// Максимальное значение для параметра
        /// </summary>
        [XmlAttribute(AttributeName = "max")]
        public string ParamValueMax
        {
            get
            {
                return paramValueMax;
            }
            set
            {
                paramValueMax = value;
            }
        }

        /// <summary>
        /// Мимимальное значение для параметра
        /// </summary>
        [XmlAttribute(AttributeName = "min")]
        public string ParamValueMin
        {
            get
            {
                return paramValueMin;
            }
            set
            {
                paramValueMin = value;
            }
        }

        #endregion

        /// <summary>
        /// Размер пакета 1 байт
        /// </summary>
        [XmlIgnore]
        public override byte Size
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Each numeric subclass overrides this property with [XmlText], so its value becomes the
        /// element's text in XML.
        /// </summary>
        [XmlIgnore]
        public override string ParamValueStr
        {
            set { ;}
            get { return ""; }
        }

        /// <summary>
        /// Each subclass overrides this with its own byte form. Here the getter returns one zero
        /// byte and the setter discards its input.
        /// </summary>
        protected override byte[] ParamValueArray
        {
            get
            {
                byte[] ret = new byte[1];
                return ret;
            }
            set
            {
                ;
            }
        }

        /// <summary>
        /// Метод проверяет вхождение пользовательского 
        /// ввода в рабочий диапозон
        /// </summary>
        /// <returns>True - если успешно, иначе - False</returns>
        public bool Validate()
        {
            // The shown value is checked, not the raw one, so bounds are in display units.
            // ParamUint8 with A=2 and raw 200 shows 100, so max "150" passes.
            float min, max, str = Single.Parse(ParamValueStr);
            bool minValidate = false, maxValidate = false;
            //проверка min
            if (ParamValueMin.Length != 0)
            {
                // A bound that is not a number makes Single.Parse throw FormatException, which
                // leaves this method.
                min = Single.Parse(ParamValueMin);
                // Bounds are inclusive, so a value equal to min passes.
                if (str >= min) minValidate = true;
            }
            else minValidate = true;
            //проверка max
            if (ParamValueMax.Length != 0)
            {
                max = Single.Parse(ParamValueMax);
                if (str <= max) maxValidate = true;
            }
            else maxValidate = true;
            // True only when both sides pass. With min "0" and max "10", "10" gives true and
            // "10.5" gives false.
            return ((minValidate) ? ((maxValidate) ? true : false) : false);
        }
    }
}
