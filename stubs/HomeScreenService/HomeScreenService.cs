// Stand-in for the cross-promotion home-screen service: a local HTTP server for TBHomeScreenButton's configuration and image.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

// Serves, on 127.0.0.1 and a free port, the configuration JSON at BaseURL (the path the button's
// own URL building requests) and a solid-colour PNG at BaseURL + "/image.png".
public class HomeScreenService : IDisposable {
	const string ButtonPath = "/v2/button";
	const string ImagePath = ButtonPath + "/image.png";

	public readonly HomeScreenServiceSettings Settings = new HomeScreenServiceSettings();

	readonly List<HomeScreenServiceRequest> requests = new List<HomeScreenServiceRequest>();
	HttpListener listener;
	Thread thread;
	int port;

	// The value for TBHomeScreenButton.HomeScreenButtonServiceBaseURL.
	public string BaseURL {
		get { return "http://127.0.0.1:" + port + ButtonPath; }
	}

	// Every request received so far, oldest first.
	public HomeScreenServiceRequest[] Requests {
		get { lock (requests) { return requests.ToArray(); } }
	}

	public void Start() {
		for (int attempt = 0; listener == null; attempt++) {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			HttpListener candidate = new HttpListener();
			candidate.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try {
				candidate.Start();
				listener = candidate;
			} catch (HttpListenerException) {
				// The port was taken in the meantime: try another.
				candidate.Close();
				if (attempt == 4) {
					throw;
				}
			}
		}
		thread = new Thread(Serve);
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop() {
		if (listener == null) {
			return;
		}
		listener.Stop();
		listener.Close();
		thread.Join();
		listener = null;
	}

	public void Dispose() {
		Stop();
	}

	void Serve() {
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) {
				return;
			}
			string path = context.Request.Url.AbsolutePath;
			lock (requests) {
				requests.Add(new HomeScreenServiceRequest(path, context.Request.QueryString));
			}
			try {
				using (HttpListenerResponse response = context.Response) {
					if (path == ButtonPath) {
						Reply(response, "application/json", Encoding.UTF8.GetBytes(Configuration()));
					} else if (path == ImagePath) {
						Reply(response, "image/png", Png(Settings.ImageWidth, Settings.ImageHeight));
					} else {
						response.StatusCode = 404;
					}
				}
			} catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException) {
				// The client went away, or the server is stopping.
			}
		}
	}

	static void Reply(HttpListenerResponse response, string contentType, byte[] body) {
		response.ContentType = contentType;
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
	}

	// Every field TBHomeScreenButton.ParseResponse reads.
	string Configuration() {
		Dictionary<string, object> config = new Dictionary<string, object>();
		config["originX"] = Settings.OriginX;
		config["originY"] = Settings.OriginY;
		config["textureX"] = Settings.TextureX;
		config["textureY"] = Settings.TextureY;
		config["textureWidth"] = Settings.ImageWidth;
		config["textureHeight"] = Settings.ImageHeight;
		config["textureURL"] = "http://127.0.0.1:" + port + ImagePath;
		config["targetURL"] = Settings.TargetURL;
		config["targetName"] = Settings.TargetName;
		config["browserType"] = Settings.BrowserType;
		config["showParentalLock"] = Settings.ShowParentalLock;
		config["animationType"] = Settings.AnimationType;
		foreach (string field in Settings.Omitted) {
			config.Remove(field);
		}
		string json = JsonSerializer.Serialize(config);
		// Cut short, it is no longer JSON.
		return Settings.MalformedJson ? json.Substring(0, json.Length / 2) : json;
	}

	// An RGBA PNG of one colour: signature, IHDR, one zlib IDAT, IEND.
	static byte[] Png(int width, int height) {
		MemoryStream pixels = new MemoryStream();
		using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true)) {
			byte[] row = new byte[1 + width * 4];
			for (int x = 0; x < width; x++) {
				row[1 + x * 4] = 0xF2;
				row[2 + x * 4] = 0x8C;
				row[3 + x * 4] = 0x28;
				row[4 + x * 4] = 0xFF;
			}
			for (int y = 0; y < height; y++) {
				zlib.Write(row, 0, row.Length);
			}
		}
		byte[] header = new byte[13];
		BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(0), width);
		BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
		header[8] = 8;
		header[9] = 6;
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
		Chunk(png, "IHDR", header);
		Chunk(png, "IDAT", pixels.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream png, string type, byte[] data) {
		byte[] typeAndData = new byte[4 + data.Length];
		Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
		Array.Copy(data, 0, typeAndData, 4, data.Length);
		byte[] number = new byte[4];
		BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
		png.Write(number, 0, 4);
		png.Write(typeAndData, 0, typeAndData.Length);
		BinaryPrimitives.WriteUInt32BigEndian(number, Crc32(typeAndData));
		png.Write(number, 0, 4);
	}

	static uint Crc32(byte[] bytes) {
		uint crc = 0xFFFFFFFF;
		foreach (byte b in bytes) {
			crc ^= b;
			for (int k = 0; k < 8; k++) {
				crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
		}
		return ~crc;
	}
}
