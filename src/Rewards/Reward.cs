using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Rewards
{
    /// <summary>
    /// Class for a serializable reward element, includes <see cref="number"/>, <see cref="name"/>, <see cref="image"/>
    /// and <see cref="rewardState"/>.
    /// </summary>
    public class Reward
    {
        /// <summary>
        /// The id number of the reward.
        /// </summary>
        public string id;

        /// <summary>
        /// Number of reward element, i.e. 1 for "1. Explorer Reward".
        /// </summary>
        public int number;
        
        /// <summary>
        /// Name of the reward, i.e. "Explorer" for "1. Explorer Reward".
        /// </summary>
        public string name;
        
        /// <summary>
        /// Image of the reward.
        /// </summary>
        public Sprite image;

        /// <summary>
        /// The <see cref="RewardState"/> of the reward.
        /// </summary>
        public RewardState rewardState;
        
        public Reward(string id, int number, string name, Sprite image, RewardState rewardState)
        {
            this.id = id;
            this.number = number;
            this.name = name;
            this.image = image;
            this.rewardState = rewardState;
        }
    }
    
    /// <summary>
    /// Class to fill a reward element to be used in the rewards panel or reward dialog.<br/>
    /// Each reward element has <see cref="reward"/>, <see cref="elementImage"/>, <see cref="NumberText"/> and <see cref="NameText"/> values.
    /// </summary>
    public class RewardElement : MonoBehaviour
    {
        /// <summary>
        /// Serializable reward element variables, including number, name, image and reward state.
        /// </summary>
        public Reward reward;
        
        /// <summary>
        /// Get a setter for Number Text field of the reward.
        /// </summary>
        public TextMeshProUGUI NumberText { get; set; }
        
        /// <summary>
        /// Get a setter for Name Text field of the reward.
        /// </summary>
        public TextMeshProUGUI NameText { get; set; }

        /// <summary>
        /// Sprite for certain reward.
        /// </summary>
        public Sprite elementImage;

        private RewardManager rewardManager;
        private void Awake()
        {
            NumberText = transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            NameText = transform.GetChild(1).GetComponent<TextMeshProUGUI>();
            // for the pdf row, we need the onclick event set in the prefab.
            if (!gameObject.CompareTag("PdfField"))
            {
                gameObject.GetComponent<Button>().onClick.AddListener(OnClick);
            }
        }

        private void Start()
        {
            rewardManager = GameObject
                .FindGameObjectWithTag("RewardManager")
                .GetComponent<RewardManager>();
        }

        /// <summary>
        /// Activates the dialog box containing all info regarding this reward element.
        /// </summary>
        private void OnClick()
        {
            rewardManager.ActivateRewardDialog(this);
        }

        /// <summary>
        /// Display necessary info in the reward element.
        /// </summary>
        /// <param name="id"> Game object Id.</param>
        /// <param name="number">Reward number.</param>
        /// <param name="idName">Reward name.</param>
        /// <param name="rewardState">Reward state enum.</param>
        public void SetReward(string id, int number, string idName, RewardState rewardState = RewardState.Unrewarded)
        {
            reward = new Reward(id, number, idName, elementImage, rewardState);
            
            NumberText.text = reward.number.ToString();
            NameText.text = reward.name;

            switch (rewardState)
            {
                case RewardState.Unrewarded:
                    transform.GetChild(0).gameObject.SetActive(true);
                    transform.GetChild(1).gameObject.SetActive(true);
                    transform.GetChild(2).gameObject.SetActive(false);
                    transform.GetChild(3).gameObject.SetActive(false);
                    break;
                case RewardState.PartiallyRewarded:
                    transform.GetChild(2).gameObject.SetActive(true);
                    break;
                case RewardState.FullyRewarded:
                    transform.GetChild(0).gameObject.SetActive(false);
                    transform.GetChild(3).gameObject.GetComponent<Image>().sprite = reward.image;
                    transform.GetChild(3).gameObject.SetActive(true);
                    // Just for the pdfField, rewarded texts are shown.
                    if (gameObject.CompareTag("PdfField"))
                    {
                        var txt = transform.GetChild(1).gameObject.GetComponent<RectTransform>();
                        txt.sizeDelta = new Vector2(320, 80);
                        txt.localPosition = new Vector3(0,-110,0);
                        transform.GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        transform.GetChild(1).gameObject.SetActive(false);
                    }
                    break;
            }
        }

    }
}
