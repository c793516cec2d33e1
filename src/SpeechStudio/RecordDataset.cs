using System;
using System.Data;

namespace SpeechStudio
{
	/// <summary>
	/// The recorded voice commands of Recording.xml: the Recording table with Name, FileName and
	/// Process.
	/// </summary>
	public class RecordDataset : DataSet
	{
		public RecordDataset()
		{
			DataSetName = "RecordDataset";
			DataTable recording = Tables.Add("Recording");
			recording.Columns.Add("Name", typeof(string));
			recording.Columns.Add("FileName", typeof(string));
			recording.Columns.Add("Process", typeof(string));
		}
	}
}
