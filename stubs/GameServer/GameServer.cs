// Plain stand-in for the game's server (saves and friends' towers). Everything it answers comes
// from what was uploaded or put in its data folder:
//   saves/<ctid>.zip       the save uploaded by each player (POST save: ctid, data)
//   friends/<ctid>.json    each player's friend list, served as the JSON array the game reads:
//                          [{"ctid":"...","ctname":"...","floor":"12","ftype":"towercode|Facebook|Twitter",
//                            "fcode":"...","tw":"...","fb":"..."}]
//   settings.json          {"version":"1.0.0"}: visits from an older app get {"status":"version"}
//   blocked.txt            blocked accounts (ctid a line): visiting them gets {"status":"blocked"}
// Requests: GET friends?ctid=, GET delete?ctid=&from_ctid=, GET visit?ctid=&version=.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LitJson;

public class GameServer
{
	HttpListener listener;
	string dataDir;

	// request log lines (none when null)
	public Action<string> Log;

	public void Start(string url, string dataDir)
	{
		this.dataDir = dataDir;
		Directory.CreateDirectory(Path.Combine(dataDir, "saves"));
		Directory.CreateDirectory(Path.Combine(dataDir, "friends"));
		listener = new HttpListener();
		listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
		listener.Start();
		Task.Run(Loop);
	}

	public void Stop()
	{
		if (listener != null)
		{
			listener.Close();
			listener = null;
		}
	}

	async Task Loop()
	{
		HttpListener l = listener;
		while (l.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await l.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Handle(context);
			}
			catch (Exception e)
			{
				Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
			}
		}
	}

	void Handle(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string action = request.Url.AbsolutePath.TrimEnd('/');
		action = action.Substring(action.LastIndexOf('/') + 1);
		string ctid = request.QueryString["ctid"];
		int status;
		byte[] body = null;
		string type = "application/json";
		if (action == "save" && request.HttpMethod == "POST")
		{
			Dictionary<string, byte[]> form = ReadForm(request);
			ctid = form.ContainsKey("ctid") ? Encoding.UTF8.GetString(form["ctid"]) : null;
			if (!IsId(ctid) || !form.ContainsKey("data"))
			{
				status = 400;
			}
			else
			{
				File.WriteAllBytes(SaveFile(ctid), form["data"]);
				status = 200;
				body = Status("ok");
			}
		}
		else if (action == "friends" && IsId(ctid))
		{
			status = 200;
			body = Encoding.UTF8.GetBytes(FriendList(ctid));
		}
		else if (action == "delete" && IsId(ctid) && IsId(request.QueryString["from_ctid"]))
		{
			status = DeleteFriend(request.QueryString["from_ctid"], ctid) ? 200 : 404;
			body = status == 200 ? Status("ok") : null;
		}
		else if (action == "visit" && IsId(ctid))
		{
			if (IsOlder(request.QueryString["version"], MinimumVersion()))
			{
				status = 200;
				body = Status("version");
			}
			else if (IsBlocked(ctid))
			{
				status = 200;
				body = Status("blocked");
			}
			else if (File.Exists(SaveFile(ctid)))
			{
				status = 200;
				body = File.ReadAllBytes(SaveFile(ctid));
				type = "application/zip";
			}
			else
			{
				status = 404;
			}
		}
		else
		{
			status = 400;
		}
		if (Log != null)
		{
			Log(request.HttpMethod + " " + request.Url.PathAndQuery + (ctid != null && action == "save" ? " ctid=" + ctid : "") + " -> " + status + (body != null ? " (" + body.Length + " bytes)" : ""));
		}
		Reply(context, status, type, body ?? new byte[0]);
	}

	static void Reply(HttpListenerContext context, int status, string type, byte[] body)
	{
		context.Response.StatusCode = status;
		context.Response.ContentType = type;
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	static byte[] Status(string status)
	{
		return Encoding.UTF8.GetBytes("{\"status\":\"" + status + "\"}");
	}

	// ids become file names: letters, digits, '-' and '_' only
	static bool IsId(string id)
	{
		return !string.IsNullOrEmpty(id) && Regex.IsMatch(id, "^[A-Za-z0-9_-]+$");
	}

	string SaveFile(string ctid)
	{
		return Path.Combine(dataDir, "saves", ctid + ".zip");
	}

	string FriendsFile(string ctid)
	{
		return Path.Combine(dataDir, "friends", ctid + ".json");
	}

	static readonly string[] FriendFields = { "ctid", "ctname", "floor", "ftype", "fcode", "tw", "fb" };

	// the friends of ctid as the game reads them
	string FriendList(string ctid)
	{
		string file = FriendsFile(ctid);
		JsonData list = new JsonData();
		list.SetJsonType(JsonType.Array);
		if (File.Exists(file))
		{
			foreach (JsonData entry in JsonMapper.ToObject(File.ReadAllText(file)))
			{
				JsonData friend = new JsonData();
				foreach (string field in FriendFields)
				{
					friend[field] = entry.ContainsKey(field) && entry[field] != null ? entry[field].ToString() : string.Empty;
				}
				list.Add(friend);
			}
		}
		return list.ToJson();
	}

	bool DeleteFriend(string owner, string friend)
	{
		string file = FriendsFile(owner);
		if (!File.Exists(file))
		{
			return false;
		}
		JsonData list = JsonMapper.ToObject(File.ReadAllText(file));
		JsonData kept = new JsonData();
		kept.SetJsonType(JsonType.Array);
		bool found = false;
		foreach (JsonData entry in list)
		{
			if (entry.ContainsKey("ctid") && entry["ctid"].ToString() == friend)
			{
				found = true;
			}
			else
			{
				kept.Add(entry);
			}
		}
		if (found)
		{
			File.WriteAllText(file, kept.ToJson());
		}
		return found;
	}

	string MinimumVersion()
	{
		string file = Path.Combine(dataDir, "settings.json");
		if (!File.Exists(file))
		{
			return null;
		}
		JsonData settings = JsonMapper.ToObject(File.ReadAllText(file));
		return settings.ContainsKey("version") ? settings["version"].ToString() : null;
	}

	static bool IsOlder(string version, string minimum)
	{
		if (minimum == null)
		{
			return false;
		}
		Version v, m;
		if (Version.TryParse(version ?? string.Empty, out v) && Version.TryParse(minimum, out m))
		{
			return v < m;
		}
		return string.CompareOrdinal(version ?? string.Empty, minimum) < 0;
	}

	bool IsBlocked(string ctid)
	{
		string file = Path.Combine(dataDir, "blocked.txt");
		return File.Exists(file) && File.ReadAllLines(file).Any(line => line.Trim() == ctid);
	}

	// multipart/form-data fields (name -> bytes)
	static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request)
	{
		var form = new Dictionary<string, byte[]>();
		byte[] body;
		using (var memory = new MemoryStream())
		{
			request.InputStream.CopyTo(memory);
			body = memory.ToArray();
		}
		Match match = Regex.Match(request.ContentType ?? string.Empty, "boundary=\"?([^\";]+)\"?");
		if (!match.Success)
		{
			return form;
		}
		byte[] boundary = Encoding.ASCII.GetBytes("--" + match.Groups[1].Value);
		byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
		int start = IndexOf(body, boundary, 0);
		while (start >= 0)
		{
			int partStart = start + boundary.Length + 2;
			int next = IndexOf(body, boundary, partStart);
			if (next < 0)
			{
				break;
			}
			int headersEnd = IndexOf(body, headerEnd, partStart);
			if (headersEnd > 0 && headersEnd < next)
			{
				string headers = Encoding.UTF8.GetString(body, partStart, headersEnd - partStart);
				Match name = Regex.Match(headers, ";\\s*name=\"?([^\";\r\n]+)\"?");
				int dataStart = headersEnd + 4;
				int dataEnd = next - 2; // CRLF before the boundary
				if (name.Success && dataEnd >= dataStart)
				{
					byte[] value = new byte[dataEnd - dataStart];
					Array.Copy(body, dataStart, value, 0, value.Length);
					form[name.Groups[1].Value] = value;
				}
			}
			start = next;
		}
		return form;
	}

	static int IndexOf(byte[] data, byte[] pattern, int from)
	{
		for (int i = from; i <= data.Length - pattern.Length; i++)
		{
			int j = 0;
			while (j < pattern.Length && data[i + j] == pattern[j])
			{
				j++;
			}
			if (j == pattern.Length)
			{
				return i;
			}
		}
		return -1;
	}
}
