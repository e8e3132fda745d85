// Plain stand-in for the Twitter and Facebook sign-in plug-ins (Android). A log-in succeeds at once
// and is kept, as the plug-ins keep it on the device, in the file "sns_session" of the app's data
// folder (GAME_DATA_PATH, default ./savedata). The followers and friends handed out after log-in
// come from the JSON file named by SOCIAL_FRIENDS_FILE:
//   {"twitter":[{"id":"...","name":"..."}, ...], "facebook":[{"id":"...","name":"..."}, ...]}
// No file named means no friends; a file that cannot be read is a failed request (null).
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

static class SocialSession
{
	static string SessionFile
	{
		get
		{
			string dir = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
			if (string.IsNullOrEmpty(dir))
			{
				dir = "./savedata";
			}
			return Path.Combine(dir, "sns_session");
		}
	}

	public static bool Has(string network)
	{
		return File.Exists(SessionFile) && Array.IndexOf(File.ReadAllLines(SessionFile), network) >= 0;
	}

	public static void Add(string network)
	{
		if (Has(network))
		{
			return;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(SessionFile));
		File.AppendAllText(SessionFile, network + "\n");
	}

	// id -> name in file order; null when the file cannot be read
	public static Dictionary<string, string> Friends(string network)
	{
		var friends = new Dictionary<string, string>();
		string file = Environment.GetEnvironmentVariable("SOCIAL_FRIENDS_FILE");
		if (string.IsNullOrEmpty(file))
		{
			return friends;
		}
		try
		{
			JsonData root = JsonMapper.ToObject(File.ReadAllText(file));
			if (root.IsObject && root.ContainsKey(network))
			{
				foreach (JsonData friend in root[network])
				{
					friends[friend["id"].ToString()] = friend["name"].ToString();
				}
			}
		}
		catch (Exception)
		{
			return null;
		}
		return friends;
	}
}

public static class TwitterAndroid
{
	public static bool isLoggedIn()
	{
		return SocialSession.Has("twitter");
	}

	public static void showLoginDialog()
	{
		SocialSession.Add("twitter");
	}

	// followers of the logged-in user; null when not logged in or the request fails
	public static Dictionary<string, string> getFollowers()
	{
		return isLoggedIn() ? SocialSession.Friends("twitter") : null;
	}
}

public static class FacebookAndroid
{
	public static bool isSessionValid()
	{
		return SocialSession.Has("facebook");
	}

	public static void login()
	{
		SocialSession.Add("facebook");
	}

	// friends of the logged-in user; null when not logged in or the request fails
	public static Dictionary<string, string> getFriends()
	{
		return isSessionValid() ? SocialSession.Friends("facebook") : null;
	}
}
