/*
 * Draws a textured quad at a fixed depth before each render of this camera, sized from a field of
 * view and the texture's aspect ratio. In Update it turns the camera around Y toward a target,
 * staying within maxRotOffset degrees of its starting rotation, either clamped directly or through
 * a spring. The quad corners are computed once in Awake in world space, so later camera turns pan
 * the view across a fixed background.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CamBackground : MonoBehaviour
{
    public bool backgroundEnabled = true;
    public Texture camBackgroundTex;
    public Shader bgShader;
    public float bgTexVisibleHeightPercent = 1.0f;
    public Transform textureCamTransform;
    public float textureFOV = 0f;
    public float bgTexPVRTC_fix = 1f;

    private Material mMaterial;
    private Camera mCamera;
    private Vector2 mHalfSize;
    private Vector3 mQ1;
    private Vector3 mQ2;
    private Vector3 mQ3;
    private Vector3 mQ4;
    private float mDepth;

    private void Awake()
    {
        // Uses the legacy camera shortcut, so a Camera must sit on the same object;
        // CalcTextureInfo and Update both read it.
        mCamera = camera;
        mMaterial = new Material(bgShader);
        mMaterial.mainTexture = camBackgroundTex;
        // The quad lies 500 units in front of the texture transform.
        mDepth = 500f;
        // Update rebuilds the rotation from these defaults each frame, so the offset never
        // accumulates.
        camRotDefault = transform.rotation;
        camForwardDefault = transform.forward;

        if (textureCamTransform == null)
        {
            textureCamTransform = transform;
        }

        // CalcQuadPos reads mHalfSize, so it has to run after CalcTextureInfo.
        CalcTextureInfo();
        CalcQuadPos();
    }

    private void OnDestroy()
    {
        // The material is made in Awake, so each awakening would leave one behind.
        DestroyImmediate(mMaterial);
    }

    private void CalcTextureInfo()
    {
        // A textureFOV of zero means the camera's own field of view is used.
        float t_fov = (textureFOV!=0) ? textureFOV : mCamera.fieldOfView;
        float aspect = (float)camBackgroundTex.width / (float)camBackgroundTex.height;
        // Example: with a 60° FOV at depth 500, tan(30°)≈0.577 gives a half height of about 288.7.
        // A bgTexVisibleHeightPercent of 0.5 doubles it to 577.4, so only half the texture height
        // fills the view.
        float halfHeight = (mDepth * Mathf.Tan(t_fov / 2f * Mathf.Deg2Rad)) / bgTexVisibleHeightPercent;
        // A 1024×512 texture has aspect 2, so the half height of 577.4 becomes a half width of
        // 1154.7.
        float halfWidth = halfHeight * aspect;
        mHalfSize = new Vector2(halfWidth, halfHeight);
    }

    private void CalcQuadPos()
    {
        if (backgroundEnabled)
        {
            // The corners go bottom-left, top-left, top-right, bottom-right in local space, and
            // are then transformed to world space.
            mQ1 = new Vector3(-mHalfSize.x, -mHalfSize.y, mDepth);
            mQ1 = textureCamTransform.TransformPoint(mQ1);
            mQ2 = new Vector3(-mHalfSize.x, mHalfSize.y, mDepth);
            mQ2 = textureCamTransform.TransformPoint(mQ2);
            mQ3 = new Vector3(mHalfSize.x, mHalfSize.y, mDepth);
            mQ3 = textureCamTransform.TransformPoint(mQ3);
            mQ4 = new Vector3(mHalfSize.x, -mHalfSize.y, mDepth);
            mQ4 = textureCamTransform.TransformPoint(mQ4);
        }
    }

    private void OnPreRender()
    {
        if (backgroundEnabled)
        {
            GL.PushMatrix();

            // The offset and scale are reset on each draw so the whole texture maps exactly once
            // onto the quad.
            mMaterial.mainTextureOffset = new Vector2(0,0);
            mMaterial.mainTextureScale = new Vector2(1,1);
            mMaterial.SetPass(0);

            GL.Begin(GL.QUADS);
            // Each texture coordinate matches its corner, with v=0 at the bottom edge.
            GL.TexCoord(new Vector3(0f, 0f, 0f));
            GL.Vertex3(mQ1.x, mQ1.y, mQ1.z);
            GL.TexCoord(new Vector3(0f, 1f, 0f));
            GL.Vertex3(mQ2.x, mQ2.y, mQ2.z);
            GL.TexCoord(new Vector3(1f, 1f, 0f));
            GL.Vertex3(mQ3.x, mQ3.y, mQ3.z);
            GL.TexCoord(new Vector3(1f, 0f, 0f));
            GL.Vertex3(mQ4.x, mQ4.y, mQ4.z);
            GL.End();
            GL.PopMatrix();
        }
    }



    // backgound reaction test
    public GameObject   rotationTarget;
    /// <summary>
    /// True selects clamped direct tracking; the spring fields are read only when this is false.
    /// </summary>
    private bool rotateDirectly = (true);
    float rotationVelocity;
    private float rotationStiffness = 36.0f;       // rotationStiffness determines how strongly the camera
                                                   // turns towards its target.
    private float rotationDamping = 2.00f;         // rotationDamping is a hack to lessen excessive wobble
                                                   // (the problem is originally due to Euler angles being a broken parameterization of 3D rotations)
    private float rotationMass = 10.000f;          // rotationMass determines the amount of inertia in the camera's movement.
    /// <summary>
    /// Maximum yaw offset in degrees either side of the default rotation.
    /// </summary>
    private float maxRotOffset = 7.0f;
    
    private Quaternion camRotDefault;
    private Vector3 camForwardDefault;

    /// <summary>
    /// Current yaw offset in degrees, applied on top of camRotDefault.
    /// </summary>
    private float camRotYOffset;

    void Update()
    {
        // Scaled by the car's speed factor; only the spring branch uses it.
        float deltaTime = Time.deltaTime * World.Inst.CarDriveInfo.SpeedFactor;

        if (mCamera.enabled && rotationTarget != null)
        {
            // calc rotation to target
            Vector3 toTarget = rotationTarget.transform.position - transform.position;
            
            Quaternion fromTo = Quaternion.FromToRotation(camForwardDefault, toTarget);
            float t_camYRot = fromTo.eulerAngles.y;
            float t_defYRot = camRotDefault.eulerAngles.y;
            // DeltaAngle returns the signed shortest difference in [-180, 180]. For example, a
            // default yaw of 0 and a target yaw of 350 give -10, which the direct branch clamps to
            // -7.
            float t_rotDiff = Mathf.DeltaAngle(t_defYRot, t_camYRot);

            // rotation update Cascade or direct
            if (rotateDirectly)
            {
                t_rotDiff = Mathf.Clamp(t_rotDiff, -maxRotOffset, maxRotOffset);
                camRotYOffset = t_rotDiff;
            }
            else
            {
                // Example: a difference of 5° with zero velocity gives a torque of 36×5 = 180 and
                // an acceleration of 18 deg/s².
                float torque       = rotationStiffness * t_rotDiff - rotationDamping * rotationVelocity;
                float acceleration = torque / rotationMass;
                rotationVelocity += acceleration * deltaTime;
                
                // Ease-out effect
                if (System.Math.Sign(rotationVelocity) == Mathf.Sign(camRotYOffset))
                {
                    // While moving further away from centre, velocity is scaled by the remaining
                    // room: at an offset of 3.5 of 7 it is halved, and at the limit it becomes
                    // zero.
                    rotationVelocity *= (1.0f - Mathf.Abs(camRotYOffset) / maxRotOffset);
                }

                camRotYOffset += rotationVelocity * deltaTime;
                if (camRotYOffset < -maxRotOffset || camRotYOffset > maxRotOffset)
                {
                    // An overshoot is clamped to the limit and the velocity zeroed, so the spring
                    // does not keep pushing into the bound.
                    camRotYOffset = Mathf.Clamp(camRotYOffset, -maxRotOffset, maxRotOffset);
                    rotationVelocity = 0.0f;
                }
            }

            // set new camera rotation
            transform.rotation = camRotDefault;       // if we want relative rotations, start from def rot
            transform.Rotate(new Vector3(0, camRotYOffset, 0));   // here we rotate the forward vec: turn the camera            
        }
    }
}
