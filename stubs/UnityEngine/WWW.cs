// Stand-in for the Unity engine: WWW and WWWForm. file:// reads the file at once; http:// runs a
// real request in the background (GET, or multipart POST with a form).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}
	}

	public class WWW
	{
		/// <summary>
		/// In this stub a request gives up after ten seconds, and its error becomes "Request
		/// timeout". Unity's WWW sets no time limit of its own.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly string urlValue;
		internal readonly Task task;
		volatile bool doneValue;
		string errorValue;
		byte[] bytesValue = new byte[0];

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			urlValue = url;
			if( url.StartsWith("file://") ) {
				// "file:///" + an absolute path gives four slashes, which Unity takes too
				string path = Uri.UnescapeDataString(url.Substring(7)).TrimStart('/');
				if( !(path.Length > 1 && path[1] == ':') ) path = "/" + path;
				try {
					bytesValue = File.ReadAllBytes(path);
				} catch( Exception e ) {
					errorValue = "Couldn't open file " + path + ": " + e.Message;
				}
				doneValue = true;
				task = Task.CompletedTask;
			} else {
				task = Task.Run(() => Request(form));
			}
		}

		async Task Request(WWWForm form)
		{
			try {
				HttpResponseMessage r;
				if( form == null ) {
					r = await client.GetAsync(urlValue);
				} else {
					var content = new MultipartFormDataContent();
					foreach( var f in form.fields ) content.Add(new StringContent(f.Value), f.Key);
					foreach( var f in form.files ) {
						var part = new ByteArrayContent(f.Item2);
						part.Headers.ContentType = MediaTypeHeaderValue.Parse(f.Item4);
						content.Add(part, f.Item1, f.Item3);
					}
					r = await client.PostAsync(urlValue, content);
				}
				bytesValue = await r.Content.ReadAsByteArrayAsync();
				if( (int)r.StatusCode >= 400 ) errorValue = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch( Exception e ) {
				errorValue = e is TaskCanceledException ? "Request timeout" : e.Message;
			}
			doneValue = true;
		}

		/// Frames run much faster than the network: a coroutine waiting on a request blocks the frame until it is answered.
		internal void WaitDone()
		{
			if( !doneValue ) task.Wait();
		}

		public bool isDone { get { return doneValue; } }
		public string error { get { return doneValue ? errorValue : null; } }
		public byte[] bytes { get { return doneValue ? bytesValue : new byte[0]; } }
		public int size { get { return bytes.Length; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
	}
}
