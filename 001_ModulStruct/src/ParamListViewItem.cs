using System;
using System.Windows.Forms;
using SerialPortMC01;
using System.Xml.Serialization;
using System.Diagnostics;

namespace ModulStruct
{
    /// <summary>
    /// Базовый класс параметра в ListView
    /// </summary>
    [XmlInclude(typeof(ParamDigit)), XmlInclude(typeof(ParamEnum))]
    [XmlInclude(typeof(ParamString)), XmlInclude(typeof(ParamCommand))]
    public class ParamListViewItem: ListViewItem
    {
        /// <summary>
        /// Глобальный COM-Порт
        /// </summary>
        [XmlIgnore]
        public static PortMC01 Port = null;
        /// <summary>
        /// Адрес в сети
        /// </summary>
        private ushort adress;
        /// <summary>
        /// Параметр является только для чтения
        /// </summary>
        private bool readOnly;
        /// <summary>
        /// Размер параметра в байтах
        /// </summary>
        private byte size;
        /// <summary>
        /// Флаг подтверждения записанного значения параметра
        /// </summary>
        public static bool OneWrite = false;
        /// <summary>
        /// Комманда для подтверждения записанного значения параметра
        /// </summary>
        public static ParamCommand OneWriteCommand = null;
        /// <summary>
        /// Конструктор
        /// </summary>
        public ParamListViewItem()
            : base()
        {
            // Defaults for deserialization: address 0, writable.
            this.adress = 0;
            this.size = 1;
            this.readOnly = false;
        }
        
        /// <summary>
        /// Строковое представление параметра
        /// </summary>
        [XmlText]
        virtual public string ParamValueStr
        {
            set {;}
            get { return ""; }
        }

        /// <summary>
        /// Обновляет значение параметра
        /// </summary>
        /// <param name="value"></param>
        public void Refresh(string value)
        {
            string realStr = value;
            try
            {
                // Port must be set before Refresh is called. When it is null, the exception is
                // caught and only logged. When the port is closed, the value column is cleared
                // instead of showing stale data.
                if (!Port.OpenPort)
                    realStr = "";
                // The value sub-item is created on the first refresh. It is only rewritten on
                // later refreshes when the text changes, which avoids a redraw.
                if (this.SubItems.Count > 1)
                {
                    if (this.SubItems[1].Text != realStr)
                        this.SubItems[1].Text = realStr;
                }
                else
                    this.SubItems.Add(realStr);
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc.Message);
                Debug.WriteLine("Ошибка обновления параметра");
                Debug.WriteLine(value);
            }
        }

        /// <summary>
        /// Данный параметра в виде массива байтов
        /// </summary>
        virtual protected byte[] ParamValueArray
        {
            set {;} get {return new byte[1];}
        }

        /// <summary>
        /// Адрес параметра
        /// </summary>
        [XmlAttribute("adress")]
        public ushort Adress
        {
            set
            {
                adress = value;
            }
            get
            {
                return adress;
            }
        }

        /// <summary>
        /// Признак параметра 
        /// true - только для чтения, 
        /// false - можно записывать значения
        /// </summary>
        [XmlAttribute("readonly")]
        public bool ReadOnly
        {
            set
            {
                readOnly = value;
            }
            get
            {
                return readOnly;
            }
        }

        /// <summary>
        /// Длина поля данных для параметра
        /// </summary>
        [XmlIgnore]
        virtual public byte Size
        {
            set
            {
                size = value;
            }
            get
            {
                // The base always reports 1. The size field written by the setter is not read
                // here.
                return 1;
            }
        }

        /// <summary>
        /// Записывает значение параметра
        /// </summary>
        virtual public void Write()
        {
            Write(null);
        }

        /// <summary>
        /// Читает значение параметра из модуля
        /// </summary>
        virtual public void Read()
        {
            Read(null);
        }

        virtual public void Write(DoComplite doComplite)
        {
            // When OneWrite is set, the write command is queued before the value packet, so the
            // module receives the command first.
            if ((OneWrite) && (OneWriteCommand != null))
                OneWriteCommand.Write();
            byte[] valuearray = ParamValueArray; 
            // The payload comes from the subclass's byte form and its Size.
            PacketMC01 packet = new PacketMC01(valuearray, Size, Adress);
            if (doComplite != null)
                packet.Complite += doComplite;
            // Without a port, the packet is built but not sent, and the callback never fires.
            if (Port != null)
                Port.AddPacket(packet);
        }

        virtual public void Read(DoComplite doComplite)
        {
            PacketMC01 packet = new PacketMC01(Size, Adress);
            // The reply is handled in packet_Read, which stores the bytes and refreshes the
            // display.
            packet.Read += new PacketMC01.ReadEventHandler(packet_Read);
            if (doComplite != null)
                packet.Complite += doComplite;
            if (Port != null)
                Port.AddPacket(packet);
        }

        private void packet_Read(ReadEventHandlerArgs e)
        {
            // The byte order of e.Array must match what the subclass's setter expects.
            this.ParamValueArray = e.Array;
            this.Refresh(ParamValueStr);
        }
    }
}
