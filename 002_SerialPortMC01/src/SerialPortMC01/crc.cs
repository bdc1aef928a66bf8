namespace SerialPortMC01
{
    /// <summary>
    /// CRC-8 Dallas/Maxim (polynomial 0x31 reflected, initial 0, no final xor). Over data
    /// followed by its own CRC byte it gives 0, as ReadComplete checks.
    /// </summary>
    public class crc
    {
        public static byte CRC8(byte[] buf, int len)
        {
            byte crc8 = 0;
            for (int i = 0; i < len; i++)
            {
                crc8 ^= buf[i];
                for (int bit = 0; bit < 8; bit++)
                    crc8 = (byte)((crc8 & 0x01) != 0 ? (crc8 >> 1) ^ 0x8C : crc8 >> 1);
            }
            return crc8;
        }
    }
}
