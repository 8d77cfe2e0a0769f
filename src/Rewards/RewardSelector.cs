/*
 * A click on this reward option passes its object name to RewardManager.SetSingleExerciseReward,
 * resets its scale and hides the dialog two parents up.
 */
using UnityEngine;

namespace Rewards
{
    public class RewardSelector : MonoBehaviour
    {
        [SerializeField] private RewardManager rewardManager;

        public void PointerClicked()
        {
            rewardManager.SetSingleExerciseReward(gameObject.name);
            transform.localScale = new Vector2(1f, 1f);
            transform.parent.parent.gameObject.SetActive(false);
        }
    }
}
