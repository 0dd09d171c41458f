// Stand-in for Unity's WWW and WWWForm: a real HTTP request through HttpClient.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task request;

		public string error { get; private set; }
		public string text { get; private set; } = "";

		public WWW(string url, WWWForm form) { request = Send(url, form); }

		async Task Send(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = await client.PostAsync(url, form.content).ConfigureAwait(false);
				text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		/// <summary>
		/// Blocks the caller until the request ends; Unity's WWW has no such call and is polled
		/// through isDone.
		/// </summary>
		internal void Wait() { request.Wait(); }
	}

	public class WWWForm
	{
		internal MultipartFormDataContent content = new MultipartFormDataContent();

		public void AddField(string fieldName, string value) { content.Add(new StringContent(value ?? ""), fieldName); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { content.Add(new ByteArrayContent(contents), fieldName, fieldName); }
	}
}
