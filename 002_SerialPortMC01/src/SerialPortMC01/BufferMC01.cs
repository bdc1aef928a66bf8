using System;
using System.Collections.Generic;

namespace SerialPortMC01
{
    // Создаем обработчик события и класс аргументов
    public class ReadEventHandlerArgs : EventArgs
    {
        // Создаем поля, свойства и конструкторы
        public ReadEventHandlerArgs(byte[] array)
        {
            this.array = array;
        }
        
        private readonly byte[] array;
        
        public byte[] Array { get { return array; } }
    }

    /// <summary>
    /// A plain first-in, first-out queue with no locking. PortMC01 uses it only from the UI thread.
    /// </summary>
    public class BufferMC01
    {
        /// <summary> Внутренний буфер запросов </summary>
        private Queue<PacketMC01> packets = new Queue<PacketMC01>();

        public void AddPacket(PacketMC01 packet)    //Добавление пакета в буфер
        {
            packets.Enqueue(packet);
        }

        public PacketMC01 GetPacket()               //Получения пакета из буфера
        {
            // Throws on an empty queue, so check IsPacketAvailable before calling.
            return packets.Dequeue();
        }

        /// <summary> Возвращает наличие пакетов в буфере </summary>
        public bool IsPacketAvailable
        {
            get { return (packets.Count > 0); }
        }

        public void ClearBuffer()               //Очистка буфера запросов
        {
            // Queued packets are dropped without raising Read or Complite.
            packets.Clear();
        }
    }
}
