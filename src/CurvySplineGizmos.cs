/*
 * Combinable bit flags that choose which spline gizmo parts are drawn.
 */
using System;

#region ### Enums ###

/// <summary>
/// ### Curvy Spline Info ###
/// </summary>
[Flags]
public enum CurvySplineGizmos
{
    None = 0,
    Curve = 1 << 1,
    Approximation = 1 << 2,
    Tangents = 1 << 3,
    Orientation = 1 << 4,
    Labels = 1 << 5,
    UserValues = 1 << 6,
    Network = 1 << 7,
    /// <summary>
    /// Sets the low sixteen bits, so it covers every flag above.
    /// </summary>
    All = 0xFFFF,
}

#endregion
