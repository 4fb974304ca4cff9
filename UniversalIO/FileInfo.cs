/*
 * Wraps a framework file record and exposes only its Name. The implicit conversion lets
 * DirectoryInfo.GetFiles cast framework records directly.
 */
namespace UniversalIO
{
	public class FileInfo
	{
		private System.IO.FileInfo m_info;

		public FileInfo (System.IO.FileInfo info) {
			m_info = info;
		}

		public string Name {
			get {
				return m_info.Name;
			}
		}

		// implicit from basic FileInfo -> FileInfo w/ Framework
		public static implicit operator FileInfo (System.IO.FileInfo realInfo) {
			return new FileInfo (realInfo);
		}
	}
}
