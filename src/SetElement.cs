/*
 * Button for one picture in the word list: SetElementProperties stores the image name and shows
 * its sprite, and LoadScene passes that name through GameStates.GameWord to the Words Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
    
public class SetElement : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private Button button;
    [SerializeField] private SceneLoader scl;
    
    private string imagePath;

    public string getImagePath()
    {
        return imagePath;
    }

    public void SetElementProperties(string imageName) // setImage
    {
        imagePath = imageName;
        image.sprite = Resources.Load<Sprite>("Images/" + imagePath);
    }

    public void LoadScene()
    {
        Utils.GameStates.GameWord = imagePath;
        SceneManager.LoadScene("Words Game");
    }
}
