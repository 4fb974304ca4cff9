/*
 * Lists the files in a directory that match a search pattern, turning each framework file record
 * into the local FileInfo wrapper.
 */
using System;

namespace UniversalIO
{
	public class DirectoryInfo
	{
		private System.IO.DirectoryInfo m_info;

		public DirectoryInfo (string path)
		{
			m_info = new System.IO.DirectoryInfo (path);
		}

		public FileInfo[] GetFiles (string searchPattern)
		{
			System.IO.FileInfo[] infos = m_info.GetFiles (searchPattern);
			return Array.ConvertAll (infos, item => (FileInfo) item);
		}
	}
}
