using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace SerialPortMC01
{
    /// <summary>
    /// Sends one queued packet at a time and waits for its reply before sending the next. Both
    /// timers are Windows Forms timers, so their ticks and the events they raise run on the UI
    /// thread.
    /// </summary>
    public class PortMC01 : SerialPort
    {
        private const int errorCountMax = 3;        //Максимальное количество ошибок соединения
        private const int repeatCountMax = 3;       //Максимальное количество повторных запросов
        private BufferMC01 buffer;                  //Текущий буфер запросов
        private PacketMC01 packetCurrent;           //Текущий пакет
        private Timer TxTimer;                      //Таймер передачи
        private Timer RxTimer;                      //Таймер приема

        private int receivePoint;                   //Указатель места принятых данных
        private byte[] receiveBuff;                 //Байт-строка для принимаемых данных

        private int errorCount;                     //Счетчик ошибок
        private int repeatCount;                    //Количество повторных запросов
        private bool fReceiveWait;                  //Флаг ожидания приема

        public bool OpenPort { get { return IsOpen; } }

        //Событие отключения порта
        public event EventHandler OnDisconnect;
        //Событие закрытие порта
        public event EventHandler OnClose;
        //Событие открытие порта
        public event EventHandler OnOpen;

        public PortMC01()
        {
            PortName = "COM0";                                  //Инициализация параметров COM порта
            BaudRate = 19200;                                   //Инициализация скорости обмена
            DataBits = 8;                                       //Инициализация битов данных
            Parity = Parity.None;                               //Бит четности отсуствует
            StopBits = StopBits.One;                            //Один стоп бит
            ReadTimeout = 1000;                                 //Таймаут чтения данных
            WriteTimeout = 1000;                                //Таймаут записи данных

            buffer = new BufferMC01();                          //Инициализация буфера запросов
            packetCurrent = null;

            TxTimer = new Timer();                              //Таймер для обработки буфера запросов
            TxTimer.Interval = 25;                                    
            TxTimer.Tick +=  new EventHandler(TxTimer_Tick);

            RxTimer = new Timer();                              //Таймер для чтения входного потока данных
            RxTimer.Interval = 25;
            RxTimer.Tick +=  new EventHandler(RxTimer_Tick);

            receivePoint = 0;
            // Room for the largest reply: a read of 64 bytes with a two-byte address, 5 + 1 + 64.
            receiveBuff = new byte[5 + 1 + 64];
            errorCount = 0;
            repeatCount = 0;
            fReceiveWait = false;
        }

        public void AddPacket(PacketMC01 packet)    //Добавление пакета в буфер
        {
            buffer.AddPacket(packet);
        }

        public void Connect(string portName, ModeMC01 mode, byte adress)    //Соединение
        {
            try
            {
                if (!IsOpen)     //Открытие порта и посылка пакетов инициализации
                {
                    PortName = portName;
                    Open();
                    // OnOpen, OnClose and OnDisconnect are raised without a null check, so a
                    // handler must be attached before connecting.
                    OnOpen(this, new EventArgs());
                    // The timer only sends on later ticks, so the three packets queued below still
                    // go out first and in order.
                    TxTimer.Enabled = true;
                    // Init must run before the packets below are built, because the init packet
                    // takes the bus address from it.
                    PacketMC01.Init(mode, adress);
                    SysCommand cmd = SysCommand.cmdI2C1Mode;
                    switch (mode)
                    { 
                        case ModeMC01.I2C1b:
                            cmd = SysCommand.cmdI2C1Mode;
                            break;
                        case ModeMC01.I2C2b:
                            cmd = SysCommand.cmdI2C2Mode;
                            break;
                        case ModeMC01.SPI:
                            cmd = SysCommand.cmdSPIMode;
                            break;
                    }
                    // Switches the module off first, then selects the new mode, then sends the
                    // init packet.
                    PacketMC01 packetOff = new PacketMC01(SysCommand.cmdOffMode);
                    PacketMC01 packetSet = new PacketMC01(cmd);
                    PacketMC01 packetInit = new PacketMC01();
                    AddPacket(packetOff);
                    AddPacket(packetSet);
                    AddPacket(packetInit);
                }
            }
            catch (Exception err)
            {
                System.Diagnostics.Debug.WriteLine(err.Message);
                Disconnect();
                MessageBox.Show("Произошла ошибка при подключении к модулю. Соединение будет разорвано.");
                OnDisconnect(this, new EventArgs());
            }
        }
        
        public void Disconnect()    //Разъединение
        {
            try
            {
                TxTimer.Enabled = false;
                RxTimer.Enabled = false;
                fReceiveWait = false;
                buffer.ClearBuffer();
                System.Diagnostics.Debug.WriteLine("Соединение завершено");
                Close();
                OnClose(this, new EventArgs());
            }
            catch (Exception) { }
        }

        private void TxTimer_Tick(object sender, EventArgs e)
        {
            if (OpenPort && !fReceiveWait && buffer.IsPacketAvailable)
            {
                packetCurrent = buffer.GetPacket();
                // The retry count is per packet, so it resets when a new packet is taken; WriteToPort
                // resets the tick count on each send.
                repeatCount = 0;
                WriteToPort();
            }
        }

        private void WriteToPort()
        {
            try
            {
                // Set before writing so the transmit timer cannot send another packet while this
                // one waits for its reply.
                fReceiveWait = true;
                Write(packetCurrent.TransBuff, 0, packetCurrent.RequestSize);
                string str = @"> " + BitConverter.ToString(packetCurrent.TransBuff) +
                    @" (" + packetCurrent.RequestSize + @")";
                System.Diagnostics.Debug.WriteLine(str);
                // Discards any partial reply left from an earlier attempt of the same packet, and
                // the ticks counted while waiting for it.
                receivePoint = 0;
                errorCount = 0;
            }
            catch (Exception err)
            {
                System.Diagnostics.Debug.WriteLine(err.Message);
                Disconnect();
                MessageBox.Show("Произошла ошибка записи данных. Соединение разорвано.");
                OnDisconnect(this, new EventArgs());
                return;
            }
            // Only a packet that was written waits for its reply.
            RxTimer.Enabled = true;
        }

        private void RxTimer_Tick(object sender, EventArgs e)
        {
            string str = "";
            try
            {
                // Takes whatever has arrived so far. Once receivePoint reaches AnswerSize, bytes
                // that arrive later are ignored.
                int count = Read(receiveBuff, receivePoint, BytesToRead);
                receivePoint += count;
                str = @"< " + BitConverter.ToString(receiveBuff, 0, receivePoint) + @" (" + receivePoint + @")";
                if (receivePoint >= packetCurrent.AnswerSize)
                {
                    System.Diagnostics.Debug.WriteLine(str);
                    ReadComplete();
                    return;
                }
                // Each 25 ms tick without a full reply counts as one error. Three such ticks
                // resend the packet, and after three sends the port disconnects without a message
                // box.
                errorCount++;               //Ошибка принятия данных
                if (errorCount < errorCountMax)
                {
                    System.Diagnostics.Debug.WriteLine(str + @" Принята часть пакета. Ожидаемая длина " +
                        packetCurrent.AnswerSize + @" Попытка " + errorCount);
                }
                else
                {
                    repeatCount++;
                    if (repeatCount < repeatCountMax)
                    {
                        System.Diagnostics.Debug.WriteLine("Повторная отправка запроса. (" +
                                    repeatCount + @")");
                        WriteToPort();
                    }
                    else
                    {
                        Disconnect();
                        OnDisconnect(this, new EventArgs());
                    }
                }
            }
            catch (Exception err)
            {
                System.Diagnostics.Debug.WriteLine(err.Message);
                Disconnect();
                MessageBox.Show("Произошла ошибка чтения данных. Соединение разорвано.");
                OnDisconnect(this, new EventArgs());
            }
        }

        private void ReadComplete()     //Принятие данных и их обработка
        {
            RxTimer.Enabled = false;
            // The reply's own CRC byte is included, so a valid reply gives a remainder of zero.
            bool crcOk = (crc.CRC8(receiveBuff, packetCurrent.AnswerSize) == 0);
            if (!crcOk) System.Diagnostics.Debug.WriteLine("CRC неверное");
            // A set high bit in the first byte marks an error reply; the error code is in the
            // third byte.
            if ((receiveBuff[0] & 0x80) == 0 && crcOk)   //Если первый бит в ответе сброшен то все в норме
            {
                fReceiveWait = false;
                // Read replies echo the read command; the data starts where the request's CRC sat,
                // at byte 4 (or byte 5 in two-byte address mode).
                if (receiveBuff[0] == (byte)ReadWrite.cmdRead) //Данные смещены пяти/шести байтами
                {
                    //Начинаем с 5 (6) байта ответа
                    System.Array.Copy(receiveBuff, packetCurrent.RequestSize - 1, packetCurrent.ToBuffer, 0, packetCurrent.Count);
                    ReadEventHandlerArgs Read = new ReadEventHandlerArgs(packetCurrent.ToBuffer);
                    packetCurrent.OnRead(Read);
                }
                // Complite is raised after Read, for every successful packet.
                packetCurrent.Compl();
                return;
            }
            switch (receiveBuff[2])
            {
                case 0x01:
                    System.Diagnostics.Debug.WriteLine("Положительный ответ");
                    break;
                case 0x02:
                    System.Diagnostics.Debug.WriteLine("Ошибка CRC в принятом сообщении");
                    break;
                case 0x03:
                    System.Diagnostics.Debug.WriteLine("Ошибка кода команды");
                    break;
                case 0x04:
                    System.Diagnostics.Debug.WriteLine("Ошибка длины сообщения");
                    break;
                case 0x05:
                    System.Diagnostics.Debug.WriteLine("Ошибка аргумента команды");
                    break;
                case 0x06:
                    System.Diagnostics.Debug.WriteLine("Команда не выполнена");
                    break;
                case 0x07:
                    System.Diagnostics.Debug.WriteLine("Неизвесный режим работы");
                    break;
                case 0x08:
                    System.Diagnostics.Debug.WriteLine("Отсутствие подтверждения от модуля");
                    break;
            }
            // An error reply or a bad CRC resends the same packet, and the third failure
            // disconnects. Resends after partial replies count towards the same limit.
            repeatCount++;
            if (repeatCount < repeatCountMax)
            {
                System.Diagnostics.Debug.WriteLine("Ошибка в сообщении " + repeatCount.ToString());
                WriteToPort();
            }
            else
            {
                Disconnect();
                MessageBox.Show("Произошла ошибка чтения данных. Соединение разорвано.");
                OnDisconnect(this, new EventArgs());
            }
        }
    }
}
