/*
 * Persistent singleton holding a once-per-run flag. The first instance survives scene loads with
 * flag starting false, and any later copy destroys itself, so the flag keeps its value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UpdateFlag : MonoBehaviour
{
    public static UpdateFlag Instance;

    public bool flag;

    private void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;

            flag = false;

        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
}
