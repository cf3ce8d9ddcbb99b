// Stand-in for the Unity engine's legacy Animation component: named clip states with a time,
// played, stopped or sampled. Nothing is animated; the states keep what was set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		public float time;
		public bool enabled;
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>The art's clip: a blank one named "default".</summary>
		public AnimationClip clip { get; } = new AnimationClip { name = "default" };

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!states.TryGetValue(name, out state))
				{
					state = new AnimationState();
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
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState state in states.Values)
			{
				state.enabled = false;
				state.time = 0;
			}
		}

		public void Sample()
		{
		}
	}
}
