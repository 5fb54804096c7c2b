using System.Collections.Generic;
using a;
using ni.game.based;
using ni.utils.str;
using Synchronization;
using UnityEngine;

namespace ni.animation.mesh
{
	/// <summary>
	/// Plays an object's sequences frame by frame from the frame loop: each sequence loops, and at
	/// each end the end hook runs and a pending finalization is called back. A left click on its
	/// collider calls its click listeners. It keeps what it shows and draws nothing.
	/// </summary>
	public class MeshAnimator : BaseObject, IFinalizableAnimator
	{
		private AnimationTimings myInfo = new AnimationTimings();
		private Str myCurrentSequence;
		private int myFps;
		private float myFrame;
		private int myCameraIndex;
		private float myAlpha = 1f;
		private ActionCallback myFinalizationCallback;
		private ActionCallback myEndAnimationHook;
		private readonly List<ActionCallback> myLBClickListeners = new List<ActionCallback>();
		private readonly Dictionary<Str, int> myOutLengths = new Dictionary<Str, int>();
		private readonly Dictionary<Str, int> mySequenceFps = new Dictionary<Str, int>();

		/// <summary>Takes the animator's data and starts its default sequence.</summary>
		public void setInfo(AnimationTimings info)
		{
			myInfo = info;
			if (info.defaultSequence != null)
				setSequence(info.defaultSequence, SequenceSwitchType.Force);
		}

		public Str getDefaultSequence()
		{
			return myInfo.defaultSequence;
		}

		/// <summary>
		/// Starts the sequence from its first frame; Normal keeps a sequence already playing going on.
		/// A sequence the animator lacks throws NullArgumentException.
		/// </summary>
		public void setSequence(Str sequenceName, SequenceSwitchType switchType = SequenceSwitchType.Normal)
		{
			AnimationTimings.Sequence sequence;
			if (sequenceName == null || !myInfo.sequences.TryGetValue(sequenceName, out sequence))
				throw new NullArgumentException("no sequence " + sequenceName + " in " + name);
			if (sequenceName == myCurrentSequence && switchType == SequenceSwitchType.Normal)
				return;
			myCurrentSequence = sequenceName;
			if (!mySequenceFps.TryGetValue(sequenceName, out myFps))
				myFps = sequence.fps;
			myFrame = 0f;
		}

		/// <summary>Starts the sequence of the index (getSequenceName's order).</summary>
		public void setSequence(int index, SequenceSwitchType switchType)
		{
			setSequence(getSequenceName(index), switchType);
		}

		public Str getCurrentSequenceName(bool withCamera = false)
		{
			return myCurrentSequence;
		}

		public int getCurrentSequenceIndex()
		{
			int index = 0;
			foreach (Str sequenceName in myInfo.sequences.Keys)
			{
				if (sequenceName == myCurrentSequence)
					return index;
				index++;
			}
			return -1;
		}

		/// <summary>The name of the animator's sequence of the index (getCurrentSequenceIndex's order), or null.</summary>
		public Str getSequenceName(int index)
		{
			foreach (Str sequenceName in myInfo.sequences.Keys)
				if (index-- == 0)
					return sequenceName;
			return null;
		}

		public int getCurrentSequenceFPS()
		{
			return myFps;
		}

		public void setCurrentSequenceFPS(int fps)
		{
			myFps = fps;
		}

		/// <summary>Plays the sequence (the current one when null) at the frame rate from now on.</summary>
		public void setSequenceFPS(Str sequenceName, int fps)
		{
			if (sequenceName == null)
				sequenceName = myCurrentSequence;
			if (sequenceName == null)
				return;
			mySequenceFps[sequenceName] = fps;
			if (sequenceName == myCurrentSequence)
				myFps = fps;
		}

		/// <summary>Has the animator play from the frame loop (on again after it was stopped).</summary>
		public void registerForUpdates()
		{
			enabled = true;
		}

		/// <summary>The picture's left edge, with the entity's horizontal scale.</summary>
		public float getBoundsMinX(e.TransformDataComponent2 transform)
		{
			Bounds box = calculateFrameAABB();
			return System.Math.Min(box.min.x * transform.getScaleX(), box.max.x * transform.getScaleX());
		}

		/// <summary>The picture's right edge, with the entity's horizontal scale.</summary>
		public float getBoundsMaxX(e.TransformDataComponent2 transform)
		{
			Bounds box = calculateFrameAABB();
			return System.Math.Max(box.min.x * transform.getScaleX(), box.max.x * transform.getScaleX());
		}

		/// <summary>The world y of the top of the picture's frame, with the entity's vertical scale.</summary>
		public float getFrameTopY(e.TransformDataComponent2 transform)
		{
			Bounds box = calculateFrameAABB();
			return transform.y + System.Math.Max(box.min.y * transform.getScaleY(), box.max.y * transform.getScaleY());
		}

		/// <summary>The animator's shadow (its part "shadow"), or null.</summary>
		public BaseObject getShadow()
		{
			return getPart(str_shadow);
		}

		private static readonly Str str_shadow = Str.create("shadow");

		/// <summary>Goes to the frame of the current sequence.</summary>
		public void setFrame(int frame)
		{
			myFrame = frame;
		}

		public int getCameraIndex()
		{
			return myCameraIndex;
		}

		public void setCameraIndex(int cameraIndex)
		{
			myCameraIndex = cameraIndex;
		}

		public int getCamerasCount()
		{
			return myInfo.cameras;
		}

		public void setAlpha(float alpha)
		{
			myAlpha = alpha;
		}

		public override Vector2 getBoundsSize()
		{
			return new Vector2(myInfo.width, myInfo.height);
		}

		public void addLBClickListener(ActionCallback listener)
		{
			myLBClickListeners.Add(listener);
		}

		public void removeLBClickListener(ActionCallback listener)
		{
			myLBClickListeners.Remove(listener);
		}

		protected override void OnMouseUpAsButton()
		{
			base.OnMouseUpAsButton();
			foreach (ActionCallback listener in myLBClickListeners.ToArray())
				listener();
		}

		/// <summary>Runs at the end of every play of a sequence.</summary>
		public void setEndAnimationHook(ActionCallback hook)
		{
			myEndAnimationHook = hook;
		}

		/// <summary>Plays the sequence for the frames (out of its own) before its end is reached.</summary>
		public void setOutSequenceLength(Str sequenceName, int frames)
		{
			myOutLengths[sequenceName] = frames;
		}

		public bool isActive()
		{
			return isActiveAndEnabled;
		}

		public bool isActiveDeeply()
		{
			return isActiveAndEnabled && isAlive();
		}

		/// <summary>Moves the animation on by the milliseconds and the whole frames.</summary>
		public void update(int elapsedMilliseconds, int frames)
		{
			advance(elapsedMilliseconds / 1000f * myFps + frames);
		}

		/// <summary>
		/// Lets the current sequence play to its end and calls back then (false); when the animator
		/// does not play, it calls back at once (true).
		/// </summary>
		public bool _sys_stopFinalization(ActionCallback callback, SequenceSwitchType switchType)
		{
			if (!isActive() || myCurrentSequence == null)
			{
				callback();
				return true;
			}
			myFinalizationCallback = callback;
			return false;
		}

		private void Update()
		{
			advance(Time.deltaTime * myFps);
		}

		private void advance(float frames)
		{
			AnimationTimings.Sequence sequence;
			if (myCurrentSequence == null || !myInfo.sequences.TryGetValue(myCurrentSequence, out sequence))
				return;
			myFrame += frames;
			int length;
			if (!myOutLengths.TryGetValue(myCurrentSequence, out length))
				length = sequence.frames;
			while (length > 0 && myFrame >= length)
			{
				myFrame -= length;
				if (myEndAnimationHook != null)
					myEndAnimationHook();
				if (myFinalizationCallback != null)
				{
					ActionCallback callback = myFinalizationCallback;
					myFinalizationCallback = null;
					callback();
				}
				if (myCurrentSequence == null || !myInfo.sequences.TryGetValue(myCurrentSequence, out sequence))
					return;
				if (!myOutLengths.TryGetValue(myCurrentSequence, out length))
					length = sequence.frames;
			}
		}
	}
}
