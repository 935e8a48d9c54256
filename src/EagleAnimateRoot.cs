/*
 * On the first animator move after Eagle sets the Landing flag, pushes offset to the Eagle and
 * clears the flag, so it is applied once per landing.
 */
using UnityEngine;

public class EagleAnimateRoot : MonoBehaviour {

    public Eagle eagle;
    public Vector3 offset = new Vector3(0, 0, 0);

    void OnAnimatorMove()
    {
        Animator animator = GetComponent<Animator>();

        if (animator && animator.GetBool("Landing"))
        {
            ApplyOffset();
            animator.SetBool("Landing", false);

        }
    }

    void ApplyOffset()
    {
        eagle.SetPositionOffset(offset);
    }

}
