using System.Collections.Generic;
using a;
using Behaviours;
using ni.game.based;
using ni.utils.str;

namespace LevelEditing
{
	/// <summary>
	/// The particle effects an entity keeps by name, to play them again.
	/// </summary>
	public class ParticleHolder : ComponentKey
	{
		public static readonly int TypeId = ComponentTypeKey.forType(typeof(ParticleHolder)).getId();
		private readonly Dictionary<Str, ParticlesObject> myParticles = new Dictionary<Str, ParticlesObject>();

		/// <summary>The kept effect of the name, or null.</summary>
		public ParticlesObject get(Str name)
		{
			ParticlesObject particles;
			return myParticles.TryGetValue(name, out particles) ? particles : null;
		}

		/// <summary>Keeps the effect under the name.</summary>
		public void set(Str name, ParticlesObject particles)
		{
			myParticles[name] = particles;
		}

		public override void Reset()
		{
			myParticles.Clear();
		}
	}
}
