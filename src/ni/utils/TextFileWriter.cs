using System.IO;

namespace ni.utils
{
	/// <summary>
	/// Writes a text file at the path (its folders made as needed).
	/// </summary>
	public class TextFileWriter
	{
		private readonly string myPath;

		public TextFileWriter(string path)
		{
			myPath = path;
		}

		/// <summary>Writes the text as the whole file.</summary>
		public void write(string text)
		{
			string folder = Path.GetDirectoryName(myPath);
			if (!string.IsNullOrEmpty(folder))
				Directory.CreateDirectory(folder);
			File.WriteAllText(myPath, text);
		}
	}
}
