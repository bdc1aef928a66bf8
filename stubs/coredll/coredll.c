/* Stand-in for coredll.dll, the Windows CE system library, built as libcoredll.so beside
   TunningModul.exe so that Mono finds it for [DllImport("coredll.dll")]. The window calls do
   nothing, each LED change is reported on stderr, and the device ID is taken from this machine. */
#include <stdio.h>
#include <string.h>
#include <stdint.h>
#include <unistd.h>

#define IOCTL_HAL_GET_DEVICEID 0x01010054

struct NLED_SETTINGS_INFO
{
    uint32_t LedNum;
    int32_t OffOnBlink, TotalCycleTime, OnTime, OffTime, MetaCycleOn, MetaCycleOff;
};

int GetFocus(void)
{
    return 0;
}

int SendMessageW(int hWnd, int wMsg, int wParam, int lParam)
{
    return 0;
}

/* NLED_COUNT_INFO (nID 0): one LED. */
int NLedGetDeviceInfo(short nID, uint32_t *pOutput)
{
    if (nID != 0)
        return 0;
    *pOutput = 1;
    return 1;
}

/* NLED_SETTINGS_INFO (nID 2). */
int NLedSetDevice(short nID, struct NLED_SETTINGS_INFO *pInput)
{
    static const char *status[] = { "off", "on", "blink" };
    if (nID != 2 || pInput->OffOnBlink < 0 || pInput->OffOnBlink > 2)
        return 0;
    fprintf(stderr, "LED %u: %s\n", pInput->LedNum, status[pInput->OffOnBlink]);
    return 1;
}

/* DEVICE_ID: five DWORDs (size, preset ID offset and length, platform ID offset and length),
   then the two IDs: the 16 bytes of /etc/machine-id, else of the host name. */
int KernelIoControl(uint32_t code, void *inBuf, uint32_t inSize, uint8_t *outBuf, uint32_t outSize,
                    uint32_t *bytesReturned)
{
    uint32_t header[5] = { 36, 20, 8, 28, 8 };
    uint8_t id[16] = { 0 };
    char hex[33] = "";
    FILE *f;
    int i;
    if (code != IOCTL_HAL_GET_DEVICEID || outSize < 36)
        return 0;
    f = fopen("/etc/machine-id", "r");
    if (f && fgets(hex, sizeof hex, f) && strlen(hex) == 32)
        for (i = 0; i < 16; i++)
            sscanf(hex + 2 * i, "%2hhx", &id[i]);
    else
        gethostname((char *)id, sizeof id);
    if (f)
        fclose(f);
    memcpy(outBuf, header, sizeof header);
    memcpy(outBuf + 20, id, sizeof id);
    *bytesReturned = 36;
    return 1;
}
