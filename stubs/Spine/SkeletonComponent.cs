// Stand-in for the Spine runtime's SkeletonComponent / SkeletonAnimation (Spine Unity runtime): no skeleton is drawn;
// keeps the tint and the animation state (current animation, time advancing each frame, complete after its duration).
using System;
using Spine;
using UnityEngine;

public class SkeletonComponent : MonoBehaviour
{
	public string initialSkinName;
	public string animationName;
	public bool useAnimationName;
	public bool loop;
	// Length given to every animation (the skeleton data is missing art).
	public float animationDuration = 1;

	[NonSerialized] Skeleton skeletonValue;
	[NonSerialized] Spine.AnimationState stateValue;

	public Skeleton skeleton { get { if (skeletonValue == null) Initialize(); return skeletonValue; } }
	public Spine.AnimationState state { get { if (stateValue == null) Initialize(); return stateValue; } }

	public void Initialize() {
		skeletonValue = new Skeleton();
		stateValue = new Spine.AnimationState(this);
	}

	public void Update() {
		if (useAnimationName && !string.IsNullOrEmpty(animationName)
			&& (state.Animation == null || state.Animation.Name != animationName))
			state.SetAnimation(animationName, loop);
		state.Update(Time.deltaTime);
	}
}

public class SkeletonAnimation : SkeletonComponent
{
}

namespace Spine
{
	public class Skeleton
	{
		public float R = 1, G = 1, B = 1, A = 1;
	}

	public class Animation
	{
		public readonly string Name;
		public readonly float Duration;
		public Animation(string name, float duration) { Name = name; Duration = duration; }
	}

	public class AnimationState
	{
		readonly SkeletonComponent owner;
		public Animation Animation { get; private set; }
		public float Time { get; private set; }

		public AnimationState(SkeletonComponent owner) { this.owner = owner; }

		public void SetAnimation(string animationName, bool loop) {
			// loop is ignored here, unlike Spine's state, which keeps it to wrap the animation.
			Animation = new Animation(animationName, owner.animationDuration);
			Time = 0;
		}

		public void Update(float delta) { if (Animation != null) Time += delta; }

		// True once the current animation has played its full duration (or when none plays).
		public bool IsComplete() { return Animation == null || Time >= Animation.Duration; }
	}
}
