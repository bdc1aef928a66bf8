// Stand-in for the MC01 adapter with a module behind it. It reads MC01 requests on standard
// input and writes the replies on standard output; socat joins it to a pseudo-terminal. The
// module has 64 KiB of memory, zero at start, and the bus address given as the first argument
// (default 1).
using System;
using System.IO;
using SerialPortMC01;

namespace MC01
{
    class Program
    {
        static Stream input;
        static Stream output;
        static byte[] memory = new byte[65536];
        static byte bus = 1;
        static byte mode = (byte)SysCommand.cmdI2C1Mode;
        // 1 in modes I2C2b and SPI: the register address has a high byte.
        static int flag = 0;

        static int Main(string[] args)
        {
            if (args.Length > 0)
                bus = byte.Parse(args[0]);
            input = Console.OpenStandardInput();
            output = Console.OpenStandardOutput();
            try
            {
                while (true)
                    Answer();
            }
            catch (EndOfStreamException)
            {
                return 0;
            }
        }

        static void Answer()
        {
            byte[] request = new byte[5 + 1 + 255 + 1];
            int n = 0;
            Take(request, ref n, 1);
            byte[] reply;
            switch (request[0])
            {
                case 0x40:  // init: 40 bus crc
                    Take(request, ref n, 2);
                    reply = new byte[4];
                    break;
                case 0x10:  // system command: 10 cmd crc
                    Take(request, ref n, 2);
                    reply = new byte[request[1] == (byte)SysCommand.cmdReadVer ? 5 : 4];
                    break;
                case (byte)ReadWrite.cmdWrite:  // 42 bus (hi) lo count data crc
                    Take(request, ref n, 3 + flag);
                    Take(request, ref n, request[n - 1] + 1);
                    reply = new byte[7 + flag];
                    break;
                case (byte)ReadWrite.cmdRead:   // 44 bus (hi) lo count crc
                    Take(request, ref n, 4 + flag);
                    reply = new byte[5 + flag + request[3 + flag]];
                    break;
                default:
                    Error(request, new byte[4], 0x03);
                    return;
            }
            if (crc.CRC8(request, n) != 0)
            {
                Error(request, reply, 0x02);
                return;
            }
            if (request[0] != 0x10 && request[1] != bus)
            {
                Error(request, reply, 0x08);
                return;
            }
            Array.Copy(request, reply, 2);
            if (request[0] == 0x10)
            {
                if (!SystemCommand(request[1], reply))
                {
                    Error(request, reply, 0x03);
                    return;
                }
            }
            else if (request[0] == 0x40)
                reply[2] = 0x01;
            else
            {
                int header = 4 + flag;
                Array.Copy(request, reply, header);
                int adress = flag > 0 ? (request[2] << 8) | request[3] : request[2];
                int count = request[header - 1];
                for (int i = 0; i < count; i++)
                {
                    if (request[0] == (byte)ReadWrite.cmdWrite)
                        memory[(adress + i) & 0xFFFF] = request[header + i];
                    else
                        reply[header + i] = memory[(adress + i) & 0xFFFF];
                }
                if (request[0] == (byte)ReadWrite.cmdWrite)
                    reply[header] = 0x01;
            }
            Send(reply);
        }

        static bool SystemCommand(byte command, byte[] reply)
        {
            reply[2] = 0x01;
            switch (command)
            {
                case (byte)SysCommand.cmdReadVer:
                    reply[2] = 1;
                    reply[3] = 0;
                    return true;
                case (byte)SysCommand.cmdI2C1Mode:
                    flag = 0;
                    break;
                case (byte)SysCommand.cmdI2C2Mode:
                case (byte)SysCommand.cmdSPIMode:
                    flag = 1;
                    break;
                case (byte)SysCommand.cmdOffMode:
                    break;
                case (byte)SysCommand.cmdReadMode:
                    reply[2] = mode;
                    return true;
                default:
                    return false;
            }
            mode = command;
            return true;
        }

        /// <summary>
        /// An error reply: the request's first byte with its high bit set, the code in the third
        /// byte, zeros up to the length the request expects.
        /// </summary>
        static void Error(byte[] request, byte[] reply, byte code)
        {
            Array.Clear(reply, 0, reply.Length);
            reply[0] = (byte)(request[0] | 0x80);
            reply[1] = request[1];
            reply[2] = code;
            Send(reply);
        }

        static void Send(byte[] reply)
        {
            reply[reply.Length - 1] = crc.CRC8(reply, reply.Length - 1);
            output.Write(reply, 0, reply.Length);
            output.Flush();
        }

        static void Take(byte[] request, ref int n, int count)
        {
            for (int i = 0; i < count; i++)
            {
                int b = input.ReadByte();
                if (b < 0)
                    throw new EndOfStreamException();
                request[n++] = (byte)b;
            }
        }
    }
}
