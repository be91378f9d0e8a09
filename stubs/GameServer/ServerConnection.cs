// Stand-in for the game's server connection (the server is not reachable from this machine): every
// request fails as without a connection. The failure is logged when the request is made and reaches
// the caller's callback on the next frame, as a request's answer would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
	public class ServerConnection : MonoBehaviour
	{
		private static ServerConnection _instance;

		private readonly List<Action> _answers = new List<Action>();

		/// <summary>
		/// Logs that the request failed and runs its failure answer on the next frame.
		/// </summary>
		public static void Fail(string request, Action answer)
		{
			Debug.LogWarning("GameServer: " + request + " failed: no connection");

			if (!_instance)
			{
				GameObject go = new GameObject("ServerConnection");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ServerConnection>();
			}
			_instance._answers.Add(answer);
		}

		private void Update()
		{
			List<Action> answers = new List<Action>(_answers);
			_answers.Clear();
			foreach (Action answer in answers)
			{
				answer();
			}
		}
	}
}
