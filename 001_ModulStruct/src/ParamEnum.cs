using System;
using System.Collections.Generic;
using SerialPortMC01;
using System.Xml.Serialization;

namespace ModulStruct
{
    /// <summary>
    /// Класс параметра, состоящего из списка
    /// </summary>
    public class ParamEnum : ParamListViewItem
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private byte paramValue;
        /// <summary>
        /// Смещение  до битов параметра
        /// </summary>
        private byte bitShift;
        /// <summary>
        /// Длина параметра в битах
        /// </summary>
        private byte length;
        /// <summary>
        /// Перечень значений
        /// </summary>
        private List<ParamEnumType> paramEnumList;
        /// <summary>
        /// Конструктор
        /// </summary>
        public ParamEnum()
            : base()
        {
            paramValue = 0;
            bitShift = 0;
            length = 0;
            paramEnumList = new List<ParamEnumType>();
        }
        /// <summary>
        /// Конструтор
        /// </summary>
        /// <param name="name">Имя параметра</param>
        /// <param name="adress">Сетевой адрес</param>
        public ParamEnum(string name, ushort adress)
            : base ()
        {
            Text = name; Adress = adress;
            paramValue = 0;
            bitShift = 0;
            length = 0;
            paramEnumList = new List<ParamEnumType>();
        }

        /// <summary>
        /// Возвращает отображаемое имя в перечне
        /// </summary>
        [XmlIgnore]
        public override string ParamValueStr
        {
            get
            {
                // When no list entry matches the current bits, their value is shown as a number.
                ParamEnumType paramEnumType = paramEnumList.Find((new FindEnumName(paramValueC)).FindPredicate);
                return (paramEnumType != null) ? paramEnumType.EnumName : paramValueC.ToString();
            }
        }

        protected byte paramValueC
        {
            set
            {
                // Only the bits under the mask are replaced. Bits of other values that share the
                // same byte are kept.
                this.paramValue &= (byte)(~this.mask);
                // The value is shifted into place and masked. For example, shift 2 and length 3
                // give mask 0x1C; value 5 becomes 0x14.
                paramValue |= (byte)( (value << BitShift) & mask);
            }
            get
            {
                // Reverse of the setter. With mask 0x1C, a byte 0x37 gives (0x14)>>2 = 5.
                return (byte)((paramValue & mask) >> BitShift); 
            }
        }

        protected override byte[] ParamValueArray
        {
            get
            {
                byte[] ret = new byte[1];
                // The whole byte, including bits outside the mask, is sent and received. This
                // keeps the neighbouring fields intact.
                ret[0] = this.paramValue;
                return ret;
            }
            set
            {
                paramValue = value[0];
            }
        }


        #region Свойства XML-сериализации

        /// <summary>
        /// Индекс выбранного значения
        /// </summary>
        [XmlAttribute("selectedEnumIndex")]
        public int SelectedEnumIndex
        {
            get
            {
                // The result is -1 when the current bits match no entry.
                return paramEnumList.IndexOf(paramEnumList.Find((new FindEnumName(paramValueC)).FindPredicate));
            }
            set
            {
                // An index outside the list is ignored: on deserialization this attribute is
                // applied before the enum list is filled, and an editor may have no entry chosen.
                if ((value < 0) || (value >= paramEnumList.Count))
                    return;
                paramValueC = paramEnumList[value].EnumValue;
                this.Refresh(paramEnumList[value].EnumName);
            }
        }

        /// <summary>
        /// Смещение до битов параметра
        /// </summary>
        [XmlAttribute("bitShift")]
        public byte BitShift
        {
            get
            {
                return bitShift;
            }
            set
            {
                bitShift = value;
            }
        }

        /// <summary>
        /// Длина параметра в битах
        /// </summary>
        [XmlAttribute("length")]
        public byte Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        private byte mask
        {
            // A Length of 0 gives an empty mask, so the value always reads 0. The cast to byte
            // drops bits beyond 8.
            get {return (byte)(((1 << Length) - 1) << BitShift);}
        }

        /// <summary>
        /// Перечень доступных значений для параметра
        /// </summary>
        [XmlElement("enum")]
        public List<ParamEnumType> ParamEnumList
        {
            get
            {
                return paramEnumList;
            }
            set
            {
                paramEnumList = value;
            }
        }
        #endregion

        /// <summary>
        /// Длина параметра (1 - байт)
        /// </summary>
        [XmlIgnore]
        public override byte Size
        {
            get
            {
                return 1;
            }
        }
    }

     /// <summary>
    /// Класс для отсортировки полного списка Enum
    /// </summary>
    public class ParamEnumType
    {
        /// <summary>
        /// Имя значения
        /// </summary>
        private string enumName;
        /// <summary>
        /// Значение
        /// </summary>
        private byte enumValue;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ParamEnumType()
        {
            this.enumName = "";
            this.enumValue = 0;
        }

        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="enumName">Имя</param>
        /// <param name="enumValue">Значение</param>
        public ParamEnumType(string enumName, byte enumValue)
        {
            this.enumName = enumName;
            this.enumValue = enumValue;
        }

        #region Свойства XML-сериализации
        
        /// <summary>
        /// Имя перечисления
        /// </summary>
        [XmlAttribute("name")]
        public string EnumName
        {
            get
            {
               return enumName;
            }
            set
            {
                enumName = value;
            }
        }

        /// <summary>
        /// Значение
        /// </summary>
       [XmlText(typeof(byte))]
        public byte EnumValue
        {
            get
            {
                return enumValue;
            }
            set
            {
                enumValue = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Predicate holder for List.Find, matching entries by their raw value.
    /// </summary>
    class FindEnumName
    {
        internal FindEnumName(byte value)
        {
            enumValue = value;
        }
        byte enumValue;
        public bool FindPredicate(ParamEnumType paramEnumType)
        {
            return paramEnumType.EnumValue == enumValue;
        }
    }
}
