// The start: plays the engine's part for the game's Startup and no more. It starts the game server
// stand-in, points the game at it, creates the object that holds Startup, and runs frames for a few
// seconds; the game logs what it does. Scenes are Unity assets this project does not hold, so the
// run shows Startup queueing MainCamera, Background and Loading.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		GameServer server = GameServer.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_ADDRESS", server.Address);
		Console.WriteLine("Game server stand-in at " + server.Address);

		new GameObject("Startup").AddComponent<Startup>();

		for (int frame = 0; frame < 180; frame++)
		{
			EngineHost.RunFrame(1f / 60f);
			Thread.Sleep(16);
		}

		Console.WriteLine("Levels requested: " + string.Join(", ", EngineHost.LoadedLevels));
		server.Stop();
	}
}
