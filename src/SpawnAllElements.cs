/*
 * Creates one button for each image name in the language dictionary and lays the buttons out in
 * rows of six, starting at the top left of the canvas.
 */
using UnityEngine;
using Utils;

public class SpawnAllElements : MonoBehaviour
{
    [SerializeField] private GameObject buttonPrefab;
    
    [SerializeField] private GameObject getCanvas;

    private float screenWidth;
    private float screenHeight;
    private float xMargine;
    private float yMargine;
    private float xPosition;
    private float yPosition;

    private Dictionary dictionary;
    
    void Awake()
    {
        dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Dictionary>();
    }

    void Start()
    {
        // Half sizes, since positions are measured from the canvas centre.
        screenWidth = getCanvas.GetComponent<RectTransform>().rect.width / 2;
        screenHeight = getCanvas.GetComponent<RectTransform>().rect.height / 2;
        
        xMargine = screenWidth * 0.25f;
        yMargine = screenHeight * 0.5f;
        
        // Example: a canvas 1600 wide gives a half-width of 800 and a margin of 200, so x runs
        // from -600 to 600 in steps of 240.
        screenWidth = screenWidth - xMargine;
        screenHeight = screenHeight - yMargine;
        
        xPosition = -screenWidth;
        yPosition = screenHeight;

        int counter = 0;

        foreach (var image in dictionary.cytetorLanguage.ImageNames)
        {
            GameObject newButton =
                Instantiate(buttonPrefab, new Vector3(xPosition, yPosition, 0), Quaternion.identity);
            // With worldPositionStays false, the position given to Instantiate becomes the local
            // position inside the canvas.
            newButton.transform.SetParent(getCanvas.transform, false);
            newButton.GetComponentInChildren<SetElement>().SetElementProperties(image.Key);

            xPosition += (screenWidth * 2) / 5f;

            // counter reaches 5 on the sixth button, which then wraps to a new row 1.1 button
            // heights lower.
            if (counter == 5)
            {
                counter = 0;
                xPosition = -screenWidth;
                yPosition -= newButton.GetComponent<RectTransform>().rect.height*1.1f;
            }
            else
            {
                counter++;
            }
        }
    }
}
