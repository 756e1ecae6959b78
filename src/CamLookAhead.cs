/*
 * Each LateUpdate aims this object at a point between the car and the track's camera target, with
 * m_LookAhead 0 looking at the car and 1 at the target.
 */
using UnityEngine;

public class CamLookAhead : MonoBehaviour
{
    public float m_LookAhead = 1.0f;

    private Transform t;

    private void Awake()
    {
        t = transform;
    }

    private void Start()
    {
    
    }

    private void LateUpdate()
    {
        Vector3 target = World.Inst.Car.CurrentPosition + m_LookAhead * (World.Inst.CarDriveInfo.TrackValues.CameraTarget - World.Inst.Car.CurrentPosition);
        t.rotation = Quaternion.LookRotation(target - t.position);
    }
}
