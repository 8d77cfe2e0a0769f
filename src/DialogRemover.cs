/*
 * Hides this object on any left mouse press that is not over a UI element known to the current
 * EventSystem.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class DialogRemover : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                gameObject.SetActive(false);
            }
        }
    }
}
