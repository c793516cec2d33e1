// Stand-in for DirectShow's filter graph (QuartzTypeLib), a renderer that is not on this machine.
// It accepts a clip whose length it can read (a WAV from its header, an AVI from its main header,
// an MPEG program stream from its pack headers' clock, a QuickTime movie from its movie header),
// keeps the clip's state and position as it plays, shows a blank picture for video, and at the end
// queues EC_COMPLETE and delivers the notify message to the window given to SetNotifyWindow.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace QuartzTypeLib
{
	public interface IBasicAudio { }

	public interface IMediaControl
	{
		void Run();
		void Pause();
		void Stop();
	}

	public interface IMediaPosition
	{
		double Duration { get; }
		double CurrentPosition { get; set; }
	}

	public interface IMediaEvent
	{
		void GetEvent(out int lEventCode, out int lParam1, out int lParam2, int msTimeout);
		void FreeEventParams(int lEvCode, int lParam1, int lParam2);
	}

	public interface IMediaEventEx : IMediaEvent
	{
		void SetNotifyWindow(int hwnd, int lMsg, int lInstanceData);
	}

	public interface IVideoWindow
	{
		int Owner { get; set; }
		int WindowStyle { get; set; }
		int Visible { get; set; }
		void SetWindowPosition(int Left, int Top, int Width, int Height);
	}

	public class FilgraphManager : IBasicAudio, IMediaControl, IMediaPosition, IMediaEventEx, IVideoWindow
	{
		private const int EC_COMPLETE = 0x01;
		private const int E_ABORT = unchecked((int)0x80004004);

		private double duration;
		private bool hasVideo;
		private double position = 0;
		private DateTime runningSince;
		private bool running = false;
		private System.Threading.Timer endTimer;
		private Queue events = new Queue();
		private int notifyWindow = 0;
		private int notifyMessage = 0;
		private int owner = 0;
		private int style = 0;
		private Panel picture;

		/// <summary>Reads the clip's length; a clip whose length can't be read can't be rendered.</summary>
		public void RenderFile(string strFilename)
		{
			byte[] data = File.ReadAllBytes(strFilename);
			string form = data.Length >= 12 ? Encoding.ASCII.GetString(data, 8, 4) : "";
			if(Encoding.ASCII.GetString(data, 0, Math.Min(4, data.Length)) == "RIFF" && form == "WAVE")
			{
				int byteRate = 0;
				long dataSize = -1;
				for(int at = 12; at + 8 <= data.Length; at += 8 + BitConverter.ToInt32(data, at + 4) + (BitConverter.ToInt32(data, at + 4) & 1))
				{
					string id = Encoding.ASCII.GetString(data, at, 4);
					if(id == "fmt ") byteRate = BitConverter.ToInt32(data, at + 16);
					if(id == "data") dataSize = BitConverter.ToUInt32(data, at + 4);
				}
				if(byteRate <= 0 || dataSize < 0) throw CannotRender();
				duration = (double)dataSize / byteRate;
				hasVideo = false;
			}
			else if(Encoding.ASCII.GetString(data, 0, Math.Min(4, data.Length)) == "RIFF" && form == "AVI ")
			{
				int at = IndexOf(data, "avih");
				if(at < 0) throw CannotRender();
				long microSecPerFrame = BitConverter.ToUInt32(data, at + 8);
				long totalFrames = BitConverter.ToUInt32(data, at + 8 + 16);
				duration = microSecPerFrame * totalFrames / 1000000.0;
				hasVideo = true;
			}
			else if(data.Length >= 14 && StreamId(data, 0) == 0xBA)
			{
				// An MPEG program stream: its length runs from the first pack's clock to the last's.
				int last = data.Length - 4;
				while(last > 0 && StreamId(data, last) != 0xBA) last--;
				duration = (Clock(data, last) - Clock(data, 0)) / 90000.0;
				hasVideo = false;
				for(int i = 0; i + 3 < data.Length && !hasVideo; i++)
					hasVideo = (StreamId(data, i) & 0xF0) == 0xE0;
			}
			else
			{
				// A QuickTime movie: its top-level atoms lead to the movie atom, which holds the
				// movie header (time scale and duration) and, for video, a video media header.
				int moov = -1;
				for(long at = 0; at + 8 <= data.Length && moov < 0; )
				{
					long size = BigEndian(data, (int)at, 4);
					if(size == 1 && at + 16 <= data.Length) size = BigEndian(data, (int)at + 8, 8);
					if(size == 0) size = data.Length - at;
					if(size < 8) break;
					if(Encoding.ASCII.GetString(data, (int)at + 4, 4) == "moov") moov = (int)at;
					at += size;
				}
				int mvhd = moov < 0 ? -1 : IndexOf(data, "mvhd", moov);
				if(mvhd < 0 || mvhd + 36 > data.Length) throw CannotRender();
				bool version1 = data[mvhd + 4] == 1;
				long timeScale = BigEndian(data, mvhd + (version1 ? 24 : 16), 4);
				if(timeScale == 0) throw CannotRender();
				duration = (double)BigEndian(data, mvhd + (version1 ? 28 : 20), version1 ? 8 : 4) / timeScale;
				hasVideo = IndexOf(data, "vmhd", moov) >= 0;
			}
		}

		private static COMException CannotRender()
		{
			return new COMException("Cannot render the file", unchecked((int)0x80040265));
		}

		/// <summary>The id after an MPEG start code (00 00 01) at the index, or -1 where none starts.</summary>
		private static int StreamId(byte[] data, int at)
		{
			return data[at] == 0 && data[at + 1] == 0 && data[at + 2] == 1 ? data[at + 3] : -1;
		}

		/// <summary>The 90 kHz system clock of the pack header at the index: MPEG-2 packs start
		/// with the bits 01, MPEG-1 packs with 0010.</summary>
		private static long Clock(byte[] data, int at)
		{
			long b4 = data[at + 4], b5 = data[at + 5], b6 = data[at + 6], b7 = data[at + 7], b8 = data[at + 8];
			if((b4 & 0xC0) == 0x40)
				return ((b4 & 0x38) << 27) | ((b4 & 0x03) << 28) | (b5 << 20) | ((b6 & 0xF8) << 12) | ((b6 & 0x03) << 13) | (b7 << 5) | (b8 >> 3);
			return ((b4 & 0x0E) << 29) | (b5 << 22) | ((b6 & 0xFE) << 14) | (b7 << 7) | (b8 >> 1);
		}

		private static long BigEndian(byte[] data, int at, int bytes)
		{
			long value = 0;
			for(int i = 0; i < bytes; i++) value = (value << 8) | data[at + i];
			return value;
		}

		private static int IndexOf(byte[] data, string text, int from = 0)
		{
			byte[] find = Encoding.ASCII.GetBytes(text);
			for(int i = from; i + find.Length <= data.Length; i++)
			{
				int j = 0;
				while(j < find.Length && data[i + j] == find[j]) j++;
				if(j == find.Length) return i;
			}
			return -1;
		}

		#region IMediaControl
		public void Run()
		{
			lock(this)
			{
				if(running) return;
				if(position >= duration) position = 0;
				running = true;
				runningSince = DateTime.Now;
				endTimer = new System.Threading.Timer(Completed, null, (long)((duration - position) * 1000), Timeout.Infinite);
			}
		}

		public void Pause()
		{
			lock(this) Halt();
		}

		public void Stop()
		{
			lock(this) Halt();
		}

		private void Halt()
		{
			if(running) position = Math.Min(duration, position + (DateTime.Now - runningSince).TotalSeconds);
			running = false;
			if(endTimer != null) endTimer.Dispose();
			endTimer = null;
		}

		private void Completed(object state)
		{
			int window, message;
			lock(this)
			{
				if(!running) return;
				Halt();
				position = duration;
				events.Enqueue(EC_COMPLETE);
				window = notifyWindow;
				message = notifyMessage;
			}
			Control control = window == 0 ? null : Control.FromHandle(new IntPtr(window));
			if(control == null || control.IsDisposed) return;
			// There is no PostMessage here: the message is handed to the window on its own thread.
			MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
			control.BeginInvoke((MethodInvoker)delegate
			{
				Message m = Message.Create(new IntPtr(window), message, IntPtr.Zero, IntPtr.Zero);
				wndProc.Invoke(control, new object[] { m });
			});
		}
		#endregion

		#region IMediaPosition
		public double Duration { get { return duration; } }

		public double CurrentPosition
		{
			get
			{
				lock(this) return running ? Math.Min(duration, position + (DateTime.Now - runningSince).TotalSeconds) : position;
			}
			set
			{
				lock(this)
				{
					bool wasRunning = running;
					Halt();
					position = Math.Max(0, Math.Min(duration, value));
					if(wasRunning) Run();
				}
			}
		}
		#endregion

		#region IMediaEventEx
		public void GetEvent(out int lEventCode, out int lParam1, out int lParam2, int msTimeout)
		{
			lock(this)
			{
				if(events.Count == 0) throw new COMException("No event", E_ABORT);
				lEventCode = (int)events.Dequeue();
				lParam1 = 0;
				lParam2 = 0;
			}
		}

		public void FreeEventParams(int lEvCode, int lParam1, int lParam2)
		{
		}

		public void SetNotifyWindow(int hwnd, int lMsg, int lInstanceData)
		{
			lock(this)
			{
				notifyWindow = hwnd;
				notifyMessage = lMsg;
			}
		}
		#endregion

		#region IVideoWindow
		private const int E_NOINTERFACE = unchecked((int)0x80004002);

		/// <summary>The window that shows the video; a clip without video has none.</summary>
		public int Owner
		{
			get { return owner; }
			set
			{
				if(!hasVideo) throw new COMException("The clip has no video", E_NOINTERFACE);
				if(picture != null) picture.Parent = null;
				owner = value;
				Control parent = value == 0 ? null : Control.FromHandle(new IntPtr(value));
				if(parent == null) return;
				if(picture == null) picture = new Panel();
				picture.BackColor = System.Drawing.Color.Black;
				picture.Parent = parent;
				picture.BringToFront();
			}
		}

		public int WindowStyle
		{
			get { return style; }
			set
			{
				if(!hasVideo) throw new COMException("The clip has no video", E_NOINTERFACE);
				style = value;
			}
		}

		public int Visible
		{
			get { return picture != null && picture.Visible ? -1 : 0; }
			set { if(picture != null) picture.Visible = value != 0; }
		}

		public void SetWindowPosition(int Left, int Top, int Width, int Height)
		{
			if(!hasVideo) throw new COMException("The clip has no video", E_NOINTERFACE);
			if(picture != null) picture.SetBounds(Left, Top, Width, Height);
		}
		#endregion
	}
}
