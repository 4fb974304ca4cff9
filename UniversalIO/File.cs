/*
 * Provides static file helpers that forward to the framework. When opening, it maps the local
 * two-value FileMode onto a framework mode and access pair.
 */
using System.IO;

namespace UniversalIO
{
	public enum FileMode
	{
		Create,
		Read,
	}

	public static class File
	{
		public static bool Exists (string path) {
			return System.IO.File.Exists (path);
		}

		public static Stream Open (string path, FileMode mode) {
			// Read asks for read access alone, so a file the caller may only read still opens.
			return System.IO.File.Open (path, ConvertFileMode2Real(mode), mode == FileMode.Read ? FileAccess.Read : FileAccess.ReadWrite);
		}

		public static byte[] ReadAllBytes (string path)
		{
			return System.IO.File.ReadAllBytes (path);
		}

		public static void Delete (string path)
		{
			System.IO.File.Delete (path);
		}

		private static System.IO.FileMode ConvertFileMode2Real (FileMode mode)
		{
			// Create makes a new file or truncates an existing one, while Read opens a file that
			// must already exist.
			switch (mode) {
			case FileMode.Create:
				return System.IO.FileMode.Create;

			case FileMode.Read:
				return System.IO.FileMode.Open;
			}

			// Only a value cast from outside the enum reaches this line, and it is treated as
			// Create.
			return System.IO.FileMode.Create;
		}
	}
}
