// Stand-in for the Unity engine's legacy Animation component: named clip states with a time,
// played, stopped or sampled. Nothing is animated; the states keep what was set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public bool enabled;
		public float speed = 1f;
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }

		public bool isPlaying { get; private set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state))
				{
					state = new AnimationState { name = name, clip = clip };
					states[name] = state;
				}
				return state;
			}
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			state.enabled = true;
			state.time = 0;
			isPlaying = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState state in states.Values)
			{
				state.enabled = false;
				state.time = 0;
			}
			isPlaying = false;
		}

		public void Sample()
		{
		}
	}
}
