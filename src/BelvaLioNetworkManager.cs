using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Sends the game's requests to the server one after another, as a form with the game's id, the
/// server version, the action and a salted checksum, and hands each answer to the object that asked.
/// </summary>
public class BelvaLioNetworkManager : BaseManager<BelvaLioNetworkManager>
{
	/// <summary>
	/// Answer status bytes: the request was answered, refused, or the device is not known.
	/// </summary>
	private const byte ANSWER_OK = 0;
	private const byte ANSWER_AUTHERROR = 2;

	public class NetworkResult
	{
		public string Action;
		public MemoryStream ms;
	}

	private class Request
	{
		public string action;
		public Dictionary<string, string> parameters;
		public GameObject answerTo;
		public WWW www;
	}

	private List<Request> m_requests = new List<Request>();

	/// <summary>
	/// The environment variable GAME_SERVER_ADDRESS points the game at another server.
	/// </summary>
	private string ServerAddress
	{
		get
		{
			string address = Environment.GetEnvironmentVariable("GAME_SERVER_ADDRESS");
			return string.IsNullOrEmpty(address) ? CGlobals.SERVER_ADDRESS : address;
		}
	}

	/// <summary>
	/// answerTo may be null when nobody waits for the answer.
	/// </summary>
	public void addRequest(string action, Dictionary<string, string> parameters, GameObject answerTo)
	{
		Request request = new Request();
		request.action = action;
		request.parameters = parameters;
		request.answerTo = answerTo;
		m_requests.Add(request);
	}

	public override void OnUpdate()
	{
		if (m_requests.Count == 0)
		{
			return;
		}

		Request request = m_requests[0];
		if (request.www == null)
		{
			request.www = send(request);
		}
		if (!request.www.isDone)
		{
			return;
		}

		m_requests.RemoveAt(0);
		answer(request);
	}

	private WWW send(Request request)
	{
		WWWForm form = new WWWForm();
		string checksum = string.Empty;
		addField(form, ref checksum, "gid", CGlobals.GAME_ID);
		addField(form, ref checksum, "ver", CGlobals.SERVER_VERSION);
		addField(form, ref checksum, "act", request.action);
		foreach (KeyValuePair<string, string> parameter in request.parameters)
		{
			addField(form, ref checksum, parameter.Key, parameter.Value);
		}
		form.AddField("chk", CUtils.CreateMD5(checksum + CGlobals.GAME_SERVER_SALT));

		if (CGlobals.NETWORK_MANAGER_DEBUG)
		{
			CDebug.Log("Request " + request.action + ": " + checksum, "Network");
		}
		return new WWW(ServerAddress, form);
	}

	private void addField(WWWForm form, ref string checksum, string key, string value)
	{
		form.AddField(key, value);
		checksum += key + "=" + value + "&";
	}

	private void answer(Request request)
	{
		NetworkResult result = new NetworkResult();
		result.Action = request.action;
		result.ms = new MemoryStream(request.www.bytes);

		string method = CGlobals.REQUEST_ERROR_METHOD;
		if (request.www.error == null && result.ms.Length > 0)
		{
			byte status = CUtils.ReadFromStreamByte(result.ms);
			if (status == ANSWER_OK)
			{
				method = CGlobals.REQUEST_ANSWER_METHOD;
			}
			else if (status == ANSWER_AUTHERROR)
			{
				method = CGlobals.REQUEST_AUTHERROR_METHOD;
			}
		}

		if (CGlobals.NETWORK_MANAGER_DEBUG)
		{
			CDebug.Log("Answer " + request.action + ": " + method + " " + (request.www.error ?? CUtils.convertStreamToString(result.ms)), "Network");
		}

		if (request.answerTo != null)
		{
			request.answerTo.SendMessage(method, result, SendMessageOptions.DontRequireReceiver);
		}
	}
}
