// Stand-in for the Unity engine (not Unity's code): particle systems that only keep time, and animations that
// only play clips and send their events; only what the scripts and the example use.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startDelay;
		public float emissionRate;
		public float duration = 1;

		private float mPlayTime = float.NegativeInfinity;

		public void Play()
		{
			mPlayTime = Time.time;
		}

		public bool IsAlive()
		{
			return Time.time < mPlayTime + startDelay + duration;
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		/// <summary>
		/// Length is set by hand here; in Unity an AnimationClip's length is read-only and comes
		/// from its keys.
		/// </summary>
		public float length;
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	public class Animation : MonoBehaviour
	{
		//有効になると再生するクリップ
		public AnimationClip clip;

		private List<AnimationClip> mClips = new List<AnimationClip>();
		private Queue<AnimationClip> mQueue = new Queue<AnimationClip>();
		private AnimationClip mPlaying;
		private float mTime;

		public void AddClip(AnimationClip clip, string newName)
		{
			clip.name = newName;
			mClips.Add(clip);
		}

		public void PlayQueued(string animation)
		{
			mQueue.Enqueue(mClips.Find(c => c.name == animation));
		}

		internal void PlayDefault()
		{
			mPlaying = clip;
			mTime = 0;
		}

		void Update()
		{
			if (mPlaying == null && mQueue.Count > 0)
			{
				mPlaying = mQueue.Dequeue();
				mTime = 0;
			}

			if (mPlaying == null)
			{
				return;
			}

			AnimationClip playing = mPlaying;
			float last = mTime;
			mTime += Time.deltaTime;

			if (mTime >= playing.length)
			{
				mPlaying = null;
			}

			//過ぎたイベントを自分のオブジェクトに送る
			foreach (AnimationEvent animationEvent in playing.events)
			{
				if (animationEvent.time >= last && (animationEvent.time < mTime || mPlaying == null))
				{
					gameObject.SendMessage(animationEvent.functionName);
				}
			}
		}
	}
}
