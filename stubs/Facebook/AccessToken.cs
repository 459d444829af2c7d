// Stand-in for the Facebook SDK's access token: the one the test user's sign-in made, kept as the device
// keeps it from one launch to the next, in the player's data folder (Application.persistentDataPath).
using System;
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
	public class AccessToken
	{
		public AccessToken(string tokenString, string userId, DateTime expirationTime)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
		}

		public static AccessToken CurrentAccessToken
		{
			get
			{
				string path = TokenPath();
				if (!File.Exists(path))
					return null;
				string[] lines = File.ReadAllLines(path);
				return new AccessToken(lines[0], lines[1], new DateTime(long.Parse(lines[2]), DateTimeKind.Utc));
			}
			internal set
			{
				string path = TokenPath();
				if (value == null)
				{
					if (File.Exists(path))
						File.Delete(path);
					return;
				}
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllLines(path, new[] { value.TokenString, value.UserId, value.ExpirationTime.Ticks.ToString() });
			}
		}

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }

		private static string TokenPath()
		{
			return Path.Combine(Application.persistentDataPath, "facebook-token.txt");
		}
	}
}
