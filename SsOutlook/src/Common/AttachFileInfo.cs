namespace SsCommon
{
	/// <summary>One attachment of an item: file name, 1-based index, size in bytes.</summary>
	public class AttachFileInfo
	{
		public string FileName { get; }
		public int Index { get; }
		public long Size { get; }

		public AttachFileInfo(string file_name, int index, long size)
		{
			FileName = file_name;
			Index = index;
			Size = size;
		}
	}
}
