using System;
using System.Data;

namespace SpeechStudio
{
	/// <summary>
	/// The images of one photo folder, kept in its imagedata.xml: the Image table with ImageName,
	/// ImageFile and ImageDescription, keyed by ImageName.
	/// </summary>
	public class Dataset : DataSet
	{
		public Dataset()
		{
			DataSetName = "Dataset";
			DataTable image = Tables.Add("Image");
			DataColumn name = image.Columns.Add("ImageName", typeof(string));
			image.Columns.Add("ImageFile", typeof(string));
			image.Columns.Add("ImageDescription", typeof(string));
			image.PrimaryKey = new DataColumn[] { name };
		}
	}
}
