// Stand-in of Unity's WWW and WWWForm (a real HTTP POST of the form's fields) and of the Android
// plugin bridge, which prints each call and answers with the type's default value (the sign-in
// service answers that the user is signed in when signedIn is set).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// <summary>A frame of the stand-in waits for the requests in flight, so that they take no game time.</summary>
	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly List<Task> s_inFlight = new List<Task>();
		readonly Task<string> task;
		string m_error;

		public WWW(string url, WWWForm form)
		{
			task = Post(url, new FormUrlEncodedContent(form.fields));
			lock (s_inFlight) s_inFlight.Add(task);
		}

		internal static void WaitForRequests()
		{
			Task[] tasks;
			lock (s_inFlight) { tasks = s_inFlight.ToArray(); s_inFlight.Clear(); }
			Task.WaitAll(tasks);
		}

		async Task<string> Post(string url, HttpContent content)
		{
			try
			{
				var response = await s_client.PostAsync(url, content).ConfigureAwait(false);
				string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				return body;
			}
			catch (Exception e)
			{
				m_error = e.Message;
				return "";
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return isDone ? task.Result : ""; } }
		public string error { get { return isDone ? m_error : null; } }
	}

	public class AndroidJavaObject
	{
		protected string className;
		/// <summary>Whether the user is signed in to the game service; set by the Player.</summary>
		public static bool signedIn;

		/// <summary>Prints the call, once when it repeats the line printed just before.</summary>
		public void CallStatic(string methodName, params object[] args)
		{
			string line = "Plugin: " + className + "." + methodName + "(" + string.Join(", ", args) + ")";
			if (line != Engine.lastLine) Engine.log(line);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			CallStatic(methodName, args);
			return methodName == "isUserLoggedIn" && signedIn ? (T)(object)true : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { this.className = className; }
	}
}
