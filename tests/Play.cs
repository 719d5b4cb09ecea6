// Test helpers: a fresh game started the way the host starts it, the host's commands, and a
// player who taps when the active rocket points at a cluster.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	/// <summary>
	/// A fresh engine and fresh game singletons, then the host's start; setup may set GameLogic's
	/// fields in the scene before it wakes, as the editor would.
	/// </summary>
	public static void Start(int seed = 1, Action<GameLogic> setup = null)
	{
		ResourcePool.Destroy();
		Engine.Reset();
		foreach (Type type in typeof(GameLogic).Assembly.GetTypes())
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly && (field.Name == "_instance" || typeof(Delegate).IsAssignableFrom(field.FieldType)))
					field.SetValue(null, null);
		UnityEngine.Random.InitState(seed);
		GameHost.Start();
		if (setup != null)
		{
			Engine.LoadScene(() => { Scene.Build(); setup(GameObject.Find("GameLogic").GetComponent<GameLogic>()); });
			Run("wait 0.016");
		}
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands)
			GameHost.Run(command);
	}

	public static GameLogic Logic { get { return UnityEngine.Object.FindObjectOfType<GameLogic>(); } }

	public static string State { get { return Logic.state; } }

	public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>Runs frames until the condition holds; false when it didn't within the time.</summary>
	public static bool Until(Func<bool> condition, float seconds = 20f)
	{
		for (float t = 0f; t < seconds; t += GameHost.FrameTime)
		{
			if (condition())
				return true;
			GameHost.Run("wait 0.016");
		}
		return condition();
	}

	/// <summary>Waits on the home screen until it takes clicks.</summary>
	public static ScreenHome AtHome()
	{
		Assert.True(Until(() => State == "GameBootState" && Find<ScreenHome>() != null && !Find<ScreenHome>().InTransition(), 15f), "no home screen");
		return Find<ScreenHome>();
	}

	/// <summary>From the home screen to play.</summary>
	public static void StartLevel()
	{
		AtHome();
		Run("click ScreenHome.ClickStart");
		Assert.True(Until(() => State == "GamePlayState"), "level did not start");
	}

	/// <summary>True when the active rocket, ready to go, points at a live cluster.</summary>
	public static bool Aimed()
	{
		Rocket rocket = Logic.activeRocket as Rocket;
		if (rocket == null || rocket.isReleased || !rocket.isInteractionEnabled || !rocket.GetComponent<Renderer>().isVisible)
			return false;
		Vector3 p = rocket.transform.position, dir = -rocket.transform.right;
		foreach (Cluster cluster in Logic.clusterList)
		{
			if (!cluster || cluster.isFinished || !cluster.gameObject.activeInHierarchy || !cluster.GetComponent<Collider2D>().enabled)
				continue;
			Vector3 to = cluster.transform.position - p;
			to.z = 0f;
			float ahead = Vector3.Dot(to, dir);
			if (ahead > 0f && (to - dir * ahead).magnitude < 0.02f)
				return true;
		}
		return false;
	}

	/// <summary>Taps when the active rocket is ready, with no cluster near it or its line ahead.</summary>
	public static void Miss()
	{
		Assert.True(Until(() =>
		{
			Rocket rocket = Logic.activeRocket as Rocket;
			if (rocket == null || rocket.isReleased || !rocket.isInteractionEnabled || !rocket.GetComponent<Renderer>().isVisible)
				return false;
			Vector3 p = rocket.transform.position, dir = -rocket.transform.right;
			foreach (Cluster cluster in Logic.clusterList)
			{
				Vector3 to = cluster.transform.position - p;
				to.z = 0f;
				float ahead = Vector3.Dot(to, dir);
				if (cluster && !cluster.isFinished && (ahead > 0f ? (to - dir * ahead).magnitude : to.magnitude) < 0.12f)
					return false;
			}
			return true;
		}), "no clear shot to miss with");
		Run("tap");
	}

	/// <summary>Waits until the active rocket is aimed, then taps.</summary>
	public static void TapWhenAimed(float seconds = 20f)
	{
		Assert.True(Until(Aimed, seconds), "no rocket came to aim at a cluster");
		Run("tap");
	}

	/// <summary>Plays the level as a good player, until the state leaves play.</summary>
	public static void WinLevel()
	{
		Assert.True(Until(() =>
		{
			if (Aimed())
				Run("tap");
			return State != "GamePlayState";
		}, 120f), "level not finished");
	}

	/// <summary>What the game prints while action runs.</summary>
	public static string Output(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter text = new StringWriter();
		Console.SetOut(text);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(old);
		}
		return text.ToString();
	}
}
