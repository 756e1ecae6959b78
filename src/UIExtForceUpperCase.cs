using UnityEngine;

/// <summary>
/// Forces the label text to upper case
/// </summary>
public class UIExtForceUpperCase : MonoBehaviour
{
    private UILabel mLabel;

    private void Awake()
    {
        mLabel = GetComponent<UILabel>();
    }

    private void LateUpdate()
    {
        // Checked every frame so text set later by other code is still upper-cased.
        if (mLabel && mLabel.text != mLabel.text.ToUpper())
            mLabel.text = mLabel.text.ToUpper();
    }
}
