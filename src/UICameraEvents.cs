/*
 * Forwards the camera's pre- and post-render callbacks to subscribers, in edit mode as well;
 * ScreenManager uses the post-render one for its fade overlay.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class UICameraEvents : MonoBehaviour
{	
	public event Action OnPreRenderEvent;
	public event Action OnPostRenderEvent;
	
	void OnPreRender()
	{
		if ( this.OnPreRenderEvent != null )
		{
			this.OnPreRenderEvent();
		}
	}
	
	void OnPostRender()
	{
		if ( this.OnPostRenderEvent != null )
		{
			this.OnPostRenderEvent();
		}
	}	
}
