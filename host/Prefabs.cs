// The host example, standing in for Unity's prefabs in Resources: the recipes that
// Resources.Load / Instantiate build clusters, rockets, explosions and trails from. Sizes are in
// pixels: these objects are placed under a 1/640 level block.
using UnityEngine;

public static class Prefabs
{
	/// <summary>
	/// Collider radius in pixels, indexed by cluster size. Only sizes 0 to 3 have an entry.
	/// </summary>
	static readonly float[] clusterRadius = { 30f, 36f, 42f, 50f };

	public static void Register()
	{
		for (int i = 0; i < 4; i++)
		{
			// Copied into a loop-local so that each lambda captures its own size rather than the
			// shared loop variable.
			int size = i;
			Engine.RegisterPrefab("Cluster " + size, () => NewCluster(size));
		}
		Engine.RegisterPrefab("Rocket", () => NewRocket("Rocket", Rocket.typeRocketDefault.Normal));
		Engine.RegisterPrefab("Rocket Double", () => NewRocket("Rocket Double", Rocket.typeRocketDefault.Double));
		Engine.RegisterPrefab("Rocket Tripple", () => NewRocket("Rocket Tripple", Rocket.typeRocketDefault.Tripple));
		for (int i = 1; i <= 3; i++)
		{
			int n = i;
			Engine.RegisterPrefab("Cluster Explosion " + n, () => Explosion("Cluster Explosion " + n, n));
		}
		Engine.RegisterPrefab("Rocket Trail", Trail);
	}

	static GameObject NewCluster(int size)
	{
		GameObject go = new GameObject("Cluster " + size);
		go.tag = "Cluster";
		go.AddComponent<Cluster>();
		go.AddComponent<CircleCollider2D>().radius = clusterRadius[size];

		for (int v = 1; v <= 2; v++)
		{
			Transform variant = Scene.New("Variant " + v, go.transform).transform;
			// Dot counts run from 3 to 5. Size 0 gives 4 and 5 dots for variants 1 and 2; size 2
			// gives 3 and 4.
			int dots = 3 + (size + v) % 3;
			for (int i = 0; i < dots; i++)
			{
				GameObject dot = Scene.New("Dot " + (i + 1), variant);
				float angle = i * Mathf.PI * 2f / dots;
				// Dots are spaced evenly on a ring at half the collider radius, which is 15 px for
				// size 0.
				dot.transform.localPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * clusterRadius[size] * 0.5f;
				dot.AddComponent<UISprite>();
				dot.AddComponent<ClusterDot>();
			}
		}
		return go;
	}

	static GameObject NewRocket(string name, Rocket.typeRocketDefault type)
	{
		GameObject go = new GameObject(name);
		// Double and triple rockets get RocketMultiple, which is stored as a Rocket, so the fields
		// set below apply to every rocket type.
		Rocket rocket = type == Rocket.typeRocketDefault.Normal ? go.AddComponent<Rocket>() : go.AddComponent<RocketMultiple>();
		rocket._rocketType = type;
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(30f, 30f);
		go.AddComponent<Renderer>();

		rocket.shipActive = Scene.New("shipActive", go.transform);
		rocket.shipActiveSprite = rocket.shipActive.AddComponent<UISprite>();
		rocket.shipInactive = Scene.New("shipInactive", go.transform);
		rocket.shipInactiveSprite = rocket.shipInactive.AddComponent<UISprite>();
		rocket.shipRing = Scene.New("shipRing", go.transform);
		return go;
	}

	// Also the scene's "Complete explosion" bursts.
	public static GameObject Explosion(string name, int n)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ClusterExplosion>();
		ParticleSystem burst = go.AddComponent<ParticleSystem>();
		// Burst size grows with n: 0.04, 0.08 and 0.12 for explosions 1 to 3.
		burst.startSize = 0.04f * n;
		burst.startSpeed = 0.5f;
		ParticleSystem sparks = Scene.Add<ParticleSystem>("sparks", go.transform);
		sparks.startSize = 0.02f;
		sparks.startSpeed = 1f;
		return go;
	}

	static GameObject Trail()
	{
		GameObject go = new GameObject("Rocket Trail");
		go.AddComponent<RocketTrail>();
		go.AddComponent<ParticleSystem>();
		Scene.Add<ParticleSystem>("smoke", go.transform);
		return go;
	}
}
