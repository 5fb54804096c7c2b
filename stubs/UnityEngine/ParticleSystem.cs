// Stand-in for the Unity engine: a particle system keeps whether it plays and loops; it draws nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			private readonly ParticleSystem mySystem;

			internal MainModule(ParticleSystem system)
			{
				mySystem = system;
			}

			public bool loop
			{
				get { return mySystem.myLoop; }
				set { mySystem.myLoop = value; }
			}
		}

		private bool myLoop = true;
		private bool myIsPlaying;

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public bool isPlaying
		{
			get { return myIsPlaying; }
		}

		public void Play()
		{
			myIsPlaying = true;
		}

		public void Stop()
		{
			myIsPlaying = false;
		}
	}
}
