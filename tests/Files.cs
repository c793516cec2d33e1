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
			File.WriteAllBytes(Path.Combine(folder, "clip.mpg"), Mpg(3 * 90000));
			File.WriteAllBytes(Path.Combine(folder, "clip.mov"), Mov(600, 2400));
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

		/// <summary>An MPEG-2 program stream: a pack at clock 0, a video stream's start and a
		/// pack at the given 90 kHz clock.</summary>
		public static byte[] Mpg(long clock)
		{
			byte[] data = new byte[34];
			new byte[] { 0, 0, 1, 0xBA, 0x44, 0, 4, 0, 4, 1, 0, 0, 3, 0xF8, 0, 0, 1, 0xE0, 0, 0 }.CopyTo(data, 0);
			new byte[] { 0, 0, 1, 0xBA, (byte)(0x44 | ((clock >> 27) & 0x38) | ((clock >> 28) & 3)), (byte)(clock >> 20),
				(byte)(((clock >> 12) & 0xF8) | 4 | ((clock >> 13) & 3)), (byte)(clock >> 5), (byte)(((clock << 3) & 0xF8) | 4), 1 }.CopyTo(data, 20);
			return data;
		}

		/// <summary>A QuickTime movie atom with a movie header (time scale, duration) and a video
		/// media header.</summary>
		public static byte[] Mov(int timeScale, int duration)
		{
			byte[] data = new byte[8 + 108 + 8];
			byte[] header = { 0, 0, 0, 124, (byte)'m', (byte)'o', (byte)'o', (byte)'v', 0, 0, 0, 108, (byte)'m', (byte)'v', (byte)'h', (byte)'d' };
			header.CopyTo(data, 0);
			BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(timeScale)).CopyTo(data, 28);
			BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(duration)).CopyTo(data, 32);
			new byte[] { 0, 0, 0, 8, (byte)'v', (byte)'m', (byte)'h', (byte)'d' }.CopyTo(data, 116);
			return data;
		}
	}
}
