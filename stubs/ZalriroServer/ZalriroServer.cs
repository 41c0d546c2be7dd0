// Stand-in for the Zalriro game server: it answers the game's config (ads timing, promo) from the plain values below and keeps the push tokens it is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Zalriro.Server
{
	public class ServerConfig
	{
		public float AdsMin;
		public float AdsMax;
		public int AdsMinLevel;
		public int Promo;
	}

	public static class ZalriroServer
	{
		// Minutes of play before an ad may show, and before one must; the first level number that shows ads; the promo in percent.
		public static float AdsMin = 5f;
		public static float AdsMax = 8f;
		public static int AdsMinLevel = 15;
		public static int Promo = 0;

		public static readonly List<string> Tokens = new List<string>();

		public static ServerConfig GetConfig()
		{
			return new ServerConfig { AdsMin = AdsMin, AdsMax = AdsMax, AdsMinLevel = AdsMinLevel, Promo = Promo };
		}

		public static void SendToken(string token)
		{
			if (!Tokens.Contains(token))
			{
				Tokens.Add(token);
			}
			Debug.Log("ZalriroServer: push token " + token);
		}
	}
}
