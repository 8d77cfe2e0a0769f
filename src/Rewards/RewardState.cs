/*
 * Three reward levels: none, partial and full.
 */
using UnityEngine;

namespace Rewards
{
	public enum RewardState
	{
		Unrewarded,
		PartiallyRewarded,
		FullyRewarded
	}
}
