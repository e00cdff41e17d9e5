/*
 * Enumerations that configure a CurvySpline: its interpolation, clamping when moving along it,
 * which gizmos to draw, orientation, swirl, and how its initial up axis is built.
 */
#region using
using UnityEngine;
#endregion

/// <summary>
/// CurvySpline interpolation methods
/// </summary>
public enum CurvyInterpolation
{
    Linear,
    CatmulRom,
    TCB,
    Bezier
};

/// <summary>
/// Clamping modes when moving along a spline
/// </summary>
public enum CurvyClamping
{
    Clamp,
    Loop,
    PingPong
}

/// <summary>
/// Gizmo elements that can be shown for a spline
/// </summary>
[System.Flags]
public enum CurvySplineGizmos
{
    None = 0,
    Curve = 2,
    Approximation = 4,
    Tangents = 8,
    Orientation = 16,
    Labels = 32,
    UserValues = 64,
    Network = 128,
    /// <summary>
    /// All sets every one of the low sixteen bits, so it contains each flag above. None is zero,
    /// and Curve starts at 2, so the bit value 1 is unused.
    /// </summary>
    All = 65535
}

/// <summary>
/// Types of orienation
/// </summary>
public enum CurvyOrientation
{
    None,
    Tangent,
    ControlPoints
}

/// <summary>
/// Orientation Swirl Mode
/// </summary>
public enum CurvyOrientationSwirl
{
    None,
    Segment,
    Spline
}

/// <summary>
/// How to build the initial AxisUp of a Spline
/// </summary>
public enum CurvyInitialUpDefinition
{
    ControlPoint,
    MinAxis
}
