/*
 * Turns vertical pointer drags on two HUD colliders into an accelerator value from 0 to 100 and a
 * brake value from 1 to 100, and rotates the pedal objects to match. MyUpdate runs the whole cycle
 * on each call. A press raycast from Camera_HUD picks which control is grabbed, holding adds the
 * scaled drag to the value captured at press, and release ends the grab. The values are then
 * clamped and shaftMovement redraws only the control being dragged. autoShaftMovement redraws both
 * pedals from the current counters with no grab needed, and exceptions are passed to
 * FeatureManager.handleException as stack-trace text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AccBrakeControls : MonoBehaviour
{
    public GameObject accelerationHandle;
    public GameObject brakeHandle;
    public GameObject accelerator;
    public GameObject brake;

    public float accLeverFactor = 0.2f;// controller value to scale up or scale down delta
    /// <summary>
    /// Drag scale for the brake, applied the same way accLeverFactor is applied to the accelerator.
    /// </summary>
    public float brakingFactor;
    public float brakeFactor;
    public Camera Camera_HUD;

    public Ray r;
    public RaycastHit hitinfo;
    public GameObject accCollider;
    public GameObject brakeCollider;

    /// <summary>
    /// Pointer position at the moment each control was grabbed; every drag is measured from here.
    /// </summary>
    Vector2 initPos;
    Vector2 binitPos;

    /// <summary>
    /// True from a press on the accelerator collider (inputFlag) or brake collider (binputFlag)
    /// until the button is released.
    /// </summary>
    bool inputFlag;
    bool binputFlag;

    public float accCounter;
    public float brakeCounter;
    /// <summary>
    /// Counter values captured at press; each drag frame sets the counter to this base plus the
    /// whole drag so far, so changes do not pile up across frames.
    /// </summary>
    float oldAccCounter;
    float oldBrakeCounter;
    public float accCounterTranslation;
    public float brakeCounterTranslation;
    float diff;
    float bdiff;

    public void autoShaftMovement()
    {
        try
        {
            // Counters run 0..100, so dividing by 100 gives a 0..1 fraction; the accelerator maps
            // 0 to 90 degrees and 1 to 0 degrees, e.g. a counter of 25 gives 0.25 and an angle of
            // 67.5.
            accCounterTranslation = accCounter / 100;

            if (accCounter <= 100 || accCounter >= 0)
            {
                accelerator.transform.localEulerAngles = new Vector3(Remap(accCounterTranslation, 0, 1, 90, 0), 0, 0);
                if (Game.messagingSystem.alertText[(int)AlertType.acceleration] != null)
                {
                    // The label shows the counter truncated to an integer, e.g. 42.7 becomes
                    // "42%", and is written only when the alert text entry exists.
                    Game.messagingSystem.alertText[(int)AlertType.acceleration].text = "" + (int)Remap(accCounterTranslation, 0, 1, 0, 100) + "%";
                }
            }

            brakeCounterTranslation = brakeCounter / 100;

            if (brakeCounter <= 100 || brakeCounter >= 0)
            {
                // The brake rotates the other way at one degree per counter unit, so its floor of
                // 1 gives 1 degree and 100 gives 100 degrees.
                brake.transform.localEulerAngles = new Vector3(Remap(brakeCounterTranslation, 0, 1, 0, 100), 0, 0);
            }
        }
        catch (Exception ex)
        {
            FeatureManager.handleException(ex.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Shows or hides every visible part of the pedal controls together, including the acceleration
    /// alert label and two input-controller parents.
    /// </summary>
    public void HideorShowAccelerator(bool check)
    {
        try
        {
            accelerator.SetActive(check);
            brake.SetActive(check);
            accelerationHandle.SetActive(check);
            brakeHandle.SetActive(check);
            Game.messagingSystem.alertText[(int)AlertType.acceleration].gameObject.SetActive(check);
            Game.inputController.SideButtonParent.SetActive(check);
            Game.inputController.fwd_rev_parent.SetActive(check);
        }
        catch (Exception ex)
        {
            FeatureManager.handleException(ex.StackTrace.ToString());
        }
    }

    public void Init()
    {
        // The brake starts at 1, the same floor that limitAccCounter enforces.
        accCounter = 0;
        brakeCounter = 1;
    }

    /// <summary>
    /// Clamps the accelerator to 0..100 and the brake to 1..100; MyUpdate calls it after applying
    /// drags, so an out-of-range drag is cut back before anything is drawn.
    /// </summary>
    void limitAccCounter()
    {
        if (accCounter > 100)
        {
            accCounter = 100;
        }
        if (accCounter < 0)
        {
            accCounter = 0;
        }
        if (brakeCounter > 100)
        {
            brakeCounter = 100;
        }
        if (brakeCounter < 1)
        {
            brakeCounter = 1;
        }
    }

    public void MyUpdate()
    {
        try
        {
            if (Input.GetMouseButtonDown(0))
            {
                r = Camera_HUD.ScreenPointToRay(Input.mousePosition);
                // Both colliders are compared against the same single hit, so one press grabs at
                // most the control that was hit.
                if (Physics.Raycast(r, out hitinfo))
                {
                    if (hitinfo.collider.gameObject == accCollider)
                    {
                        initPos = Input.mousePosition;
                        oldAccCounter = accCounter;
                        inputFlag = true;
                    }

                    if (hitinfo.collider.gameObject == brakeCollider)
                    {
                        binitPos = Input.mousePosition;
                        oldBrakeCounter = brakeCounter;
                        binputFlag = true;
                    }
                }
            }

            if (Input.GetMouseButton(0))
            {
                if (inputFlag)
                {
                    // Vertical drag is divided by screen width so the same movement gives the same
                    // change at any resolution; e.g. with factor 0.2, a 500-pixel upward drag on a
                    // 1000-pixel-wide screen adds 0.1.
                    diff = accLeverFactor * (Input.mousePosition.y - initPos.y) / Screen.width;
                    accCounter = oldAccCounter + diff;
                }

                if (binputFlag)
                {
                    bdiff = brakingFactor * (Input.mousePosition.y - binitPos.y) / Screen.width;
                    brakeCounter = oldBrakeCounter + bdiff;
                }

            }

            if (Input.GetMouseButtonUp(0))
            {
                // Store the old value so it can be retained when previous value is added.
                oldAccCounter = Mathf.Abs(accCounter);
                // Clearing the flags ends the grab, so shaftMovement stops redrawing that control
                // until the next press.
                inputFlag = false;

                oldBrakeCounter = Mathf.Abs(brakeCounter);
                binputFlag = false;
            }

            limitAccCounter();

            shaftMovement();
        }
        catch (Exception ex)
        {
            FeatureManager.handleException(ex.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Maps value linearly from the range from1..to1 onto from2..to2; values outside the first
    /// range extrapolate, and equal from1 and to1 divide by zero.
    /// </summary>
    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    /// <summary>
    /// Draws the same way as autoShaftMovement, but each pedal and the label update only while that
    /// pedal's own grab flag is set.
    /// </summary>
    public void shaftMovement()
    {
        accCounterTranslation = accCounter / 100;

        if (accCounter <= 100 || accCounter >= 0)
        {
            if (inputFlag)
            {
                accelerator.transform.localEulerAngles = new Vector3(Remap(accCounterTranslation, 0, 1, 90, 0), 0, 0);
                if (Game.messagingSystem.alertText[(int)AlertType.acceleration] != null)
                {
                    Game.messagingSystem.alertText[(int)AlertType.acceleration].text = "" + (int)Remap(accCounterTranslation, 0, 1, 0, 100) + "%";
                }
            }
        }

        brakeCounterTranslation = brakeCounter / 100;

        if (brakeCounter <= 100 || brakeCounter >= 0)
        {
            if (binputFlag)
            {
                brake.transform.localEulerAngles = new Vector3(Remap(brakeCounterTranslation, 0, 1, 0, 100), 0, 0);
            }
        }

    }
}
