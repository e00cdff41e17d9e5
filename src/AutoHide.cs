/*
 * Slides a sidebar object left off screen, or back to its resting position, in small steps each
 * frame. Both coroutines move the shared static sidebar and share isSidebarHiding, which each loop
 * rechecks, so starting one direction stops the other mid-slide and only the running direction
 * snaps to its end position. Start registers this GameObject as the sidebar and resets the flag
 * and the count.
 */
using UnityEngine;
using System.Collections;

public class AutoHide : MonoBehaviour
{
    public static bool isSidebarHiding;
    public static GameObject sidebar;
    public static int sidebarcount;
    /// <summary>
    /// Hidden x position; right keeps its default of 0, the shown position.
    /// </summary>
    float left = -180.0f;
    float right;

    IEnumerator HideSideBar()
    {
        isSidebarHiding = true;
        while (sidebar.transform.localPosition.x > left && isSidebarHiding == true)
        {
            // Moves by 700 times fixedDeltaTime per frame; at 0.02 that is 14 units, so starting
            // from 0 it passes -180 after 13 frames and then snaps to exactly -180, with y and z
            // set to 0.
            sidebar.transform.localPosition = new Vector3(sidebar.transform.localPosition.x - 700f * Time.fixedDeltaTime, sidebar.transform.localPosition.y, sidebar.transform.localPosition.z);
            yield return null;
        }
        if (isSidebarHiding)
        {
            sidebar.transform.localPosition = new Vector3(-180, 0, 0);
        }
    }

    IEnumerator ShowSideBar()
    {
        isSidebarHiding = false;
        while (sidebar.transform.localPosition.x < right && isSidebarHiding == false)
        {
            // Showing moves faster, at 1200 times fixedDeltaTime, which is 24 units per frame at
            // 0.02.
            sidebar.transform.localPosition = new Vector3(sidebar.transform.localPosition.x + 1200f * Time.fixedDeltaTime, sidebar.transform.localPosition.y, sidebar.transform.localPosition.z);
            yield return null;
        }
        if (!isSidebarHiding)
        {
            sidebar.transform.localPosition = Vector3.zero;
        }
    }

    // Use this for initialization
    void Start()
    {
        // GetInt returns 0 when the key is missing, so the component is removed unless advanced4
        // is set; Destroy takes effect after the frame, so the rest of Start still runs and
        // sidebar is still assigned.
        if (PlayerPrefs.GetInt("advanced4") == 0)
        {
            Destroy(this.GetComponent<AutoHide>());
        }

        sidebar = this.gameObject;
        try
        {
            isSidebarHiding = false;
            sidebarcount = 1;
        }
        catch (System.Exception ex)
        {
            FeatureManager.handleException(ex.StackTrace.ToString());
        }
    }

    // Update is called once per frame
        void Update()
    {

    }
}
