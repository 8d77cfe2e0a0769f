/*
 * On wake, reads the language preference, destroys whichever assigned object doesn't match it,
 * activating the Czech one when chosen, then removes this component so it runs once.
 */
using UnityEngine;

using UnityEngine.UI;

namespace Activities.First_Exercise
{
public class ManagerChooser : MonoBehaviour
{
    [SerializeField] private GameObject normalMode;
    [SerializeField] private GameObject czechMode;

    private bool isCzech;
    
    void Awake()
    {
        isCzech = PlayerPrefs.GetString("language", "en_US").Equals("cs_CZ");
        if (isCzech)
        {
            Destroy(normalMode);
            czechMode.SetActive(true);
        }
        else
        {
            Destroy(czechMode);
        }
        Destroy(this);
    }
}
}
