/*
 * Shows a frames-per-second readout: Update counts frames and, once more than updateInterval
 * seconds of real time pass, turns the count into a rate, and OnGUI draws the latest rate at
 * screen fractions posX, posY. Activate enables the component on a scene object named FPS.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    private float mLastTimeStep = 0;
    private int mFrames = 0;
    private float mFps = 0.0f;
    
    public float updateInterval = 0.5f;
    public float posX = 0.85f;
    public float posY = 0.2f;
    
    void Start()
    {
        mLastTimeStep = Time.realtimeSinceStartup;
        mFrames = 0;
        mFps = 0;
    }

    public static void Activate()
    {
        GameObject gameObject = GameObject.Find("FPS");
        if(gameObject != null)
        {   
            gameObject.GetComponent<FPS>().enabled = true;
        }
    }
    
    void Update()
    {
        ++mFrames;
        float timeNow = Time.realtimeSinceStartup;

        if (timeNow > mLastTimeStep + updateInterval)
        {
            // For example, 31 frames over 0.52 s gives 59.62.
            mFps = (float)mFrames / (timeNow - mLastTimeStep);
            mFrames = 0;
            mLastTimeStep = timeNow;
        }
    }
    
    void OnGUI()
    {
        GUI.color = Color.white;        
        GUI.Box(new Rect(posX * Screen.width, posY * Screen.height, 90, 25), mFps.ToString("f2"));
    }
}
