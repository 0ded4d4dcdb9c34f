/*
 * Tilts the head up and down by a per-step amount from RoleController. In first person it clamps
 * to ±75 and eases back toward ±60 beyond that, or while aiming a bow follows 75 times the bow
 * value. In third person it clamps to ±30 and decays toward 0 each step.
 */
using UnityEngine;

public class HeadMove : MonoBehaviour
{
    float sensitivity = 15f, firstMinimum = -75, firstMaximum = 75, thirdMinimum = -30, thirdMaximum = 30;
    float rotationY = 0;

    RoleController roleController;

    void Start()
    {
        roleController = transform.parent.GetComponent<RoleController>();
    }

    void FixedUpdate()
    {
        if (roleController.GetFirstPersonController())
        {
            if (roleController.GetBowView())
                rotationY = Mathf.Lerp(rotationY, 75 * roleController.GetBowValue(), 5 * Time.fixedDeltaTime);
            else
            {
                sensitivity = roleController.GetSensitivity();
                rotationY += sensitivity;
                rotationY = Mathf.Clamp(rotationY, firstMinimum, firstMaximum);
            }
            // Applied as a negative x angle, so a positive rotationY tilts the head up.
            transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
            // The easing runs after the angle is applied: at 70, rotationY drifts toward 60, so
            // the next step starts lower.
            if (rotationY > firstMaximum - 15)
                rotationY = Mathf.Lerp(rotationY, firstMaximum - 15, 2 * Time.deltaTime);
            else if (rotationY < firstMinimum + 15)
                rotationY = Mathf.Lerp(rotationY, firstMinimum + 15, 2 * Time.deltaTime);
        }
        else
        {
            sensitivity = roleController.GetSensitivity();
            rotationY += sensitivity;
            rotationY = Mathf.Clamp(rotationY, thirdMinimum, thirdMaximum);
            
            transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
            // Pulls the tilt back toward level each step, so third-person looking up or down is
            // only temporary.
            rotationY = Mathf.Lerp(rotationY, 0, Time.fixedDeltaTime);
        }
    }
}
