/*
 * Nineteen curves: Linear, then In, Out and InOut variants of six families.
 */
using UnityEngine;

public enum EaseType
{
    Linear, QuadIn, QuadOut, QuadInOut, CubeIn, CubeOut, CubeInOut, BackIn, BackOut, BackInOut,
    ExpoIn, ExpoOut, ExpoInOut, SineIn, SineOut, SineInOut, ElasticIn, ElasticOut, ElasticInOut
}
