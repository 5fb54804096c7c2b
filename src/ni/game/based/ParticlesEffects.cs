using App.Settings;
using e;
using ni.utils.str;

namespace ni.game.based
{
	/// <summary>
	/// Makes the game's particle effects.
	/// </summary>
	public static class ParticlesEffects
	{
		/// <summary>A looping, playing weather effect: falling particles of the animator's sequence.</summary>
		private static ParticlesObject weather(string name, Str animator, Str sequence, float startSizeX, float startSizeY, float angle, float intensity, float speed)
		{
			ParticlesObject particles = create(name, animator, sequence);
			particles.startSizeX = startSizeX;
			particles.startSizeY = startSizeY;
			particles.angle = angle;
			particles.intensity = intensity;
			particles.speed = speed;
			particles.loop = true;
			particles.play();
			return particles;
		}

		private static ParticlesObject create(string name, Str animator, Str sequence)
		{
			ParticlesObject particles = BaseObject.createObject<ParticlesObject>();
			particles.name = name;
			particles.animator = animator;
			particles.sequence = sequence;
			particles.getEntity().add(GameContext.engine.getComponentKey<TweenComponent>());
			return particles;
		}

		public static ParticlesObject rain(Str animator, Str sequence, float startSizeX, float startSizeY, float angle, float intensity, float speed)
		{
			return weather("rain", animator, sequence, startSizeX, startSizeY, angle, intensity, speed);
		}

		public static ParticlesObject snow(Str animator, Str sequence, float startSizeX, float startSizeY, float angle, float intensity, float speed)
		{
			return weather("snow", animator, sequence, startSizeX, startSizeY, angle, intensity, speed);
		}

		/// <summary>A spray of particles of the animator's sequence going up once it is played (a harvest, a finished work).</summary>
		public static ParticlesObject upwardSpray(Str animator, Str sequence)
		{
			ParticlesObject particles = create("upwardSpray", animator, sequence);
			// Upward is the way opposite to the weather's fall.
			particles.angle = 180f;
			return particles;
		}

		/// <summary>A single lightning flash, shown each time it is played.</summary>
		public static ParticlesObject autoLightning(Str animator, Str sequence)
		{
			return create("lightning", animator, sequence);
		}
	}
}
