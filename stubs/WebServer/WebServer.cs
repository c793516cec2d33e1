// Stand-in for the translation and image search services, which can't be reached from this
// machine: a small HTTP server on 127.0.0.1 that the program reaches as its proxy. Translations
// are made word by word from words.txt beside it; image searches list the pictures of a folder
// whose file names hold the search words, twenty a page, and serve their bytes.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WebServer
{
	public class Server
	{
		private TcpListener listener;
		private string pictures;
		private Hashtable french = new Hashtable();
		private Hashtable german = new Hashtable();

		public Server(int port, string pictures)
		{
			this.pictures = pictures;
			listener = new TcpListener(IPAddress.Loopback, port);
			string words = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "words.txt");
			foreach(string line in File.ReadAllLines(words))
			{
				string[] parts = line.Split('|');
				if(parts.Length < 3) continue;
				french[parts[0].ToLower()] = parts[1];
				german[parts[0].ToLower()] = parts[2];
			}
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			string folder = args.Length > 1 ? args[1] : "pictures";
			Server server = new Server(port, folder);
			server.Start();
			Console.WriteLine("Listening on 127.0.0.1:" + server.Port + ", pictures from " + Path.GetFullPath(folder));
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			listener.Start();
			Thread accept = new Thread(delegate()
			{
				try
				{
					while(true)
					{
						TcpClient client = listener.AcceptTcpClient();
						ThreadPool.QueueUserWorkItem(delegate { Answer(client); });
					}
				}
				catch(Exception)
				{
					// Stopped.
				}
			});
			accept.IsBackground = true;
			accept.Start();
		}

		public void Stop()
		{
			listener.Stop();
		}

		private void Answer(TcpClient client)
		{
			using(client)
			{
				NetworkStream stream = client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string request = reader.ReadLine() ?? "";
				string header;
				while(!string.IsNullOrEmpty(header = reader.ReadLine())) { }

				string[] parts = request.Split(' ');
				string target = parts.Length > 1 ? parts[1] : "/";
				// A proxy request names the whole address; only its path and query count here.
				if(target.StartsWith("http://")) target = target.Substring(target.IndexOf('/', 7) < 0 ? target.Length : target.IndexOf('/', 7));
				int q = target.IndexOf('?');
				string path = q < 0 ? target : target.Substring(0, q);
				NameValueCollection query = Parse(q < 0 ? "" : target.Substring(q + 1));

				int status = 200;
				string type = "text/html; charset=utf-8";
				byte[] body;
				if(path == "/translate_t")
				{
					body = Encoding.UTF8.GetBytes(TranslationPage(query["text"] ?? "", query["langpair"] ?? ""));
				}
				else if(path == "/images" && query["pic"] != null)
				{
					string file = Path.Combine(pictures, Path.GetFileName(query["pic"]));
					if(File.Exists(file))
					{
						body = File.ReadAllBytes(file);
						type = "image/" + Path.GetExtension(file).TrimStart('.').ToLower();
					}
					else
					{
						status = 404;
						body = Encoding.UTF8.GetBytes("Not found");
					}
				}
				else if(path == "/images")
				{
					body = Encoding.UTF8.GetBytes(ResultPage(query["q"] ?? "", query["start"]));
				}
				else
				{
					status = 404;
					body = Encoding.UTF8.GetBytes("Not found");
				}

				string head = "HTTP/1.0 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type +
					"\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
				byte[] headBytes = Encoding.ASCII.GetBytes(head);
				stream.Write(headBytes, 0, headBytes.Length);
				stream.Write(body, 0, body.Length);
			}
		}

		private static NameValueCollection Parse(string query)
		{
			NameValueCollection values = new NameValueCollection();
			foreach(string pair in query.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if(eq < 0) continue;
				values[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
			return values;
		}

		/// <summary>The translation stands in a textarea, after the piece that ends in PHYSICAL.</summary>
		private string TranslationPage(string text, string langpair)
		{
			// A language pair ending in "de" gets German and any other pair gets French, whereas a
			// real translation service translates into whichever language the pair names.
			Hashtable words = langpair.EndsWith("de") ? german : french;
			StringBuilder translation = new StringBuilder();
			foreach(string word in text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string bare = word.TrimEnd('.', ',', '!', '?');
				// Each word is looked up on its own in words.txt and kept unchanged when missing,
				// so grammar and word order are never adapted as a real translator would.
				string found = (string)words[bare.ToLower()];
				if(translation.Length > 0) translation.Append(' ');
				translation.Append(found == null ? bare : found).Append(word.Substring(bare.Length));
			}
			return "<html><head><title>Translate</title></head><body>\n" +
				"<form action=/translate_t><textarea name=q rows=5 cols=45 wrap=PHYSICAL>" + translation + "</textarea></form>\n" +
				"</body></html>\n";
		}

		/// <summary>The img tags of the pictures whose names hold every search word, twenty a page.</summary>
		private string ResultPage(string search, string start)
		{
			string[] words = search.ToLower().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			ArrayList found = new ArrayList();
			if(Directory.Exists(pictures))
			{
				string[] files = Directory.GetFiles(pictures);
				// Results come in ordinal file-name order from a plain name match, not ranked by
				// any relevance as a real image search would be.
				Array.Sort(files, StringComparer.Ordinal);
				foreach(string file in files)
				{
					string name = Path.GetFileName(file);
					bool all = words.Length > 0;
					foreach(string word in words) all = all && name.ToLower().Contains(word);
					if(all) found.Add(name);
				}
			}
			int first = start == null ? 0 : int.Parse(start);
			StringBuilder page = new StringBuilder("<html><body>\n");
			for(int i = first; i < found.Count && i < first + 20; i++)
			{
				page.Append("<a href=/imgres><img src=/images?pic=/" + Uri.EscapeDataString((string)found[i]) + " width=100 height=100></a>\n");
			}
			return page.Append("</body></html>\n").ToString();
		}
	}
}
