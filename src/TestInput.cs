/*
 * Holds a serialized array of speed, acceleration, grip and steer factors on an object that
 * registers itself as the static instance and persists across scene loads.
 */
using UnityEngine;

[System.Serializable] public class FactorInfo
{
    public float Speed;
    public float Acceleration;
    public float Grip;
    public float Steer;
}

public class TestInput : MonoBehaviour
{
    public FactorInfo[] Factors;

    public static TestInput Inst { get; private set; }

    public void Awake()
    {
        Inst = this;
        Loader.GameLoadSceneObjectsToDestroy.Add(gameObject);
        DontDestroyOnLoad(gameObject);
    }
}
