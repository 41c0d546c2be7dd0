using System;
using Lib.GameEngine.States;
using Zalriro.Server;

namespace Zalriro.GameLogic
{
	public class ConfigReceivedEventArgs : EventArgs
	{
		public float AdsMin { get; private set; }
		public float AdsMax { get; private set; }
		public int AdsMinLevel { get; private set; }
		public int Promo { get; private set; }

		public ConfigReceivedEventArgs(float adsMin, float adsMax, int adsMinLevel, int promo)
		{
			AdsMin = adsMin;
			AdsMax = adsMax;
			AdsMinLevel = adsMinLevel;
			Promo = promo;
		}
	}

	// The game's client of its server: asks for the config in each scene, once every listener has subscribed, and hands on the push token.
	public class GLNetwork : GameBehaviour
	{
		public static GLNetwork instance;

		public event EventHandler<ConfigReceivedEventArgs> ConfigReceived;

		internal void Awake()
		{
			if (instance != null && instance != this)
			{
				DestroyImmediate(this);
				return;
			}
			instance = this;
		}

		internal override void VStart()
		{
			base.VStart();
			ServerConfig config = ZalriroServer.GetConfig();
			if (ConfigReceived != null)
			{
				ConfigReceived(this, new ConfigReceivedEventArgs(config.AdsMin, config.AdsMax, config.AdsMinLevel, config.Promo));
			}
		}

		public void SendToken(string token)
		{
			ZalriroServer.SendToken(token);
		}
	}
}
