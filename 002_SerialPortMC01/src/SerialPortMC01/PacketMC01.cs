using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace SerialPortMC01
{
    // Делегат для работы по завершению операции
    public delegate void DoComplite();

    public class PacketMC01
    {   
        private const byte maxCount = 64;
        /// <summary>
        /// Mode and bus address are read when a packet is built, so changing them later does not
        /// affect packets already queued.
        /// </summary>
        private static ModeMC01 modeMC01;
        private static byte adressOnBus;

        private byte[] transBuff;
        public byte[] ToBuffer;
        private int requestSize; //Размер запроса
        private int answerSize; //Ожидаемый размер ответа

        private byte count;
        private ushort adress;

        //Public предоставляет доступ только для чтения
        public byte[] TransBuff { get { return transBuff; } }
        public int RequestSize { get { return requestSize; } }
        public int AnswerSize { get { return answerSize; } }
        public byte Count { get { return count; } }
        public ushort Adress { get { return adress; } }

        // Делегат чтения данных, сохраняет адрес метода куда передать данные 
        public delegate void ReadEventHandler(ReadEventHandlerArgs re);

        // Создаем событие, предоставляющее доступ к закрытому делегату
        // ReadEventHandler является типом созданного закрытого делегата
        public event ReadEventHandler Read;

        // Создаем метод позволяющий вызывать событие извне класса(вне объекта). 
        public virtual void OnRead(ReadEventHandlerArgs re)
        {
            // Copying the delegate first means a handler removed on another thread cannot turn it
            // null between the check and the call.
            ReadEventHandler evt = Read;  // из-за многопоточности, эту переменную надо сохранить
            if (evt != null)             // и проверить на существование
                evt(re);                 // вызываем событие
        }

        // Создаем событие, предоставляющее доступ к закрытому делегату
        public event DoComplite Complite;

        // Создаем метод позволяющий вызывать событие извне класса(вне объекта)
        public void Compl()
        {
            if (Complite != null) Complite();
        }

        public PacketMC01()     //Пакет инициализации
        {
            //Буфер для передачи
            transBuff = new byte[3];
            // Packets built before Init use the static bus address default of zero.
            transBuff[0] = 0x40;
            transBuff[1] = adressOnBus;
            // CRC over the first two bytes goes into the last byte of the request.
            transBuff[2] = crc.CRC8(transBuff, 2);

            //Размер запроса и размер ответа
            requestSize = 3;
            answerSize = 4; 
        }

        public PacketMC01(SysCommand sysCommand)    //Системная команда
        {
            //Буфер для передачи
            transBuff = new byte[5];
            transBuff[0] = 0x10;
            transBuff[1] = (byte)sysCommand;
            transBuff[2] = crc.CRC8(transBuff, 2);

            //Размер запроса и размер ответа
            requestSize = 3;
            // The version reply is one byte longer than the other system command replies.
            if (sysCommand == SysCommand.cmdReadVer) answerSize = 5;
            else answerSize = 4;
        }

        public PacketMC01(byte[] param, byte sizeOfParam, ushort adressOfParam)   
        {
            //Проверка на допустимую длину пакета
            if (sizeOfParam > maxCount)
                throw new ArgumentOutOfRangeException("sizeOfParam", @"Длина параметра превышает 64 байта");

            //Запись длины и адреса параметра
            count = sizeOfParam;
            // Only mode I2C1b (value 0) uses a one-byte register address; I2C2b and SPI add a high
            // address byte, so every size below grows by one.
            int flag = (int)modeMC01 > 0 ? 1 : 0;
            // Command, bus address, address byte(s), count, data and CRC: writing 4 bytes in I2C2b
            // mode gives 5 + 1 + 4 = 10 bytes.
            requestSize = 5 + flag + count;
            // The reply to a write has a fixed length that does not depend on count.
            answerSize = 7 + flag;
            transBuff = new byte[requestSize];
            adress = adressOfParam;
            
            //Формирование пакета передачи
            int n = 0;
            transBuff[n++] = (byte)ReadWrite.cmdWrite;
            transBuff[n++] = adressOnBus;
            if (flag > 0) transBuff[n++] = (byte)(adress >> 8);
            transBuff[n++] = (byte)(adress & 0xFF);
            transBuff[n++] = count;
            // Copies exactly count bytes, so param must hold at least sizeOfParam bytes.
            System.Array.Copy(param, 0, transBuff, n, count);
            n += count;
            // The CRC covers every byte written before it, so it must be written last.
            transBuff[n] = crc.CRC8(transBuff, n);
        }

        public PacketMC01(byte sizeOfParam, ushort adressOfParam)
        {
            //Проверка на допустимую длину пакета
            if (sizeOfParam > maxCount) 
                throw new ArgumentOutOfRangeException("sizeOfParam", @"Длина параметра превышает 64 байта");

            //Запись длины и адреса параметра
            count = sizeOfParam;
            int flag = (int)modeMC01 > 0 ? 1 : 0;
            // The read request carries no data; in I2C1b mode it is 5 bytes.
            requestSize = 5 + flag;
            // The reply carries the requested bytes: reading 8 bytes in I2C2b mode expects 5 + 1 +
            // 8 = 14 bytes.
            answerSize = 5 + flag + count;
            transBuff = new byte[requestSize];
            // Receives the read data; it is reused by every read reply to this packet.
            ToBuffer = new byte[count];
            adress = adressOfParam;

            //Формирование пакета запроса
            int n = 0;
            transBuff[n++] = (byte)ReadWrite.cmdRead;
            transBuff[n++] = adressOnBus;
            if (flag > 0) transBuff[n++] = (byte)(adress >> 8);
            transBuff[n++] = (byte)(adress & 0xFF);
            transBuff[n++] = count;
            transBuff[n] = crc.CRC8(transBuff, n);
        }

        /// <summary>
        /// Static settings shared by all packets. Call this before building read or write packets,
        /// because their layout depends on the mode.
        /// </summary>
        public static void Init(ModeMC01 Mode, byte Adress) //Инициализация
        {
            modeMC01 = Mode;
            adressOnBus = Adress;
        }
    }
}
