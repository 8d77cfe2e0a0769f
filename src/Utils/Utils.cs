/*
 * Keeps one GameObject tagged Utils alive across scene loads and destroys any duplicates that wake
 * later.
 */
using UnityEngine;

namespace Utils
{
    public class Utils : MonoBehaviour
    {
        void Awake()
        {
            GameObject[] objs = GameObject.FindGameObjectsWithTag("Utils");

            if (objs.Length > 1)
                Destroy(this.gameObject);
            
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
