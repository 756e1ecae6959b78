/*
 * Stores the last awakened instance statically so its transform can be used from anywhere, such as
 * the position for UI sounds.
 */
using UnityEngine;

public class AudioHolder : MonoBehaviour
{
    public static Transform AudioHolderTransform
    {
        get
        {
            return Instance.transform;
        }
    }

    public static AudioHolder Instance { get; private set; }
    
    private void Awake()
    {
        Instance = this;
    }
}
