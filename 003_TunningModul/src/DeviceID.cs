using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TunningModul
{
	/// <summary>
	/// Идентификатор устройства, полученный от ОС
	/// </summary>
	public class DeviceID
	{
		private const int IOCTL_HAL_GET_DEVICEID = 0x01010054;

		[DllImport("coredll.dll")]
		private static extern bool KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, byte[] lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

		public static string GetDeviceID()
		{
			byte[] outBuf = new byte[256];
			int bytesReturned = 0;
			BitConverter.GetBytes(outBuf.Length).CopyTo(outBuf, 0);
			KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, outBuf, outBuf.Length, ref bytesReturned);
			// DEVICE_ID: dwSize, dwPresetIDOffset, dwPresetIDBytes, dwPlatformIDOffset, dwPlatformIDBytes
			StringBuilder id = new StringBuilder();
			for (int i = 0; i < BitConverter.ToInt32(outBuf, 8); i++)
				id.Append(outBuf[BitConverter.ToInt32(outBuf, 4) + i].ToString("X2"));
			for (int i = 0; i < BitConverter.ToInt32(outBuf, 16); i++)
				id.Append(outBuf[BitConverter.ToInt32(outBuf, 12) + i].ToString("X2"));
			// LoadKeyFile keeps the first 32 bytes of its buffer for the ID.
			return id.Length > 32 ? id.ToString(0, 32) : id.ToString();
		}
	}
}
