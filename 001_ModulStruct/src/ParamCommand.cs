using System.Xml.Serialization;
using SerialPortMC01;

namespace ModulStruct
{
    /// <summary>
    /// Параметр-комманда
    /// </summary>
    public class ParamCommand : ParamListViewItem
    {
        /// <summary>
        /// Значение параметра
        /// </summary>
        private byte commandValue;
        /// <summary>
        /// Блокирует всю логику обмена
        /// </summary>
        private bool blockLogic ;

        /// <summary>
        /// Конструтор с параметрами
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="commandValue">Значение</param>
        /// <param name="adress">Адрес</param>
        public ParamCommand(string name, byte commandValue, ushort adress):
            base()
        {
            // The command's display name is the list item text.
            Text = name;
            this.commandValue = commandValue;
            Adress = adress;
            blockLogic = false;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public ParamCommand()
            :base()
        {
            // This parameterless constructor is used by XML deserialization. CommandValue is
            // filled from the value attribute afterwards.
            commandValue = 0;
        }

        /// <summary>
        /// Заглушка для сериализации
        /// </summary>
        [XmlIgnore]
        public override string ParamValueStr
        {
            get
            {
                // A command has no value to show, so its value column stays empty.
                return "";
            }
        }

        /// <summary>
        /// Значение параметра
        /// </summary>
        [XmlAttribute("value")]
        public byte CommandValue
        {
            set 
            {
                commandValue = value;
            }
            get
            {
                return commandValue;
            }
        }

        /// <summary>
        /// Размер посылки (1 - байт)
        /// </summary>
        [XmlIgnore]
        public override byte Size
        {
            get
            {
                // Exactly one byte, the command code, is sent.
                return 1;
            }
        }

        /// <summary>
        /// Блокирует работу обмена по data
        /// </summary>
        [XmlIgnore]
        public bool BlockLogic
        {
            get
            {
                return blockLogic;
            }
            set
            {
                blockLogic = value;
            }
        }

        protected override byte[] ParamValueArray
        {
            get
            {
                byte[] ret = new byte[1];
                // The stored command code is the whole payload for Write.
                ret[0] = commandValue;
                return ret;
            }
        }
        /// <summary>
        /// Заглушка. Посылает только команду.
        /// </summary>
        public override void Read()
        {
        }
        /// <summary>
        /// Заглушка. Посылает только команду.
        /// </summary>
        /// <param name="doComplite">Функция завершения собтия.</param>
        public override void Read(SerialPortMC01.DoComplite doComplite)
        {
        }
    }
}
