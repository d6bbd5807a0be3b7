// Stand-in for Unity's WWW and WWWForm: a form posted with .NET's HttpClient; the caller polls
// isDone each frame, then reads error or bytes.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	public class WWW
	{
		private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Task m_task;
		private string m_error;
		private byte[] m_bytes = new byte[0];

		public WWW(string url, WWWForm form)
		{
			m_task = post(url, form);
		}

		private async Task post(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = await s_client.PostAsync(url, new FormUrlEncodedContent(form.m_fields));
				m_bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode)
					m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
		}

		public bool isDone { get { return m_task.IsCompleted; } }

		/// <summary>Null when the request succeeded.</summary>
		public string error { get { return isDone ? m_error : null; } }

		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
	}
}
