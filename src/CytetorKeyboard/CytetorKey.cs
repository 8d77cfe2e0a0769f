/*
 * Plays a key's selection animation once, after another component sets Selected. Update polls the
 * flag each frame and picks animation states from the key width stored in Size. It plays them on
 * the key's own Animator and, when a child Animator exists, on the border too. It then clears the
 * flag.
 */
using UnityEngine;

namespace CytetorKeyboard
{
    public class CytetorKey : MonoBehaviour
    {
        private Animator[] borderAnim;
        void Update()
        {
            if (Selected)
            {
                // GetComponentsInChildren includes this object's own Animator, so a length above
                // one means a child (border) Animator exists at index 1.
                borderAnim = gameObject.GetComponentsInChildren<Animator>();
                if (borderAnim.Length > 1)
                {
                    // The narrow ranges tolerate float error around widths 60, 130 and 410. For
                    // example, Size 130 plays KeySelection2 plus KeyBorderSelection2, and 410
                    // plays only the border animation. Any other width plays nothing but still
                    // clears the flag.
                    if (Size > 59 && Size < 61)
                    {
                        this.gameObject.GetComponent<Animator>().Play("KeySelection");
                        borderAnim[1].Play("KeyBorderSelection1");
                    }
                    else if (Size > 129 && Size < 131)
                    {
                        this.gameObject.GetComponent<Animator>().Play("KeySelection2");
                        borderAnim[1].Play("KeyBorderSelection2");
                    }
                    else if (Size > 409 && Size < 411)
                    {
                        borderAnim[1].Play("KeyBorderSelection3");
                    }
                }
                else
                {
                    if (Size > 59 && Size < 61)
                        this.gameObject.GetComponent<Animator>().Play("KeySelection");
                    else if (Size > 129 && Size < 131)
                        this.gameObject.GetComponent<Animator>().Play("KeySelection2");
                }
                Selected = false;
            }
        }
        public bool Selected { get; set; }
        public float Size { get; set; }
    }

}
