using System;
using System.IO;

namespace TunningModul
{
	/// <summary>
	/// Имя файла модуля без расширения и полный путь к нему
	/// </summary>
	public class ShortFileInfo
	{
		public string ShortName;
		public string FullPath;

		public ShortFileInfo(string fullName)
		{
			this.ShortName = Path.GetFileNameWithoutExtension(fullName);
			this.FullPath = fullName;
		}
	}
}
