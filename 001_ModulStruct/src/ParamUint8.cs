using System;
using System.Xml.Serialization;

namespace ModulStruct
{
    /// <summary>
    /// Unsigned 8-bit numeric parameter with linear scaling.
    /// </summary>
    public class ParamUint8 : ParamDigit
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private byte paramValue;

        /// <summary>
        /// Конструтор
        /// </summary>
        public ParamUint8()
            : base()
        { paramValue = 0; }

        /// <summary>
        /// Конструтор с параметрами
        /// </summary>
        public ParamUint8(string name, ushort adress)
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
                // The shown value is (raw + B) / A. For example, raw 200 with A=2 and B=0 shows as
                // 100.
                return ((paramValue + CoefB) / CoefA).ToString(Format);
            }
            set
            {
                try
                {
                    // This is the inverse of the getter: raw = A * text - B. A text of 100 with
                    // A=2 gives 200. The cast is checked, so a result out of range raises
                    // OverflowException.
                    paramValue = checked((byte)(CoefA * Single.Parse(value) - CoefB));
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
                    // Parse errors are rethrown as plain Exception with a readable message, so
                    // callers catch Exception.
                    throw (new Exception("Неверный формат числа"));
                }
                Refresh(value);
            }
        }

        protected override byte[] ParamValueArray
        {
            set
            {
                this.paramValue = value[0];
            }
            get
            {
                byte[] ret = new byte[1];
                ret[0] = paramValue;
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
