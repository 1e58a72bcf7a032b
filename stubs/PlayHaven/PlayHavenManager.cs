// Stand-in for the PlayHaven ads plugin: no content is shown, each request is only logged.
using UnityEngine;

public class PlayHavenManager : MonoBehaviour
{
	public delegate void CancelRequestHandler(int requestId);

	public event CancelRequestHandler OnErrorCancelRequest;

	public string token;
	public string secret;
	public string tokenAndroid;
	public string secretAndroid;

	int _lastRequestId;

	public int ContentRequest(string placement)
	{
		_lastRequestId++;
		Debug.Log("PlayHavenManager.ContentRequest(" + placement + ") = " + _lastRequestId);
		return _lastRequestId;
	}

	public int ContentPreloadRequest(string placement)
	{
		_lastRequestId++;
		Debug.Log("PlayHavenManager.ContentPreloadRequest(" + placement + ") = " + _lastRequestId);
		return _lastRequestId;
	}
}
