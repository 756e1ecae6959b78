/*
 * Shows the text Loca.Get returns for locaTag, set at start and rechecked each update; a changed
 * value replaces the text and returns true.
 */
using UnityEngine;

/// <summary>
/// Локализация UITexy
/// </summary>
[ExecuteInEditMode]
public class UILocaLabel : UILabel {

    public string locaTag;

	protected override void OnStart () {
		base.OnStart();
        text = Loca.Get(locaTag);
	}

    public override bool OnUpdate()
    {
        if (text != Loca.Get(locaTag))
        {
            text = Loca.Get(locaTag);
            return true;
        }
        else return base.OnUpdate();
    }
}
