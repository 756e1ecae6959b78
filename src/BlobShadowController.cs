/*
 * Exposes an editable yDistance value; its Update method is empty.
 */
using UnityEngine;

public class BlobShadowController : MonoBehaviour
{
	public float yDistance = 8.246965f;

	void Update()
	{
	}
}
