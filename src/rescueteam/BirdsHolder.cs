using App.Settings;
using ni.animation;
using ni.animation.mesh;
using ni.camera;
using ni.game.based;
using ni.utils.math;
using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace rescueteam
{
	/// <summary>
	/// Birds of a kind that fly over the level while it is active: now and then (a random wait
	/// between the two delays, in ms) one crosses the screen from left to right, at its depth, at
	/// the speed (units per ms) and a random size between the two scales.
	/// </summary>
	public class BirdsHolder
	{
		private Str myAnimator;
		private Str mySequence;
		private float myZ;
		private int myMinDelay;
		private int myMaxDelay;
		private float mySpeed;
		private float myMinScale;
		private float myMaxScale;
		private ScheduledJob myJob;
		private MeshAnimator myBird;

		public void setup(Str animator, Str sequence, float z, int minDelay, int maxDelay, float speed, float minScale, float maxScale)
		{
			myAnimator = animator;
			mySequence = sequence;
			myZ = z;
			myMinDelay = minDelay;
			myMaxDelay = maxDelay;
			mySpeed = speed;
			myMinScale = minScale;
			myMaxScale = maxScale;
		}

		public void activate()
		{
			deactivate();
			scheduleNext();
		}

		public void deactivate()
		{
			GameContext.jobScheduler.cancel(myJob);
			myJob = null;
			if (myBird != null && myBird.isAlive())
				myBird.destroy();
			myBird = null;
		}

		private void scheduleNext()
		{
			myJob = GameContext.jobScheduler.schedule(NIMathUtils.randomNormal(myMinDelay, myMaxDelay), fly, "BirdFlight");
		}

		private void fly()
		{
			myBird = (MeshAnimator)AnimatorRegistry.createFromResource(myAnimator, false);
			myBird.setSequence(mySequence);
			float scale = NIMathUtils.randomNormal(myMinScale, myMaxScale);
			myBird.transform.localScale = new Vector3(scale, scale, 1f);
			float fromX = CameraUtils.getMinX() - 2f;
			float toX = CameraUtils.getMaxX() + 2f;
			float y = NIMathUtils.randomNormal(0f, CameraUtils.getRightTopPoint().y);
			myBird.transform.position = new Vector3(fromX, y, myZ);
			MeshAnimator bird = myBird;
			Tween flight = new c.NumberTween((toX - fromX) / mySpeed / 1000f, fromX, toX, EasingFunctions.linear, value =>
			{
				if (bird.isAlive())
					bird.transform.position = new Vector3((float)value, y, myZ);
			}, false);
			flight.addCompletedHandler(() =>
			{
				if (bird.isAlive())
					bird.destroy();
				scheduleNext();
			});
			flight.start();
		}
	}
}
