using UnityEngine;

#region ### Enums ###
/// <summary>
/// Interpolation modes for Splines
/// </summary>
public enum CurvyInterpolation
{
    /// <summary>Connects Control Points with a direct line</summary>
    Linear,
    /// <summary>Calculates a smooth Path using CR algorythms</summary>
    CatmulRom,
    /// <summary>Calculates a smooth Path using TCB algorythms</summary>
    TCB,
    /// <summary>Calculates a smooth Path using bezier curves</summary>
    Bezier
}

/// <summary>
/// Orientation modes for Splines
/// </summary>
public enum CurvyOrientation
{
    /// <summary>No orientation</summary>
    None,
    /// <summary>Tangent only orientation</summary>
    Tangent,
    /// <summary>Up vector based orientation</summary>
    ControlPoints
}

/// <summary>
/// Orientation swiryl modes for Splines
/// </summary>
public enum CurvyOrientationSwirl
{
    /// <summary>No swirls</summary>
    None,
    /// <summary>Swirls per segment</summary>
    Segment,
    /// <summary>Swirls for whole spline</summary>
    Spline
}

/// <summary>
/// How the U coordinate is clamped
/// </summary>
public enum CurvyClamping
{
    /// <summary>Clamp coordinate to spline</summary>
    Clamp,
    /// <summary>Loop coordinate around spline</summary>
    Loop,
    /// <summary>Let coordinate swing back and forth</summary>
    PingPong
}

/// <summary>
/// How the Initial Up vector is defined
/// </summary>
public enum CurvyInitialUpDefinition
{
    /// <summary>Defined by first ControlPoint</summary>
    ControlPoint,
    /// <summary>Defined by the local axis defining the "smallest" component of the initial Tangent/Handle2.position</summary>
    MinAxis
}
#endregion
