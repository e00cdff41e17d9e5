/*
 * Lists Unity's three per-frame callback choices, plus a None option.
 */
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public enum CurvyUpdateMethod
    {
        Update,
        LateUpdate,
        FixedUpdate,
        None
    }
}
