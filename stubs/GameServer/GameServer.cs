// Stand-in for the game's HTTP server: listens on 127.0.0.1 at a port of its choosing and answers
// the request codes dr (daily reward), cc (coupons), if (invites), lg and ld (logs), computing each
// answer from the request. Answers start with a status byte (0 answered, 1 refused, 2 device not
// known), then the payload, written as the game's CUtils reads it (big-endian numbers, strings as
// a length and UTF-16 characters).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer
{
	/// <summary>Must match the salt the game signs its requests with.</summary>
	private const string SALT = "YOUR_GAME_SERVER_SALT";

	private static readonly Dictionary<string, string> s_coupons = new Dictionary<string, string>
	{
		{ "WELCOME-COINS-100", "m|100" },
		{ "POWERUP-PARCEL-2", "i|1;i|4" },
		{ "LUCKY-MAGICFIND", "m|25;r|100" },
	};

	private readonly HttpListener m_listener = new HttpListener();
	private readonly Dictionary<string, DateTime> m_lastReward = new Dictionary<string, DateTime>();
	private readonly Dictionary<string, int> m_rewardDays = new Dictionary<string, int>();
	private readonly Dictionary<string, DateTime> m_lastCoupon = new Dictionary<string, DateTime>();
	private readonly HashSet<string> m_invited = new HashSet<string>();

	/// <summary>The play logs (lg) and error logs (ld) received, in order.</summary>
	public readonly List<string> Logs = new List<string>();

	/// <summary>The address to point GAME_SERVER_ADDRESS at.</summary>
	public string Address { get; private set; }

	public static GameServer Start()
	{
		GameServer server = new GameServer();
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Address = "http://127.0.0.1:" + port + "/f.php";
		server.m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.m_listener.Start();
		// An answer cut off by Stop (a test ending with a request under way) ends the thread, not the test host.
		new Thread(() => { try { server.serve(); } catch (Exception e) { Console.WriteLine("GameServer: stopped, " + e.Message); } }) { IsBackground = true }.Start();
		return server;
	}

	public void Stop()
	{
		m_listener.Stop();
	}

	private void serve()
	{
		while (m_listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = m_listener.GetContext();
			}
			catch (HttpListenerException)
			{
				return;
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			byte[] answer;
			lock (this)
			{
				try
				{
					answer = handle(body);
				}
				catch (KeyNotFoundException)
				{
					answer = new byte[] { 1 };
				}
			}
			context.Response.ContentType = "application/octet-stream";
			context.Response.OutputStream.Write(answer, 0, answer.Length);
			context.Response.Close();
		}
	}

	/// <summary>Checks the form's checksum, then answers its action.</summary>
	private byte[] handle(string body)
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		foreach (string pair in body.Split('&'))
		{
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			fields.Add(new KeyValuePair<string, string>(HttpUtility.UrlDecode(pair.Substring(0, eq)), HttpUtility.UrlDecode(pair.Substring(eq + 1))));
		}
		Dictionary<string, string> form = new Dictionary<string, string>();
		StringBuilder signed = new StringBuilder();
		foreach (KeyValuePair<string, string> field in fields)
		{
			form[field.Key] = field.Value;
			if (field.Key != "chk")
				signed.Append(field.Key).Append('=').Append(field.Value).Append('&');
		}
		MemoryStream answer = new MemoryStream();
		string chk;
		if (!form.TryGetValue("chk", out chk) || chk != md5(signed + SALT))
		{
			answer.WriteByte(1);
			return answer.ToArray();
		}
		string device;
		if (!form.TryGetValue("did", out device) || device.Length == 0)
		{
			answer.WriteByte(2);
			return answer.ToArray();
		}
		string action = form["act"];
		answer.WriteByte(action == "dr" || action == "cc" || action == "if" || action == "lg" || action == "ld" ? (byte)0 : (byte)1);
		if (action == "dr")
			dailyReward(device, answer);
		else if (action == "cc")
			coupon(device, form, answer);
		else if (action == "if")
			invite(form, answer);
		else if (action == "lg" || action == "ld")
			log(action, fields);
		return answer.ToArray();
	}

	/// <summary>One reward a day per device; the day count grows on consecutive days and starts over after a gap.</summary>
	private void dailyReward(string device, MemoryStream answer)
	{
		DateTime today = DateTime.UtcNow.Date;
		DateTime last;
		bool known = m_lastReward.TryGetValue(device, out last);
		if (known && last == today)
		{
			writeBool(answer, false);
			return;
		}
		int day = known && last == today.AddDays(-1) ? m_rewardDays[device] + 1 : 1;
		m_lastReward[device] = today;
		m_rewardDays[device] = day;
		writeBool(answer, true);
		writeInt(answer, day);
		writeString(answer, "m|" + (25 * day) + (day >= 3 ? ";r|" + (10 * day) : string.Empty));
	}

	/// <summary>Stage 0 answers 1 and the code's reward, stage 1 answers 2; one code a day per device.</summary>
	private void coupon(string device, Dictionary<string, string> form, MemoryStream answer)
	{
		string reward;
		string code = form.ContainsKey("cde") ? form["cde"] : string.Empty;
		if (!s_coupons.TryGetValue(code, out reward))
		{
			answer.WriteByte(0);
			return;
		}
		DateTime last;
		if (m_lastCoupon.TryGetValue(device, out last) && last == DateTime.UtcNow.Date)
		{
			answer.WriteByte(0x0A);
			return;
		}
		if (form["stp"] != "1")
		{
			answer.WriteByte(1);
			writeString(answer, reward);
			return;
		}
		m_lastCoupon[device] = DateTime.UtcNow.Date;
		answer.WriteByte(2);
	}

	/// <summary>0 when both addresses look like addresses and the friend was not invited before; 1 for a bad address, 2 for a friend already invited.</summary>
	private void invite(Dictionary<string, string> form, MemoryStream answer)
	{
		string mine = form.ContainsKey("yma") ? form["yma"] : string.Empty;
		string friend = form.ContainsKey("fma") ? form["fma"] : string.Empty;
		if (!isAddress(mine) || !isAddress(friend))
			answer.WriteByte(1);
		else if (!m_invited.Add(friend.ToLowerInvariant()))
			answer.WriteByte(2);
		else
			answer.WriteByte(0);
	}

	private static bool isAddress(string text)
	{
		int at = text.IndexOf('@');
		return at > 0 && text.IndexOf('.', at) > at + 1 && !text.EndsWith(".");
	}

	private void log(string action, List<KeyValuePair<string, string>> fields)
	{
		StringBuilder line = new StringBuilder(action);
		foreach (KeyValuePair<string, string> field in fields)
			if (field.Key != "gid" && field.Key != "ver" && field.Key != "act" && field.Key != "chk")
				line.Append(' ').Append(field.Key).Append('=').Append(field.Value);
		Logs.Add(line.ToString());
		Console.WriteLine("GameServer: " + line);
	}

	private static string md5(string text)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(text)));
	}

	private static void writeBool(MemoryStream ms, bool value)
	{
		ms.WriteByte(value ? (byte)1 : (byte)0);
	}

	private static void writeInt(MemoryStream ms, int value)
	{
		ms.WriteByte((byte)(value >> 24));
		ms.WriteByte((byte)(value >> 16));
		ms.WriteByte((byte)(value >> 8));
		ms.WriteByte((byte)value);
	}

	private static void writeString(MemoryStream ms, string value)
	{
		writeInt(ms, value.Length);
		foreach (char c in value)
		{
			ms.WriteByte((byte)(c >> 8));
			ms.WriteByte((byte)c);
		}
	}
}
