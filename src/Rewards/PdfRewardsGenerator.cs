using System.IO;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Rewards
{
    /// <summary>
    /// Generates a pdf of achievements of the user from a screenshot of rewards.<br/>
    /// If wanted by the user, also creates a second page that includes a certificate of achievements.
    /// </summary>
    public class PdfRewardsGenerator : MonoBehaviour
    {
        //static fields to pass on between scenes
        public static bool RewardsPopulated = false; // did the reward elements get set?

        private static readonly string RewardPDFFolder = "Reward PDFs";

        [SerializeField] private TextMeshProUGUI userText; // user name name field
        [SerializeField] private TextMeshProUGUI mentorText; // mentor name field

        [SerializeField] private GameObject certificateCanvas; // canvas to be turned on to generate certificate image for the second page

        [SerializeField] private GameObject pdfDialog;

        [SerializeField] private GameObject certificateWrapper;

        //fields that are set for the correct aspect ratio of a4
        //8.27*11.69 inch, 595*842 pixel
        public int resWidth;
        public int resHeight;
        private int targetXRes;
        private int targetYRes;

        private bool takeHiResShot = false;
        private Camera camera; //camera to add certificate content into
        private Texture2D screenShot; 
        public int[,] resolutions = {
            {1240, 2480, 4960},
            {1754, 3508, 7016}
        };

        public Dictionary dictionary;

        private string pdfName;
        private string pdfPath; //path to the pdf

        //fields to save created reward page for later use
        private byte[] rewardBytes; //store first page's of pdf for later merge
        public static bool GenerateCertificate; //generate certificate on the next frame if true

        /// <summary>
        /// Find <see cref="Camera"/> and <see cref="resolutions"/>, set names for user, mentor etc. labels.
        /// </summary>
        private void Awake()
        {
            dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Dictionary>();
            camera = GameObject.FindGameObjectWithTag("Camera1").GetComponent<Camera>();

            resWidth = resolutions[0, 1]; // default/min resolution
            resHeight = resolutions[1, 1];

            targetXRes = 1654;
            targetYRes = 2339;
            
            SetNames();
        }

        private void Start()
        {
            RewardManager.RepopulateRewardFields = true;
            pdfPath = RewardManager.UserRewardsPath + RewardPDFFolder + "/"+ GetPdfName() + ".pdf";
        }

        private void SetNames()
        {
            userText.text = dictionary.cytetorLanguage.InterfaceStrings[userText.gameObject.name] + ": " +
                            NameCleaner(PlayerPrefs.GetString("username", string.Empty)).ToUpper();

            //set mentor if any
            if (RewardManager.LicenseType == License.LicenseType.Pro &&
                !(string.IsNullOrEmpty(NameCleaner(PlayerPrefs.GetString("mentor", string.Empty)))))
            {
                mentorText.text = dictionary.cytetorLanguage.InterfaceStrings[mentorText.gameObject.name] + ": " +
                                  NameCleaner(PlayerPrefs.GetString("mentor", string.Empty)).ToUpper();
            }
        }
        
        /// <summary>
        /// Builds a file name for a screenshot of the given size in the streaming assets folder.
        /// </summary>
        private static string ScreenShotName(int width, int height)
        {
            return $"{Application.streamingAssetsPath}/screen_{width}x{height}_{System.DateTime.Now:yyyy-MM-dd_HH-mm-ss}.png";
        }

        
        /// <summary>
        /// Each frame, if rewards have been populated, save rewards as a page.
        /// If certificate is wanted, hide the main canvas and turn on certificate canvas for the next frame.
        /// If no certificate is wanted, create the pdf and go back to Rewards scene.
        /// Each frame, if Generate Certificate is true, creates an image of the certificate canvas, saves as a second page.
        /// Create the pdf, and go back to Rewards scene.
        /// </summary>
        private void LateUpdate()
        {
            if (RewardsPopulated)
            {
                RenderTexture renderTexture = new RenderTexture(resWidth, resHeight, 24);
                camera.targetTexture = renderTexture;
                screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

                camera.Render();

                RenderTexture.active = renderTexture;
                screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

                camera.targetTexture = null;
                RenderTexture.active = null; 
                Destroy(renderTexture);
                var bytes = screenShot.EncodeToPNG();

                RewardsPopulated = false;
                //add certificate as a second page if user asked
                if (RewardManager.Certificate)
                {
                    rewardBytes = bytes;
                    //De-activates main canvas to be able to generate certificate in next frame.
                    transform.parent.gameObject.GetComponent<CanvasGroup>().alpha = 0;
                    certificateCanvas.SetActive(true);

                }
                else
                {
                    //Saves only rewards of the user as a pdf and moves back to Rewards scene.
                    SaveImageAsPdf(bytes);
                    transform.parent.gameObject.SetActive(false);
                    SceneManager.LoadScene("Rewards");
                }

            }

            //Second phase, generates certificate as second pdf of reward pdf.
            if (GenerateCertificate)
            {
                camera = GameObject.FindGameObjectWithTag("Camera2").GetComponent<Camera>();
                float width = certificateCanvas.GetComponent<RectTransform>().rect.width;
                float height = certificateCanvas.GetComponent<RectTransform>().rect.height;

                //Swaps height width resolutions to generate a landscape screenshot.
                int swap = resHeight;
                resHeight = resWidth;
                resWidth = swap;

                RenderTexture renderTexture = new RenderTexture(resWidth, resHeight, 24);
                camera.targetTexture = renderTexture;
                print(certificateCanvas.GetComponent<RectTransform>().rect);
                screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
                camera.Render();

                RenderTexture.active = renderTexture;
                screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

                camera.targetTexture = null;
                RenderTexture.active = null;
                Destroy(renderTexture); 

                var bytes = screenShot.EncodeToPNG();

                //Savees combined pdf to the same folder.
                AppendImageToPdf(bytes);
                transform.parent.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Open the saved pdf with the system's handler after pdf dialog is finished.
        /// </summary>
        private void OnDisable()
        {
            Process.Start(new ProcessStartInfo(pdfPath) { UseShellExecute = true });
            pdfDialog.SetActive(false);
        }

        /// <summary>
        /// Get a unique name for the pdf file based on username of the user.
        /// </summary>
        /// <returns>Name of the pdf user saved.</returns>
        private string GetPdfName()
        {
            var date = System.DateTime.Now;
            pdfName = NameCleaner(PlayerPrefs.GetString("username", string.Empty).ToUpper()) + "_" + date.Year + date.Month +
                                  date.Day + "_" + date.Hour + date.Minute + date.Second;
            return pdfName;
        }

        /// <summary>
        /// Saves a given bytes of image of reward page as the first page of the pdf.
        /// </summary>
        /// <param name="bytes">Array of pixels of the savred image of rewards.</param>
        /// <param name="width">Width of the pdf saved.</param>
        private void SaveImageAsPdf(byte[] bytes, int width = 600)
        {
            //create folder if not exists
            var path = RewardManager.UserRewardsPath + RewardPDFFolder + "/";
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            //create image from screenshot
            Image image = Image.GetInstance(bytes);

            //create pdf document with a4 size
            Document document = new Document(PageSize.A4);
            
            PdfWriter.GetInstance(document, new FileStream(pdfPath, FileMode.Create));
            document.Open();
            //set image after scaling the pdf creator to fit the rectangle
            image.ScaleToFit(document.PageSize.Width, document.PageSize.Height);
            //put scaled image on top-left
            image.SetAbsolutePosition(0, 0);
            document.Add(image);
            document.NewPage();
            document.Close();
        }

        /// <summary>
        /// Saves a given bytes of image of certificate page as the second page of the pdf.
        /// </summary>
        /// <param name="bytes">Array of pixels of the saved image of certificate.</param>
        /// <param name="width">Width of the pdf saved.</param>
        private void AppendImageToPdf(byte[] bytes, int width = 600)
        {
            //set folder if not exists
            var path = RewardManager.UserRewardsPath + RewardPDFFolder + "/";
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            // Create document to save.
            Document document = new Document(PageSize.A4);

            //create image from static memory
            Image rewardsImage = Image.GetInstance(rewardBytes);
            //create second image from screenshot
            Image certificateImage = Image.GetInstance(bytes);
                  
            PdfWriter.GetInstance(document, new FileStream(pdfPath, FileMode.Create));
            document.Open();

            //Add image with scaling to document's size.
            rewardsImage.ScaleToFit(document.PageSize.Width, document.PageSize.Height);
            //put scaled image on top-left
            rewardsImage.SetAbsolutePosition(0, 0);
            document.Add(rewardsImage);

            //set second page as landscape
            document.SetPageSize(PageSize.A4.Rotate());
            document.NewPage();

            //Add second image with scaling to landscape document's size.
            certificateImage.ScaleToFit(document.PageSize.Width, document.PageSize.Height);
            //put scaled image on top-left
            certificateImage.SetAbsolutePosition(0, 0);

            document.Add(certificateImage);
            document.Close();

            certificateCanvas.SetActive(false);
            GenerateCertificate = false;

            //proceeds back to Rewards scene after the generation of the two image pdf.
            SceneManager.LoadScene("Rewards");

        }

        /// <summary>
        /// Clean mentor dialog password and returns the name only.
        /// </summary>
        /// <param name="input">Mentor dialog password.</param>
        /// <returns>Mentor name without management password.</returns>
        private string NameCleaner(string input)
        {
            var sepIndex = input.IndexOf("-", System.StringComparison.Ordinal);
            return sepIndex > 0 ? input.Substring(0, sepIndex) : input;
        }

    }
}
