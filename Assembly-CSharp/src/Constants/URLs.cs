using System;

namespace Constants
{
	/// <summary>
	/// Addresses of the game's server, all under the GAME_SERVER_URL setting.
	/// </summary>
	public class URLs
	{
		static string Base {
			get {
				string url = Environment.GetEnvironmentVariable( "GAME_SERVER_URL" );
				if( string.IsNullOrEmpty( url ) ) {
					url = "http://127.0.0.1:8765/";
				}
				return url.EndsWith( "/" ) ? url : url + "/";
			}
		}

		// POST ctid, data (the save zip)
		public static string user_file_save_url { get { return Base + "save"; } }

		// + ctid
		public static string friend_list_url { get { return Base + "friends?ctid="; } }

		// + friend ctid + "&from_ctid=" + own ctid
		public static string friend_delete_url { get { return Base + "delete?ctid="; } }

		// + friend ctid + "&version=" + app version
		public static string visit_friend_url { get { return Base + "visit?ctid="; } }
	}
}
