using System;
using TMPro;
using UnityEngine;

namespace Rewards
{
    /// <summary>
    /// This class defines the behaviours of the canvas that contains the certificate content.<br/>
    /// Behaviours include: activating the certificate and filling text parts.
    /// </summary>
    public class PdfCertificateGenerator : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI certificateText;  //static certificate title
        [SerializeField] private TextMeshProUGUI certificateText1; //static first line of text
        [SerializeField] private TextMeshProUGUI certificateText2; //static second line of text 
        [SerializeField] private TextMeshProUGUI usernameText;     //variable username of certificate owner
        [SerializeField] private TextMeshProUGUI mentorText;       //variable line of mentor
        [SerializeField] private TextMeshProUGUI dateText;         //variable date of the certificate
        private PdfRewardsGenerator rewardsGenerator;

        private void Awake()
        {
            rewardsGenerator = GameObject.FindGameObjectWithTag("Manager").GetComponent<PdfRewardsGenerator>();
            SetTexts();
        }

        void Start()
        {
            PdfRewardsGenerator.GenerateCertificate = true;
        }

        /// <summary>
        /// All variable parts of certificate text are set here.
        /// </summary>
        private void SetTexts()
        {
            //set username
            usernameText.text = NameCleaner(PlayerPrefs.GetString("username", string.Empty)).ToUpper();

            //set mentor if any
            if (RewardManager.LicenseType == License.LicenseType.Pro &&
                !(string.IsNullOrEmpty(NameCleaner(PlayerPrefs.GetString("mentor", string.Empty)))))
            {
                mentorText.text = rewardsGenerator.dictionary.cytetorLanguage.InterfaceStrings[mentorText.gameObject.name] + ": " +
                    NameCleaner(PlayerPrefs.GetString("mentor", string.Empty)).ToUpper();
            }
            
            //others
            certificateText.text = rewardsGenerator.dictionary.cytetorLanguage.InterfaceStrings[certificateText.gameObject.name];
            certificateText1.text = rewardsGenerator.dictionary.cytetorLanguage.InterfaceStrings[certificateText1.gameObject.name];
            certificateText2.text = rewardsGenerator.dictionary.cytetorLanguage.InterfaceStrings[certificateText2.gameObject.name];
            
            dateText.text = rewardsGenerator.dictionary.cytetorLanguage.InterfaceStrings[dateText.gameObject.name] + ": " +
                    DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Clean mentor dialog password and returns the name only.
        /// </summary>
        /// <param name="input">Mentor dialog password.</param>
        /// <returns>Mentor name without management password.</returns>
        private string NameCleaner(string input)
        {
            var sepIndex = input.IndexOf("-", StringComparison.Ordinal);
            return sepIndex > 0 ? input.Substring(0, sepIndex) : input;
        }
    }
}
