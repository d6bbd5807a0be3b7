/*
 * Checks that TrackingManager writes analytics events only after its first frame, and that the
 * server receives error logs and a finished room's play result. Receiver catches, by message name,
 * the answers the network manager sends back for each request, and the test checks their order,
 * including an error once the server is stopped.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TrackingTests : RoomTest
{
	[Fact]
	public void EventsGoToAnalyticsOnceStartedAndLogsGoToTheServer()
	{
		StringWriter log = KeepLog();
		TrackingManager tracking = BaseManager<TrackingManager>.Instance;
		// This event is sent before any frame has run and never reaches the analytics log.
		tracking.Tracking_SendEvent("Test", "Early", "label", 1);
		Frames(1);
		tracking.Tracking_SendEvent("Test", "Started", "label", 2);
		tracking.Tracking_SendScene("Title");
		Assert.DoesNotContain("Analytics: event Test/Early", log.ToString());
		Assert.Contains("Analytics: event Test/Started/label = 2", log.ToString());
		Assert.Contains("Analytics: view Title", log.ToString());

		CDebug.LogError("went wrong", "Test");
		// A finished room sends its play result.
		StartGame();
		Ingame("0-0");
		Play();
		Collect(2.5f, 3.5f);
		Finish();
		RunUntil(() => Server.Logs.Count == 2);
		string device = CGlobals.GetDeviceID();
		Assert.Equal("ld did=" + device + " cat=LogError dat=Test:went wrong", Server.Logs[0]);
		Assert.Equal("lg did=" + device + " wid=0 lid=0 mid=0 svd=1 itc=_NONE;_NONE;_NONE itu= itr=_NONE try=0 ctr=0 val=1 hva=1", Server.Logs[1]);
	}

	private class Receiver : MonoBehaviour
	{
		public readonly List<string> Calls = new List<string>();

		/// <summary>
		/// These private handlers are reached by message name. An answer records how many bytes are
		/// still unread in its stream.
		/// </summary>
		private void OnAnswerIntern(BelvaLioNetworkManager.NetworkResult result)
		{
			Calls.Add("answer " + result.Action + " " + (result.ms.Length - result.ms.Position));
		}

		private void OnAnswerErrorIntern(BelvaLioNetworkManager.NetworkResult result)
		{
			Calls.Add("error " + result.Action);
		}

		private void OnLoggedOut()
		{
			Calls.Add("logged out");
		}
	}

	[Fact]
	public void NetworkManagerHandsEachAnswerToItsHandlerInOrder()
	{
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		BelvaLioNetworkManager network = BaseManager<BelvaLioNetworkManager>.Instance;
		string[] actions = { "dr", "dr", "xx" };
		// The second request carries an empty device id, which produces the "logged out" call. The
		// "xx" action produces an error.
		string[] devices = { CGlobals.GetDeviceID(), string.Empty, CGlobals.GetDeviceID() };
		for (int i = 0; i < actions.Length; i++)
			network.addRequest(actions[i], new Dictionary<string, string> { { "did", devices[i] } }, receiver.gameObject);
		RunUntil(() => receiver.Calls.Count == 3);
		// With the server stopped, an otherwise valid dr request ends in "error dr".
		Server.Stop();
		network.addRequest("dr", new Dictionary<string, string> { { "did", devices[0] } }, receiver.gameObject);
		RunUntil(() => receiver.Calls.Count == 4);
		// 17 bytes: the dr payload left after the status byte.
		Assert.Equal(new[] { "answer dr 17", "logged out", "error xx", "error dr" }, receiver.Calls);
	}
}
