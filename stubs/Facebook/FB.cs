// Stand-in for the Facebook SDK for Unity (FB): sign-in of one local player and a small Graph API
// with the game's scoreboard (the player's posted score and three friends' rows). Every answer
// comes on a later frame.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		const string PlayerId = "100000000000001";
		const string PlayerName = "Local Player";
		const string PlayerGender = "female";

		// The stand-in server's friends: name, id, score.
		static readonly object[][] friendRows =
		{
			new object[] { "Anna Berg", "100000000000002", 12 },
			new object[] { "Erik Lund", "100000000000003", 40 },
			new object[] { "Sara Holm", "100000000000004", 1025 },
		};

		static int? playerScore;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			// The onHideUnity callback is ignored in this stub. The SDK calls it when Facebook's
			// own interface hides or shows the game.
			Engine.Later(() =>
			{
				IsInitialized = true;
				if (onInitComplete != null)
					onInitComplete();
			});
		}

		/// <summary>
		/// This stub does nothing here, unlike the SDK's ActivateApp, which logs an app activation
		/// event for the app.
		/// </summary>
		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			logIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			logIn(permissions, callback);
		}

		static void logIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var asked = new List<string>(permissions);
			// Login here always succeeds with every asked permission and shows no dialog. The SDK
			// opens Facebook's login dialog, where the player may cancel or decline permissions.
			Engine.Later(() =>
			{
				var granted = new List<string>();
				if (AccessToken.CurrentAccessToken != null)
					granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
				foreach (string perm in asked)
				{
					if (!granted.Contains(perm))
						granted.Add(perm);
				}
				AccessToken.CurrentAccessToken = new AccessToken(granted);
				IsLoggedIn = true;

				var answer = new Dictionary<string, object>
				{
					{ "user_id", PlayerId },
					{ "granted_permissions", new List<object>(granted) },
				};
				if (callback != null)
					callback(Result.Success(answer));
			});
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			var form = formData == null ? null : new Dictionary<string, string>(formData);
			Engine.Later(() =>
			{
				Result result = answer(query, method, form);
				if (callback != null)
					callback(result);
			});
		}

		static Result answer(string query, HttpMethod method, Dictionary<string, string> form)
		{
			if (!IsLoggedIn)
				return Result.Failure("An active access token must be used to query information about the current user.");

			string path = query;
			string fields = null;
			int q = query.IndexOf('?');
			if (q >= 0)
			{
				path = query.Substring(0, q);
				foreach (string param in query.Substring(q + 1).Split('&'))
				{
					if (param.StartsWith("fields="))
						fields = param.Substring("fields=".Length);
				}
			}
			string[] parts = path.Trim('/').Split('/');

			if (method == HttpMethod.GET && parts.Length == 1 && parts[0] == "me")
				return Result.Success(me(fields ?? "id,name"));

			if (parts.Length == 2 && parts[1] == "scores")
			{
				if (method == HttpMethod.GET && parts[0] != "me")
					return Result.Success(scoreboard());

				int score;
				if (method == HttpMethod.POST && parts[0] == "me" && form != null && form.ContainsKey("score") && int.TryParse(form["score"], out score))
				{
					playerScore = score;
					return Result.Success(new Dictionary<string, object> { { "success", true } });
				}
			}

			if (method == HttpMethod.POST && path == "/me/achievements" && form != null && form.ContainsKey("achievement"))
				return Result.Success(new Dictionary<string, object> { { "success", true } });

			return Result.Failure("Unsupported request: " + method + " " + query);
		}

		static Dictionary<string, object> me(string fields)
		{
			var answer = new Dictionary<string, object>();
			foreach (string field in fields.Split(','))
			{
				switch (field)
				{
					case "id":
						answer["id"] = PlayerId;
						break;
					case "name":
						answer["name"] = PlayerName;
						break;
					case "gender":
						answer["gender"] = PlayerGender;
						break;
				}
			}
			return answer;
		}

		static Dictionary<string, object> scoreboard()
		{
			var rows = new List<object[]>(friendRows);
			if (playerScore.HasValue)
				rows.Add(new object[] { PlayerName, PlayerId, playerScore.Value });
			rows.Sort((a, b) => ((int)b[2]).CompareTo((int)a[2]));

			var data = new List<object>();
			foreach (object[] row in rows)
			{
				data.Add(new Dictionary<string, object>
				{
					{ "score", row[2] },
					{ "user", new Dictionary<string, object> { { "name", row[0] }, { "id", row[1] } } },
				});
			}
			return new Dictionary<string, object> { { "data", data } };
		}

		internal static void Reset()
		{
			IsInitialized = false;
			IsLoggedIn = false;
			playerScore = null;
		}
	}
}
