/// <summary>
/// The first byte of a request. A successful read reply repeats it, and ReadComplete checks for
/// that.
/// </summary>
public enum ReadWrite : byte        //Флаги режимов чтения / записи
{
    cmdWrite = 0x42,
    cmdRead = 0x44
}

public enum SysCommand : byte       //Системные команды модуля
{
    cmdReadVer = 0x00,
    cmdI2C1Mode = 0x20,
    cmdI2C2Mode = 0x22,
    cmdSPIMode = 0x24,
    cmdOffMode = 0x28,
    cmdReadMode = 0x2F
}

/// <summary>
/// Any value above zero selects two-byte register addressing in PacketMC01.
/// </summary>
public enum ModeMC01 : int          //Режимы работы
{
    I2C1b = 0,
    I2C2b = 1,
    SPI = 2
}
