/*
 * Reads how many notification LEDs the device has and sets one LED's state, through two native
 * coredll.dll calls. Each call takes one of the structs above by reference, so their field order
 * and types must stay as they are.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct NLED_COUNT_INFO
{
    public UInt32 cLeds;
}

[StructLayout(LayoutKind.Sequential)]
internal struct NLED_SETTINGS_INFO
{
    public UInt32 LedNum;
    public Int32 OffOnBlink;
    public Int32 TotalCycleTime;
    public Int32 OnTime;
    public Int32 OffTime;
    public Int32 MetaCycleOn;
    public Int32 MetaCycleOff;
}

public class LED
{
    private const short NLED_COUNT = 0;
    private const short NLED_SETTINGS = 2;

    [DllImport("coredll.dll")]
    private static extern bool NLedGetDeviceInfo(short nID, ref NLED_COUNT_INFO pOutput);

    [DllImport("coredll.dll")]
    private static extern bool NLedSetDevice(short nID, ref NLED_SETTINGS_INFO pOutput);

    public static uint Count
    {
        get
        {
            // The NLED_COUNT ID tells the native call to fill the count struct. The result flag is
            // not checked, so Count returns whatever cLeds holds after the call.
            NLED_COUNT_INFO countInfo = new NLED_COUNT_INFO();
            bool bRes = NLedGetDeviceInfo(NLED_COUNT, ref countInfo);
            return countInfo.cLeds;
        }
    }

    public static void SetLedStatus(uint wLed, short wStatus)
    {
        // Only LedNum and OffOnBlink are filled in, so the timing and meta-cycle fields go to the
        // native call as zero from the new struct.
        NLED_SETTINGS_INFO settingsInfo = new NLED_SETTINGS_INFO();
        settingsInfo.LedNum = wLed;
        settingsInfo.OffOnBlink = wStatus;

        bool bRes = NLedSetDevice(NLED_SETTINGS, ref settingsInfo);
    }
}
