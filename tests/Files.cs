using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace SpeechStudio.Tests
{
	/// <summary>Files of each kind that the windows open, made in a folder of the test's.</summary>
	public static class Files
	{
		public static string Make(string folder)
		{
			folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
			if(Directory.Exists(folder)) Directory.Delete(folder, true);
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			File.WriteAllText(Path.Combine(folder, "notes.txt"), "First line to read\n\nSecond line to read\n");
			File.WriteAllText(Path.Combine(folder, "sub/letter.rtf"), @"{\rtf1\ansi Dear reader\par Rich text here\par}");
			File.WriteAllText(Path.Combine(folder, "page.html"), "<html><body><h1>Page title</h1><p>Some <b>bold</b> words</p></body></html>");
			using(Bitmap picture = new Bitmap(8, 8)) picture.Save(Path.Combine(folder, "picture.bmp"));
			File.WriteAllBytes(Path.Combine(folder, "sound.wav"), Wav(8000));
			File.WriteAllBytes(Path.Combine(folder, "clip.avi"), Avi(100000, 20));
			return folder;
		}

		/// <summary>A WAV of silence, 8000 bytes a second.</summary>
		public static byte[] Wav(int bytes)
		{
			MemoryStream data = new MemoryStream();
			BinaryWriter w = new BinaryWriter(data);
			w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + bytes); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
			w.Write(Encoding.ASCII.GetBytes("data")); w.Write(bytes); w.Write(new byte[bytes]);
			return data.ToArray();
		}

		/// <summary>An AVI main header: microseconds a frame and the number of frames.</summary>
		public static byte[] Avi(int microSecPerFrame, int frames)
		{
			MemoryStream data = new MemoryStream();
			BinaryWriter w = new BinaryWriter(data);
			w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(4 + 12 + 8 + 56); w.Write(Encoding.ASCII.GetBytes("AVI LIST"));
			w.Write(4 + 8 + 56); w.Write(Encoding.ASCII.GetBytes("hdrlavih")); w.Write(56);
			w.Write(microSecPerFrame); w.Write(0); w.Write(0); w.Write(0); w.Write(frames); w.Write(new byte[36]);
			return data.ToArray();
		}
	}
}
