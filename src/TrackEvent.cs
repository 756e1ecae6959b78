/*
 * Declares event and track-feature categories as nested enums; the class itself holds no state.
 */
using UnityEngine;

public class TrackEvent
{
    public enum Type
    {
        Start,
        Finish,
        GroundType,
        TrackFeature
    }

    public enum TrackFeatureType
    {
        Straight,
        NarrowCurve,
        WideCurve,
        SShapedCurve,
        UShapedCurve,
        None
    }

    public TrackEvent() { }
}
